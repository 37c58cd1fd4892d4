// Stand-in for more Android.Widget views of Mono.Android (SeekBar, ViewAnimator/ViewSwitcher, Toast) and Android.Views.ViewStub.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class AbsSeekBar : ProgressBar
    {
        public AbsSeekBar(Context context) : base(context) { }
        public AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        bool fromUser;

        internal override void OnProgressSet(bool ignored)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        /// <summary>Host-facing: the user drags the thumb to a value.</summary>
        public void Drag(int progress)
        {
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            fromUser = true;
            try { Progress = progress; } finally { fromUser = false; }
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }
    }

    /// <summary>Shows one child at a time; the others are hidden.</summary>
    public class ViewAnimator : FrameLayout
    {
        int displayed;
        public ViewAnimator(Context context) : base(context) { }
        public ViewAnimator(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewAnimator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int DisplayedChild
        {
            get => displayed;
            set
            {
                if (ChildCount == 0) { displayed = 0; return; }
                displayed = value >= ChildCount ? 0 : value < 0 ? ChildCount - 1 : value;
                for (int i = 0; i < ChildCount; i++) GetChildAt(i).Visibility = i == displayed ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public View CurrentView => GetChildAt(displayed);
        public virtual void ShowNext() => DisplayedChild = displayed + 1;

        /// <summary>As on Android, the first child added afterwards is the one shown.</summary>
        public override void RemoveAllViews() { base.RemoveAllViews(); displayed = 0; }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            child.Visibility = ChildCount == 1 ? ViewStates.Visible : ViewStates.Gone;
            if (ChildCount > 1 && index >= 0 && index <= displayed) displayed++;
        }
    }

    public class ViewSwitcher : ViewAnimator
    {
        public ViewSwitcher(Context context) : base(context) { }
        public ViewSwitcher(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewSwitcher(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            if (ChildCount >= 2) throw new Java.Lang.IllegalStateException("Can't add more than 2 views to a ViewSwitcher");
            base.AddView(child, index, @params);
        }

        public void Reset() { foreach (var c in Children) c.Visibility = ViewStates.Gone; }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>Toasts are recorded by the device for its screen print.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly Context context;
        string text;

        public Toast(Context context) { this.context = context; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { text = text, Duration = duration };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);

        public ToastLength Duration { get; set; }
        public View View { get; set; }
        public void SetText(string s) => text = s;
        public void SetText(int resId) => text = context.GetString(resId);
        /// <summary>
        /// Ignores all its arguments. Android's Toast keeps the gravity and offsets that decide
        /// where the toast appears.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => AndroidHost.Device.AddToast(text ?? (View as TextView)?.Text ?? string.Empty);
        /// <summary>
        /// Does nothing here, so a toast already recorded by Show stays recorded. Android's cancel
        /// hides a toast that is showing.
        /// </summary>
        public void Cancel() { }
    }
}

namespace Android.Views
{
    /// <summary>A placeholder that inflates its layout in its place when made visible or inflated.</summary>
    public sealed class ViewStub : View
    {
        public ViewStub(Context context) : base(context) { Visibility = ViewStates.Gone; }
        public ViewStub(Context context, IAttributeSet attrs) : base(context, attrs) { Visibility = ViewStates.Gone; }

        public int LayoutResource { get; set; }
        public int InflatedId { get; set; } = -1;

        public View Inflate()
        {
            // Nothing checks LayoutResource before it is inflated. Android throws
            // IllegalArgumentException when it is 0.
            if (!(Parent is ViewGroup parent)) throw new Java.Lang.IllegalStateException("ViewStub must have a non-null ViewGroup viewParent");
            var view = LayoutInflater.From(Context).Inflate(LayoutResource, parent, false);
            if (InflatedId != -1) view.Id = InflatedId;
            var index = parent.IndexOfChild(this);
            parent.RemoveView(this);
            parent.AddView(view, index, LayoutParameters ?? view.LayoutParameters);
            return view;
        }

        public override ViewStates Visibility
        {
            get => base.Visibility;
            set
            {
                // Android's ViewStub inflates whenever it is made visible or invisible. Once
                // inflated, it passes later values on to the inflated view. Here a stub with no
                // parent or no LayoutResource just stores the value. After inflation, the removed
                // stub keeps any later value itself.
                if (value != ViewStates.Gone && Parent is ViewGroup && LayoutResource != 0) { Inflate().Visibility = value; return; }
                base.Visibility = value;
            }
        }

        public override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            var layout = attrs.Android("layout") ?? (string)attrs.Element.Attribute("layout");
            if (layout != null) LayoutResource = Android.Content.Res.ResourceTable.ResolveReference(layout);
            var inflatedId = attrs.Android("inflatedId");
            if (inflatedId != null) InflatedId = Android.Content.Res.ResourceTable.ResolveReference(inflatedId);
        }
    }
}
