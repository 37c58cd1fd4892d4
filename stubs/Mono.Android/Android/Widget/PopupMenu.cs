// Stand-in for Android.Widget.PopupMenu of Mono.Android: a shown popup is kept by the host, which can pick its items.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;
        readonly MenuImpl menu;
        IOnMenuItemClickListener listener;

        public PopupMenu(Context context, View anchor) : this(context, anchor, GravityFlags.NoGravity) { }
        /// <summary>
        /// The gravity argument is ignored, so Gravity stays at its default until set. Android's
        /// PopupMenu keeps the gravity it was built with.
        /// </summary>
        public PopupMenu(Context context, View anchor, GravityFlags gravity)
        {
            this.context = context;
            Anchor = anchor;
            menu = new MenuImpl(context);
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        public View Anchor { get; }
        public IMenu Menu => menu;
        public MenuInflater MenuInflater => new MenuInflater(context);
        public GravityFlags Gravity { get; set; }
        public bool IsShowing { get; private set; }

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, menu);
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener l) => listener = l;

        public void Show()
        {
            IsShowing = true;
            Android.App.AndroidHost.ShowPopup(this);
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Android.App.AndroidHost.HidePopup(this);
            DismissEvent?.Invoke(this, new DismissEventArgs(this));
        }

        /// <summary>Host-facing: taps a visible, enabled item: the listeners are told and the popup closes.</summary>
        public bool Select(IMenuItem item)
        {
            if (item == null || !item.IsVisible || !item.IsEnabled) return false;
            Dismiss();
            var handled = item.Invoke();
            if (!handled && listener != null) handled = listener.OnMenuItemClick(item);
            if (!handled && MenuItemClick != null)
            {
                var e = new MenuItemClickEventArgs(true, item);
                MenuItemClick(this, e);
                handled = e.Handled;
            }
            return handled;
        }

        public interface IOnMenuItemClickListener : IJavaObject
        {
            bool OnMenuItemClick(IMenuItem item);
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu) { Menu = menu; }
            public PopupMenu Menu { get; }
        }
    }
}
