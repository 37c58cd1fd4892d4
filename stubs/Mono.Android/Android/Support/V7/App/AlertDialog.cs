// Stand-in for Android.Support.V7.App.AlertDialog (and its Builder) of the support library
// binding, written from the app's callers. The dialog keeps its title, message, custom view, list
// items and buttons; the host presses its buttons or picks its items. As in the library, a button
// press runs the button's listener and then dismisses the dialog, unless the app took the button
// with GetButton and gave it its own click handler, which then runs instead.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class AlertDialog : Android.App.Dialog
    {
        private readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        private readonly Dictionary<int, Button> _buttonViews = new Dictionary<int, Button>();
        private string _message;
        private TextView _messageView;
        private View _customView;
        private string[] _items;
        private EventHandler<DialogClickEventArgs> _itemHandler;

        protected AlertDialog(Context context) : base(context)
        {
        }

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View ContentView => _customView ?? base.ContentView;

        public string Message => _message;

        public IReadOnlyList<string> Items => _items;

        public void SetMessage(string message)
        {
            _message = message;
            if (_messageView != null)
            {
                _messageView.Text = message;
            }
        }

        public void SetView(View view)
        {
            _customView = view;
            if (OwnerActivity != null)
            {
                view?.AttachTo(OwnerActivity);
            }
        }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            _buttons[whichButton] = (text, handler);
            if (_buttonViews.TryGetValue(whichButton, out var view))
            {
                view.Text = text;
            }
        }

        /// <summary>
        /// The button view; the library creates it as the dialog is shown, so it is null before.
        /// </summary>
        public Button GetButton(int whichButton)
        {
            // A button given no text yields null here even while the dialog is showing, unlike the
            // library, which creates all three buttons when the dialog is shown and only hides
            // those without text.
            if (!IsShowing || !_buttons.TryGetValue(whichButton, out var button) || string.IsNullOrEmpty(button.Text))
            {
                return null;
            }

            if (!_buttonViews.TryGetValue(whichButton, out var view))
            {
                view = new Button(Context) { Text = button.Text };
                _buttonViews[whichButton] = view;
            }

            return view;
        }

        public override View FindViewById(int id)
        {
            if (id == Android.Resource.Id.Message && _message != null)
            {
                return _messageView ??= new TextView(Context) { Id = Android.Resource.Id.Message, Text = _message };
            }

            return base.FindViewById(id);
        }

        public override T FindViewById<T>(int id) => FindViewById(id) as T;

        public override bool PressButton(int which)
        {
            if (!_buttons.TryGetValue(which, out var button) || string.IsNullOrEmpty(button.Text))
            {
                return false;
            }

            Android.App.AndroidHost.Run(() =>
            {
                if (_buttonViews.TryGetValue(which, out var view) && view.HasClickHandler)
                {
                    // The app replaced the button's click handling.
                    view.PerformClick();
                }
                else if (!_buttonViews.TryGetValue(which, out view) || view.Enabled)
                {
                    button.Handler?.Invoke(this, new DialogClickEventArgs(which));
                    Dismiss();
                }
            });
            return true;
        }

        public override bool PickItem(int index)
        {
            if (_items == null || index < 0 || index >= _items.Length)
            {
                return false;
            }

            Android.App.AndroidHost.Run(() =>
            {
                _itemHandler?.Invoke(this, new DialogClickEventArgs(index));
                Dismiss();
            });
            return true;
        }

        public override IEnumerable<string> DescribeLines()
        {
            if (Title != null)
            {
                yield return "title: " + Title;
            }

            if (_message != null)
            {
                yield return "message: " + _message;
            }

            if (_items != null)
            {
                for (var i = 0; i < _items.Length; i++)
                {
                    yield return "item " + i + ": " + _items[i];
                }
            }

            foreach (var button in _buttons.Where(b => !string.IsNullOrEmpty(b.Value.Text)))
            {
                var name = button.Key == DialogButtons.Positive ? "positive" : button.Key == DialogButtons.Negative ? "negative" : "neutral";
                var enabled = !_buttonViews.TryGetValue(button.Key, out var view) || view.Enabled;
                yield return name + ": " + button.Value.Text + (enabled ? "" : " (disabled)");
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly int _theme;
            private readonly List<Action<AlertDialog>> _setup = new List<Action<AlertDialog>>();
            private bool _cancelable = true;

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                _context = context;
                _theme = themeResId;
            }

            public Context Context => _context;

            public Builder SetTitle(string title) => Add(d => d.SetTitle(title));

            public Builder SetTitle(int titleId) => SetTitle(_context.GetString(titleId));

            public Builder SetMessage(string message) => Add(d => d.SetMessage(message));

            public Builder SetMessage(int messageId) => SetMessage(_context.GetString(messageId));

            public Builder SetView(View view) => Add(d => d.SetView(view));

            public Builder SetCancelable(bool cancelable)
            {
                _cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(d => d.SetButton(DialogButtons.Positive, text, handler));

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(_context.GetString(textId), handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(d => d.SetButton(DialogButtons.Negative, text, handler));

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(_context.GetString(textId), handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(d => d.SetButton(DialogButtons.Neutral, text, handler));

            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(_context.GetString(textId), handler);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Add(d =>
            {
                d._items = items;
                d._itemHandler = handler;
            });

            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(_context.Resources.GetStringArray(itemsId), handler);

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context, _theme);
                dialog.SetCancelable(_cancelable);
                foreach (var setup in _setup)
                {
                    setup(dialog);
                }

                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            private Builder Add(Action<AlertDialog> setup)
            {
                _setup.Add(setup);
                return this;
            }
        }
    }
}
