using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;

using CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners;

namespace CALBETOR.Mobile.FL.Android.Listeners.Navigation
{
    /// <summary>
    /// Drag-to-reorder callback in all four directions with no swipe; it reports every intermediate
    /// move and one final drop.
    /// </summary>
    public class DashboardItemCallback : BaseRecyclerViewItemCallback
    {
        private IDashboardItemCallbackListener _listener;
        private int _sourcePosition;
        private int _targetPosition;

        public DashboardItemCallback(IDashboardItemCallbackListener listener) : base(ItemTouchHelper.Up | ItemTouchHelper.Down | ItemTouchHelper.Start | ItemTouchHelper.End, 0)
        {
            _listener = listener;

            ResetPositions();
        }

        /// <summary>
        /// OnMove fires once per slot passed during a single drag, so only the first call records
        /// where the drag started.
        /// </summary>
        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            if (_sourcePosition == RecyclerView.NoPosition)
            {
                _sourcePosition = viewHolder.AdapterPosition;
            }

            // The target is overwritten each time, so it ends as the last slot reached. Example:
            // dragging from 2 past 3 to 4 gives source 2 and target 4.
            _targetPosition = target.AdapterPosition;

            // Every step is reported so the adapter can reorder live; returning true tells
            // ItemTouchHelper the move was applied.
            _listener.OnMoved(viewHolder, viewHolder.AdapterPosition, target.AdapterPosition);

            return true;
        }

        /// <summary>
        /// Called by the ItemTouchHelper when the user interaction with an element is over.
        /// This is where the final drop is reported to the listener since the ItemTouchHelper won't be doing any
        /// more changes to the item.
        /// </summary>
        /// <param name="recyclerView">The RecyclerView which is controlled by the ItemTouchHelper.</param>
        /// <param name="viewHolder">The View that was interacted by the user.</param>
        /// <see cref="ItemTouchHelper"/>
        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            base.ClearView(recyclerView, viewHolder);

            // A drag that returns to its start, or that never moved, is not reported as a drop.
            if (_sourcePosition != RecyclerView.NoPosition && _targetPosition != RecyclerView.NoPosition && _sourcePosition != _targetPosition)
            {
                _listener.OnDropped(viewHolder, _sourcePosition, _targetPosition);
            }

            // The positions are cleared after every gesture so the next drag records a new source.
            ResetPositions();
        }

        private void ResetPositions()
        {
            _sourcePosition = RecyclerView.NoPosition;
            _targetPosition = RecyclerView.NoPosition;
        }
    }
}
