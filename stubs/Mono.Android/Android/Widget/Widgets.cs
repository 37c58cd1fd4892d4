// Stand-in for Android.Widget basic widgets of Mono.Android (ImageView, CompoundButton, CheckBox, RadioButton, RadioGroup, Switch,
// LinearLayout, FrameLayout, RelativeLayout, ScrollView, ProgressBar …): state kept, events raised on the matching calls.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }

        public Drawable Drawable { get; private set; }
        public int ImageResource { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public Android.Net.Uri ImageUri { get; private set; }
        public Color? ColorFilter { get; private set; }
        public virtual void SetImageResource(int resId) { ImageResource = resId; ImageBitmap = null; ImageUri = null; Drawable = resId == 0 ? null : new ResourceDrawable(resId); }
        public virtual void SetImageBitmap(Bitmap bm) { ImageBitmap = bm; ImageResource = 0; ImageUri = null; Drawable = bm == null ? null : new BitmapDrawable(null, bm); }
        public void SetColorFilter(Color color) { ColorFilter = color; }
        /// <summary>
        /// The mode is ignored and only the color is kept, while Android applies the filter with
        /// the given PorterDuff mode.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; }
        public void ClearColorFilter() { ColorFilter = null; }
        public Android.Content.Res.ColorStateList ImageTintList { get; set; }

        public override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            var src = attrs.Android("src") ?? attrs.App("srcCompat");
            if (src != null && src.StartsWith("@")) SetImageResource(Android.Content.Res.ResourceTable.ResolveReference(src));
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public abstract class CompoundButton : Button, ICheckable
    {
        bool isChecked;
        IOnCheckedChangeListener listener;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                RefreshDrawableState();
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                OnCheckedChangedInternal(value);
            }
        }

        internal virtual void OnCheckedChangedInternal(bool value) { }

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>
        /// A disabled button returns false here without toggling. Android's
        /// CompoundButton.performClick toggles and clicks whatever the enabled state, because
        /// Android checks whether the view is enabled when it handles a touch.
        /// </summary>
        public override bool PerformClick()
        {
            if (!Enabled) return false;
            Toggle();
            base.PerformClick();
            return true;
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;

        public override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            var c = attrs.Bool("checked");
            if (c.HasValue) isChecked = c.Value;
        }

        public interface IOnCheckedChangeListener : IJavaObject
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void Toggle() { if (!Checked) Checked = true; }

        internal override void OnCheckedChangedInternal(bool value)
        {
            if (value && Parent is RadioGroup g) g.ChildChecked(this);
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Orientation Orientation { get; set; }
        public virtual GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        /// <summary>
        /// A missing layout_width or layout_height falls back to wrap_content here, and
        /// layout_gravity is not read. Android throws when either dimension is absent and also
        /// parses the child's gravity.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var x = attrs as XmlAttributeSet;
            var lp = new LayoutParams(x?.LayoutWidth ?? ViewGroup.LayoutParams.WrapContent, x?.LayoutHeight ?? ViewGroup.LayoutParams.WrapContent);
            if (float.TryParse(x?.Android("layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w)) lp.Weight = w;
            return lp;
        }

        public override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs.Android("orientation") == "vertical") Orientation = Orientation.Vertical;
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Missing dimensions default to match_parent and layout_gravity is not read, whereas
        /// Android throws on an absent layout_width or layout_height and reads the gravity.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var x = attrs as XmlAttributeSet;
            return new LayoutParams(x?.LayoutWidth ?? ViewGroup.LayoutParams.MatchParent, x?.LayoutHeight ?? ViewGroup.LayoutParams.MatchParent);
        }

        public Drawable Foreground { get; set; }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        int checkedId = -1;
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Check(int id)
        {
            if (id == -1) { ClearCheck(); return; }
            var rb = FindViewById<RadioButton>(id);
            if (rb != null) rb.Checked = true; else SetCheckedId(id);
        }

        public void ClearCheck()
        {
            foreach (var v in Descendants()) if (v is RadioButton rb && rb.Checked) rb.Checked = false;
            SetCheckedId(-1);
        }

        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (child is RadioButton rb && rb.Checked) ChildChecked(rb);
        }

        internal void ChildChecked(RadioButton button)
        {
            foreach (var v in Descendants()) if (v is RadioButton rb && rb != button && rb.Checked) rb.Checked = false;
            SetCheckedId(button.Id);
        }

        void SetCheckedId(int id)
        {
            if (checkedId == id) return;
            checkedId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            /// <summary>
            /// Both AddRule overloads store nothing, unlike Android, which keeps the rule and uses
            /// it to position the child.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int subject) { }
        }
    }

    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, AlignParentStart = 20, AlignParentEnd = 21 }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Returns true without moving, while Android scrolls to the top or bottom edge for the
        /// given direction.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
        /// <summary>
        /// Both calls set the offset at once and without limits, while Android's ScrollView clamps
        /// it to the child's extent and SmoothScrollTo animates there.
        /// </summary>
        public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public void SmoothScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Returns true without moving, while Android scrolls to the left or right edge for the
        /// given direction.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
        /// <summary>
        /// Jumps at once, while Android animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
    }

    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

    public class ProgressBar : View
    {
        int progress;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// The value is stored even while Indeterminate is true, whereas Android ignores progress
        /// changes on an indeterminate bar.
        /// </summary>
        public virtual int Progress { get => progress; set { progress = Math.Max(0, Math.Min(value, Max)); OnProgressSet(fromUser: false); } }
        /// <summary>
        /// Lowering Max leaves a larger Progress in place here, while Android's setMax pulls the
        /// progress down to the new maximum.
        /// </summary>
        public virtual int Max { get; set; } = 100;
        public virtual bool Indeterminate { get; set; }
        internal virtual void OnProgressSet(bool fromUser) { }
    }
}
