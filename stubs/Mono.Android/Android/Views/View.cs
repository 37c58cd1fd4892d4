// Stand-in for Android.Views.View of Mono.Android: a view keeps its state and raises its events when the matching call is made.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, Center = 17, CenterHorizontal = 1, CenterVertical = 16,
        Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119,
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        void RequestLayout();
    }

    public partial class View : Java.Lang.Object
    {
        readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object>();
        Context context;
        ViewStates visibility = ViewStates.Visible;
        bool enabled = true;
        bool focused;
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;

        public View(Context context) { this.context = context; }
        /// <summary>
        /// These constructors ignore the attribute set and style arguments, whereas Android reads
        /// the view's XML attributes from them.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => context ?? OwnerActivity ?? Android.App.Application.Context;

        /// <summary>Host-facing: the activity whose content this view is part of.</summary>
        public Activity OwnerActivity => ownerActivity ?? (Parent as View)?.OwnerActivity ?? context as Activity;
        Activity ownerActivity;

        internal void AttachTo(Activity activity) { ownerActivity = activity; }

        // ------------------------------------------------ identity and state

        public virtual int Id { get; set; } = -1;
        public virtual Java.Lang.Object Tag { get; set; }
        public Java.Lang.Object GetTag(int key) => keyedTags.TryGetValue(key, out var v) ? v : null;
        public void SetTag(int key, Java.Lang.Object tag) => keyedTags[key] = tag;
        public virtual string ContentDescription { get; set; }

        public virtual ViewStates Visibility
        {
            get => visibility;
            set { if (visibility == value) return; visibility = value; OnVisibilityChanged(this, value); AndroidHost.OnScreenChanged(); }
        }

        protected virtual void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility) { }

        /// <summary>Host-facing: visible itself and all its parents.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);

        public virtual bool Enabled { get => enabled; set => enabled = value; }
        public virtual bool Clickable { get; set; }
        public virtual bool LongClickable { get; set; }
        public virtual bool Focusable { get; set; }
        public virtual bool FocusableInTouchMode { get; set; }
        public virtual bool Selected { get; set; }
        public virtual float Alpha { get; set; } = 1f;
        public virtual float TranslationX { get; set; }
        public virtual float TranslationY { get; set; }
        public virtual float Rotation { get; set; }
        public virtual bool HorizontalScrollBarEnabled { get; set; }
        public virtual int ScrollX { get; set; }
        public virtual int ScrollY { get; set; }
        public virtual Drawable Background { get; set; }
        public Color? BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }
        public virtual void SetBackgroundColor(Color color) { BackgroundColor = color; Background = new ColorDrawable(color); }
        public virtual void SetBackgroundResource(int resid) { BackgroundResource = resid; Background = resid == 0 ? null : new ResourceDrawable(resid); }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
        /// <summary>
        /// A new Binder comes back on every read, whereas Android returns the token of the window
        /// the view is attached to, or null when it is detached.
        /// </summary>
        public virtual IBinder WindowToken => new Binder();
        public virtual int Baseline => -1;
        public Android.Content.Res.Resources Resources => Context.Resources;

        // ------------------------------------------------ geometry (nothing is laid out; sizes come from layout params)

        int measuredWidth, measuredHeight;
        public int Width => MeasuredWidth;
        public int Height => MeasuredHeight;
        public int MeasuredWidth => measuredWidth != 0 ? measuredWidth : Math.Max(0, LayoutParameters?.Width ?? 0);
        public int MeasuredHeight => measuredHeight != 0 ? measuredHeight : Math.Max(0, LayoutParameters?.Height ?? 0);
        /// <summary>
        /// Left and Top are always 0 here, so Right and Bottom equal the size; Android gives the
        /// edges from the last layout, relative to the parent.
        /// </summary>
        public int Left => 0;
        public int Top => 0;
        public int Right => Width;
        public int Bottom => Height;
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { this.measuredWidth = measuredWidth; this.measuredHeight = measuredHeight; }
        /// <summary>
        /// The size is taken from the spec whatever its mode, while Android's default falls back to
        /// the suggested minimum size for an unspecified spec.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnDraw(Canvas canvas) { }
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        /// <summary>
        /// Only OnLayout is called here, with changed always true; Android first sets the view's
        /// frame and calls OnSizeChanged when the size differs.
        /// </summary>
        public virtual void Layout(int l, int t, int r, int b) => OnLayout(true, l, t, r, b);
        /// <summary>
        /// Does nothing here, unlike Android, which marks the view and its parents to be laid out
        /// again.
        /// </summary>
        public virtual void RequestLayout() { }

        public static class MeasureSpec
        {
            public const int Unspecified = 0;
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
        }

        // ------------------------------------------------ drawable state

        public virtual int[] OnCreateDrawableState(int extraSpace) => new int[extraSpace];
        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            var i = baseState.Length - 1;
            while (i >= 0 && baseState[i] == 0) i--;
            // Entries that do not fit are dropped here; Android copies all of additionalState and
            // throws when baseState has too little room.
            Array.Copy(additionalState, 0, baseState, i + 1, Math.Min(additionalState.Length, baseState.Length - i - 1));
            return baseState;
        }
        /// <summary>
        /// Does nothing here; Android updates the view's drawables to its current state.
        /// </summary>
        public virtual void RefreshDrawableState() { }

        // ------------------------------------------------ saved state

        protected virtual IParcelable OnSaveInstanceState() => BaseSavedState.EmptyState;
        protected virtual void OnRestoreInstanceState(IParcelable state) { }
        protected virtual void DispatchSaveInstanceState(SparseArray container)
        {
            if (Id != -1) container.Put(Id, (Java.Lang.Object)OnSaveInstanceState());
        }
        protected virtual void DispatchRestoreInstanceState(SparseArray container)
        {
            if (Id != -1 && container.Get(Id) is IParcelable p) OnRestoreInstanceState(p);
        }
        public void SaveHierarchyState(SparseArray container) => DispatchSaveInstanceState(container);
        public void RestoreHierarchyState(SparseArray container) => DispatchRestoreInstanceState(container);
        protected void DispatchFreezeSelfOnly(SparseArray container) { if (Id != -1) container.Put(Id, (Java.Lang.Object)OnSaveInstanceState()); }
        protected void DispatchThawSelfOnly(SparseArray container) { if (Id != -1 && container.Get(Id) is IParcelable p) OnRestoreInstanceState(p); }

        public class BaseSavedState : AbsSavedState
        {
            public BaseSavedState(IParcelable superState) : base(superState) { }
            public BaseSavedState(Parcel source) : base(source) { }
        }

        // ------------------------------------------------ lookup

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public View FindViewById(int id)
        {
            if (id == -1) return null;
            return FindViewTraversal(id);
        }

        protected internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>Host-facing: this view and every view below it, depth first.</summary>
        public virtual IEnumerable<View> Descendants()
        {
            yield return this;
        }

        // ------------------------------------------------ focus

        public bool HasFocus => focused || Descendants().Any(v => v.focused);
        /// <summary>
        /// Focusable, Enabled and visibility are not checked and true always comes back, whereas
        /// Android refuses focus to views that cannot take it and returns false.
        /// </summary>
        public virtual bool RequestFocus()
        {
            foreach (var v in RootView.Descendants()) if (v != this && v.focused) v.SetFocused(false);
            SetFocused(true);
            return true;
        }
        public virtual void ClearFocus() => SetFocused(false);
        public bool RequestFocusFromTouch() => RequestFocus();
        public View FindFocus() => Descendants().FirstOrDefault(v => v.focused);
        void SetFocused(bool value)
        {
            if (focused == value) return;
            focused = value;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(value));
        }

        // ------------------------------------------------ events

        /// <summary>
        /// As in Mono.Android, the Click event and SetOnClickListener share the view's one click listener: handlers added
        /// to Click join one listener, and SetOnClickListener (or a Click handler added after it) replaces what was there.
        /// </summary>
        public event EventHandler Click
        {
            add
            {
                if (!(clickListener is ClickImplementor impl)) { impl = new ClickImplementor(); clickListener = impl; }
                impl.Handler += value;
                Clickable = true;
            }
            remove
            {
                if (clickListener is ClickImplementor impl) { impl.Handler -= value; if (impl.Handler == null) clickListener = null; }
            }
        }

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add
            {
                if (!(longClickListener is LongClickImplementor impl)) { impl = new LongClickImplementor(); longClickListener = impl; }
                impl.Handler += value;
                LongClickable = true;
            }
            remove
            {
                if (longClickListener is LongClickImplementor impl) { impl.Handler -= value; if (impl.Handler == null) longClickListener = null; }
            }
        }

        sealed class ClickImplementor : Java.Lang.Object, IOnClickListener
        {
            public EventHandler Handler;
            public void OnClick(View v) => Handler?.Invoke(v, EventArgs.Empty);
        }

        sealed class LongClickImplementor : Java.Lang.Object, IOnLongClickListener
        {
            public EventHandler<LongClickEventArgs> Handler;
            public bool OnLongClick(View v)
            {
                var e = new LongClickEventArgs(true);
                Handler?.Invoke(v, e);
                return e.Handled;
            }
        }
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }

        /// <summary>Host-facing: whether a tap on this view does anything.</summary>
        public bool HasClickHandler => clickListener != null;
        public bool HasOnClickListeners => HasClickHandler;

        public virtual bool PerformClick()
        {
            // A disabled view returns false here without calling its listener; Android's
            // PerformClick calls the listener whether or not the view is enabled.
            if (!Enabled) return false;
            var handled = false;
            if (clickListener != null) { clickListener.OnClick(this); handled = true; }
            return handled;
        }

        /// <summary>Calls the click listeners without the tap's side effects.</summary>
        public bool CallOnClick()
        {
            if (clickListener == null) return false;
            clickListener.OnClick(this);
            return true;
        }

        public virtual bool PerformLongClick()
        {
            if (!Enabled) return false;
            var handled = false;
            if (longClickListener != null) handled |= longClickListener.OnLongClick(this);
            return handled;
        }

        public bool Post(Action action) { AndroidHost.Post(action, 0, action); return true; }
        public bool Post(Java.Lang.IRunnable action) { AndroidHost.Post(action.Run, 0, action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { AndroidHost.Post(action, delayMillis, action); return true; }
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { AndroidHost.Post(action.Run, delayMillis, action); return true; }
        public bool RemoveCallbacks(Action action) { AndroidHost.RemoveCallbacks(action); return true; }
        public bool RemoveCallbacks(Java.Lang.IRunnable action) { AndroidHost.RemoveCallbacks(action); return true; }

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnKeyListener : IJavaObject { bool OnKey(View v, Keycode keyCode, KeyEvent e); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public override string ToString() => GetType().Name + (Id != -1 ? "(" + Android.Content.Res.ResourceTable.EntryName(Id) + ")" : "");
    }

    public abstract class AbsSavedState : Java.Lang.Object, IParcelable
    {
        public static readonly AbsSavedState EmptyState = new EmptyAbsSavedState();
        protected AbsSavedState(IParcelable superState) { SuperState = superState; }
        /// <summary>
        /// The parcel is ignored and SuperState stays null; Android reads the super state back from
        /// the parcel.
        /// </summary>
        protected AbsSavedState(Parcel source) { }
        AbsSavedState() { }
        public IParcelable SuperState { get; }
        sealed class EmptyAbsSavedState : AbsSavedState { }
    }
}

namespace Android.OS
{
    public sealed class Parcel : Java.Lang.Object { }
}

namespace Android.Views
{
    public partial class View
    {
        /// <summary>Host-facing: applies the attributes of its layout XML element (id, visibility, enabled, tag …); widgets add theirs.</summary>
        public virtual void ApplyAttributes(XmlAttributeSet attrs)
        {
            var id = attrs.Android("id");
            if (id != null) Id = Android.Content.Res.ResourceTable.ResolveReference(id);
            var vis = attrs.Android("visibility");
            if (vis != null) Visibility = XmlAttributeSet.ParseVisibility(vis);
            var enabled = attrs.Bool("enabled");
            if (enabled.HasValue) Enabled = enabled.Value;
            var clickable = attrs.Bool("clickable");
            if (clickable.HasValue) Clickable = clickable.Value;
            var focusable = attrs.Bool("focusable");
            if (focusable.HasValue) Focusable = focusable.Value;
            var tag = attrs.Android("tag");
            if (tag != null) Tag = new Java.Lang.String(Android.Content.Res.ResourceTable.ResolveText(tag));
            var cd = attrs.Android("contentDescription");
            if (cd != null) ContentDescription = Android.Content.Res.ResourceTable.ResolveText(cd);
            var bg = attrs.Android("background");
            if (bg != null && bg.StartsWith("@")) BackgroundResource = Android.Content.Res.ResourceTable.ResolveReference(bg);
            else if (bg != null && bg.StartsWith("#")) SetBackgroundColor(Android.Graphics.Color.ParseColor(bg));
        }

        internal void PerformFinishInflate() => OnFinishInflate();

        protected virtual void OnFinishInflate() { }
    }
}
