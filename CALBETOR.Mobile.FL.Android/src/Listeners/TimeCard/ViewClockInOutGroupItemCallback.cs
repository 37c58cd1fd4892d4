/*
 * Callback for the clock-in/out group list that allows left or right swipes but no dragging. Each
 * swipe is handed to the listener with its direction and the row's adapter position.
 */
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners;

namespace CALBETOR.Mobile.FL.Android.Listeners.TimeCard
{
    class ViewClockInOutGroupItemCallback : BaseRecyclerViewItemCallback
    {
        private IRecyclerViewItemCallbackListener _listener;

        public ViewClockInOutGroupItemCallback(IRecyclerViewItemCallbackListener listener) : base(0, ItemTouchHelper.Left | ItemTouchHelper.Right)
        {
            _listener = listener;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Returning false refuses every drag move.
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            _listener.OnSwiped(viewHolder, direction, viewHolder.AdapterPosition);
        }
    }
}
