/*
 * Exposes a swipeable row's foreground and background views as settable properties.
 */
using Android.Views;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.AbstractViewHolders
{
    public interface ISwipeableViewHolder
    {
        View ForegroundView { get; set; }
        View BackgroundView { get; set; }
    }
}
