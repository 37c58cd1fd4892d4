/*
 * Callback contract that reports a swiped RecyclerView item with its direction and position.
 */
using Android.Support.V7.Widget;

namespace CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners
{
    public interface IRecyclerViewItemCallbackListener
    {
        void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction, int position);
    }
}
