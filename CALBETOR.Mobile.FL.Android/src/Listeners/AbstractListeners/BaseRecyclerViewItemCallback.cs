/*
 * Base ItemTouchHelper callback for RecyclerView rows that moves only a row's foreground view
 * during a gesture. Each selection, drawing and clearing override checks whether the holder
 * implements ISwipeableViewHolder. If it does, the holder's ForegroundView goes to DefaultUIUtil,
 * so only that layer moves and whatever lies behind it stays in place. Otherwise the default
 * whole-row behaviour runs. Subclasses choose drag and swipe directions through the constructor.
 * The defaults here accept every move and ignore swipes.
 */
using Android.Graphics;

using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;

using CALBETOR.Mobile.FL.Android.ViewHolders.AbstractViewHolders;

namespace CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners
{
    public abstract class BaseRecyclerViewItemCallback : ItemTouchHelper.SimpleCallback
    {
        /// <summary>
        /// Both arguments are ItemTouchHelper direction flags combined with a bitwise or; zero
        /// disables dragging or swiping respectively.
        /// </summary>
        public BaseRecyclerViewItemCallback(int dragDirections, int swipeDirections) : base(dragDirections, swipeDirections)
        {
        }

        /// <summary>
        /// Called when the ViewHolder swiped or dragged by the ItemTouchHelper is changed.
        /// </summary>
        /// <param name="viewHolder">The new ViewHolder that is being swiped or dragged. Might be null if it is cleared.</param>
        /// <param name="actionState">One of ItemTouchHelper.ActionStateIdle, ItemTouchHelper.ActionStateSwipe or
        /// ItemTouchHelper.ActionStateDrag.
        /// </param>
        /// <see cref="ItemTouchHelper.Callback.ClearView(RecyclerView, RecyclerView.ViewHolder)" />
        /// <see cref="ItemTouchHelper.ActionStateIdle"/>
        /// <see cref="ItemTouchHelper.ActionStateSwipe"/>
        /// <see cref="ItemTouchHelper.ActionStateDrag"/>
        public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
        {
            if (viewHolder is ISwipeableViewHolder)
            {
                // A null holder, which is passed when the selection is cleared, fails the type
                // test and goes to the base method instead.
                DefaultUIUtil.OnSelected(((ISwipeableViewHolder)viewHolder).ForegroundView);
            }
            else
            {
                base.OnSelectedChanged(viewHolder, actionState);
            }
        }

        public override void OnChildDrawOver(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            if (viewHolder is ISwipeableViewHolder)
            {
                DefaultUIUtil.OnDrawOver(c, recyclerView, ((ISwipeableViewHolder)viewHolder).ForegroundView, dX, dY, actionState, isCurrentlyActive);
            }
            else
            {
                base.OnChildDrawOver(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            if (viewHolder is ISwipeableViewHolder)
            {
                // dX and dY translate only the foreground view, so the row's background stays
                // visible beneath it while swiping.
                DefaultUIUtil.OnDraw(c, recyclerView, ((ISwipeableViewHolder)viewHolder).ForegroundView, dX, dY, actionState, isCurrentlyActive);
            }
            else
            {
                base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }

        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            if (viewHolder is ISwipeableViewHolder)
            {
                // Resets the foreground view's translation after the gesture, so a recycled row
                // isn't drawn offset.
                DefaultUIUtil.ClearView(((ISwipeableViewHolder)viewHolder).ForegroundView);
            }
            else
            {
                base.ClearView(recyclerView, viewHolder);
            }
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction) { }
    }
}
