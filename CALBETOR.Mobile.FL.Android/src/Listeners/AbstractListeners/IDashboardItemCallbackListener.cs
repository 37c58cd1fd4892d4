/*
 * Callback contract for dragging a RecyclerView item. OnMoved and OnDropped each receive the view
 * holder plus the source and target positions.
 */
using Android.Support.V7.Widget;

namespace CALBETOR.Mobile.FL.Android.Listeners.AbstractListeners
{
    public interface IDashboardItemCallbackListener
    {
        void OnMoved(RecyclerView.ViewHolder viewHolder, int sourcePosition, int targetPosition);
        void OnDropped(RecyclerView.ViewHolder viewHolder, int sourcePosition, int targetPosition);
    }
}
