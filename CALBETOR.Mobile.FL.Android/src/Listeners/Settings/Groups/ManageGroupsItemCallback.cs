/*
 * Swipe-left-only callback for the manage-groups list. Dragging is refused, and each swipe is
 * reported to the listener with its direction and adapter position. Rows that aren't
 * ManageGroupViewHolder, or that are admin-made, get no movement flags and cannot be swiped.
 */
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;

using CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Groups;

namespace CALBETOR.Mobile.FL.Android.Listeners.Settings.Groups
{
    public class ManageGroupsItemCallback : BaseRecyclerViewItemCallback
    {
        private IRecyclerViewItemCallbackListener _listener;

        public ManageGroupsItemCallback(IRecyclerViewItemCallbackListener listener) : base(0, ItemTouchHelper.Left)
        {
            _listener = listener;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            _listener.OnSwiped(viewHolder, direction, viewHolder.AdapterPosition);
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            var returnValue = base.GetMovementFlags(recyclerView, viewHolder);

            // This is an exact type comparison, so a subclass of ManageGroupViewHolder is treated
            // like any other row and gets zero flags.
            if (viewHolder.GetType() == typeof(ManageGroupViewHolder))
            {
                // Can't delete database groups
                if (((ManageGroupViewHolder)viewHolder).IsAdminMade)
                {
                    // Zero flags means the helper starts no gesture on this row, so OnSwiped is
                    // never called for it.
                    returnValue = 0;
                }
            }
            else
            {
                returnValue = 0;
            }

            return returnValue;
        }
    }
}
