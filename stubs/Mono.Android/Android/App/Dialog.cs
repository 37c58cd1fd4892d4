// Stand-in for Android.App.Dialog / AlertDialog of Mono.Android: dialogs are shown on the current screen (AndroidHost keeps them)
// and their buttons and list items can be pressed by the host.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly Context context;
        View contentView;
        Window window;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;
        IDialogInterfaceOnShowListener showListener;
        bool created;
        bool hidden;

        public Dialog(Context context) : this(context, 0) { }
        /// <summary>
        /// The theme id is ignored here, while Android applies it to the dialog's window and look.
        /// The owner comes from the context when it is an Activity, else from the host's current
        /// screen.
        /// </summary>
        public Dialog(Context context, int themeResId)
        {
            this.context = context;
            OwnerActivity = context as Activity ?? AndroidHost.CurrentActivity;
        }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => context ?? OwnerActivity ?? Application.Context;
        public Activity OwnerActivity { get; set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public virtual string Title { get; protected set; }
        public virtual Window Window => window ??= new Window(Context) { Dialog = this };
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        /// <summary>Host-facing: the dialog's content view (for an AlertDialog, its custom view).</summary>
        public virtual View ContentView => contentView;

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));
        public virtual void SetContentView(View view) { contentView = view; if (OwnerActivity != null) view?.AttachTo(OwnerActivity); }
        public virtual T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);
        public virtual View FindViewById(int id) => ContentView?.FindViewById(id);
        public virtual void SetTitle(int titleId) => Title = Context.GetString(titleId);
        public virtual void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;
        Message dismissMessage;
        /// <summary>A message sent to its handler when the dialog is dismissed (null: none).</summary>
        public void SetDismissMessage(Message msg) => dismissMessage = msg;
        /// <summary>
        /// Always answers true and ignores the feature id. On Android the window can turn a feature
        /// down, and asking once content has been added throws.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;
        public virtual void Create()
        {
            if (created) return;
            created = true;
            OnCreate(null);
        }

        public virtual void Show()
        {
            if (!AndroidHost.IsUiThread) { AndroidHost.Run(Show); return; }
            Create();
            if (IsShowing) { if (hidden) { hidden = false; AndroidHost.ShowDialog(this); } return; }
            IsShowing = true;
            OnStart();
            AndroidHost.ShowDialog(this);
            showListener?.OnShow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Hides the window, as Android does, without dismissing: the dialog still counts as showing, Show brings it back and Dismiss ends it.</summary>
        public virtual void Hide() { if (!IsShowing) return; hidden = true; AndroidHost.HideDialog(this); }

        public virtual void Dismiss()
        {
            if (!AndroidHost.IsUiThread) { AndroidHost.Run(Dismiss); return; }
            if (!IsShowing) return;
            IsShowing = false;
            hidden = false;
            AndroidHost.HideDialog(this);
            OnStop();
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissMessage?.SendToTarget();
        }

        public virtual void Cancel()
        {
            if (!AndroidHost.IsUiThread) { AndroidHost.Run(Cancel); return; }
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }

        /// <summary>Host-facing: presses a button (DialogButtons.Positive/Negative/Neutral); false if the dialog has none.</summary>
        public virtual bool PressButton(int which) => false;

        /// <summary>Host-facing: picks list item N; false if the dialog has no list.</summary>
        public virtual bool PickItem(int index) => false;

        /// <summary>Host-facing: the message and items the screen shows.</summary>
        public virtual IEnumerable<string> DescribeLines() { yield break; }
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler, IDialogInterfaceOnClickListener Listener)> buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>, IDialogInterfaceOnClickListener)>();
        readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();
        string message;
        string[] items;
        int checkedItem = -1;
        int mode;
        EventHandler<DialogClickEventArgs> itemHandler;
        IDialogInterfaceOnClickListener itemListener;
        View customView;

        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }
        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override View ContentView => customView ?? base.ContentView;
        public string Message => message;
        public IReadOnlyList<string> Items => items;

        public void SetMessage(string text) => message = text;
        public void SetView(View view) { customView = view; if (OwnerActivity != null) view?.AttachTo(OwnerActivity); }
        /// <summary>
        /// The icon id is ignored here; Android shows it beside the title.
        /// </summary>
        public void SetIcon(int iconId) { }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler, null);
        public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener) => buttons[whichButton] = (text, null, listener);

        /// <summary>
        /// Makes the button view on first request, even before Create or Show, and keeps it for
        /// later calls. Android returns null until the dialog has been created.
        /// </summary>
        public Button GetButton(int whichButton)
        {
            if (!buttons.ContainsKey(whichButton)) return null;
            if (!buttonViews.TryGetValue(whichButton, out var b))
            {
                b = new Button(Context) { Text = buttons[whichButton].Text };
                // The dialog's own listener: a Click handler the app adds replaces it (and so the dismissal), as on a device.
                b.SetOnClickListener(new ButtonHandler(() => Invoke(whichButton, whichButton, dismiss: true)));
                buttonViews[whichButton] = b;
            }
            return b;
        }

        /// <summary>
        /// Always null in this stub; on Android a list dialog returns the ListView that holds its
        /// items.
        /// </summary>
        public ListView ListView => null;

        sealed class ButtonHandler : Java.Lang.Object, View.IOnClickListener
        {
            readonly Action action;
            public ButtonHandler(Action action) { this.action = action; }
            public void OnClick(View v) => action();
        }

        void Invoke(int which, int key, bool dismiss)
        {
            var (text, handler, listener) = buttons[key];
            handler?.Invoke(this, new DialogClickEventArgs(which));
            listener?.OnClick(this, which);
            if (dismiss) Dismiss();
        }

        public override bool PressButton(int which)
        {
            if (!buttons.ContainsKey(which)) return false;
            AndroidHost.Run(() =>
            {
                // A button view the app took with GetButton may carry the app's own click handler (it then dismisses itself).
                if (buttonViews.TryGetValue(which, out var b)) { if (b.Enabled) b.PerformClick(); }
                else Invoke(which, which, dismiss: true);
            });
            return true;
        }

        public override bool PickItem(int index)
        {
            if (items == null || index < 0 || index >= items.Length) return false;
            AndroidHost.Run(() =>
            {
                switch (mode)
                {
                    case 1: // plain list: choosing dismisses
                        itemHandler?.Invoke(this, new DialogClickEventArgs(index));
                        itemListener?.OnClick(this, index);
                        Dismiss();
                        break;
                    case 2: // single choice: the selection changes, buttons confirm
                        checkedItem = index;
                        itemHandler?.Invoke(this, new DialogClickEventArgs(index));
                        itemListener?.OnClick(this, index);
                        break;
                }
            });
            return true;
        }

        public override IEnumerable<string> DescribeLines()
        {
            if (Title != null) yield return "title: " + Title;
            if (message != null) yield return "message: " + message;
            if (items != null)
                for (int i = 0; i < items.Length; i++)
                    yield return "item " + i + ": " + items[i] + (mode == 2 && checkedItem == i ? " (selected)" : "");
            foreach (var kv in buttons)
                yield return (kv.Key == DialogButtons.Positive ? "positive" : kv.Key == DialogButtons.Negative ? "negative" : "neutral") + ": " + kv.Value.Text;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly int theme;
            string title, message;
            View view;
            bool cancelable = true;
            readonly List<Action<AlertDialog>> setup = new List<Action<AlertDialog>>();
            IDialogInterfaceOnDismissListener dismissListener;
            IDialogInterfaceOnCancelListener cancelListener;

            public Builder(Context context) : this(context, 0) { }
            public Builder(Context context, int themeResId) { this.context = context; theme = themeResId; }

            public Context Context => context;
            public Builder SetTitle(string t) { title = t; return this; }
            public Builder SetTitle(int id) { title = context.GetString(id); return this; }
            public Builder SetTitle(Java.Lang.ICharSequence t) { title = t?.ToString(); return this; }
            public Builder SetMessage(string m) { message = m; return this; }
            public Builder SetMessage(int id) { message = context.GetString(id); return this; }
            public Builder SetMessage(Java.Lang.ICharSequence m) { message = m?.ToString(); return this; }
            /// <summary>
            /// Both SetIcon overloads drop the icon here, where Android shows it in the title area.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
            public Builder SetView(View v) { view = v; return this; }
            public Builder SetView(int layoutResId) { view = LayoutInflater.From(context).Inflate(layoutResId, null); return this; }
            public Builder SetCancelable(bool c) { cancelable = c; return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { dismissListener = l; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener l) { cancelListener = l; return this; }

            Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                setup.Add(d => d.SetButton(which, text, handler ?? ((s, e) => { })));
                return this;
            }
            Builder Button(int which, string text, IDialogInterfaceOnClickListener listener)
            {
                setup.Add(d => d.SetButton(which, text, listener));
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtons.Positive, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtons.Positive, context.GetString(textId), handler);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtons.Positive, text, listener);
            public Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) => Button(DialogButtons.Positive, context.GetString(textId), listener);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtons.Negative, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtons.Negative, context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtons.Negative, text, listener);
            public Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) => Button(DialogButtons.Negative, context.GetString(textId), listener);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtons.Neutral, text, handler);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtons.Neutral, context.GetString(textId), handler);
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtons.Neutral, text, listener);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                setup.Add(d => { d.items = items; d.mode = 1; d.itemHandler = handler; });
                return this;
            }
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(context.Resources.GetStringArray(itemsId), handler);
            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener)
            {
                setup.Add(d => { d.items = items; d.mode = 1; d.itemListener = listener; });
                return this;
            }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                setup.Add(d => { d.items = items; d.mode = 2; d.checkedItem = checkedItem; d.itemHandler = handler; });
                return this;
            }
            public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) => SetSingleChoiceItems(context.Resources.GetStringArray(itemsId), checkedItem, handler);
            public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
            {
                // The adapter's items are read once, as strings, when Create runs. On Android the
                // list keeps drawing from the adapter, so later changes to it appear.
                setup.Add(d =>
                {
                    var list = new List<string>();
                    for (int i = 0; i < adapter.Count; i++) list.Add(adapter.GetItem(i)?.ToString());
                    d.items = list.ToArray(); d.mode = 1; d.itemHandler = handler;
                });
                return this;
            }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context, theme);
                d.Title = title;
                d.message = message;
                if (view != null) d.SetView(view);
                d.SetCancelable(cancelable);
                foreach (var s in setup) s(d);
                if (dismissListener != null) d.SetOnDismissListener(dismissListener);
                if (cancelListener != null) d.SetOnCancelListener(cancelListener);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }
}
