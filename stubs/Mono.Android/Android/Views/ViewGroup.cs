// Stand-in for Android.Views.ViewGroup of Mono.Android: keeps its children in order.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class ViewGroup : View, IViewParent, IViewManager
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);

        /// <summary>Host-facing: the children in order.</summary>
        public IReadOnlyList<View> Children => children.ToList();

        public virtual DescendantFocusability DescendantFocusability { get; set; }

        public virtual void AddView(View child) => AddView(child, -1, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            child.Parent = this;
            // An index past the end appends the child here, whereas Android throws
            // IndexOutOfBoundsException for it.
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            OnViewAdded(child);
            Android.App.AndroidHost.OnScreenChanged();
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view)) { view.Parent = null; OnViewRemoved(view); Android.App.AndroidHost.OnScreenChanged(); }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in children.ToList()) RemoveView(c);
        }

        public virtual void UpdateViewLayout(View view, LayoutParams @params) { view.LayoutParameters = @params; }

        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        /// <summary>
        /// The attributes are ignored and both sizes are WrapContent, whereas Android reads
        /// layout_width and layout_height and throws when either is missing.
        /// </summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        protected internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in children)
            {
                var v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        public override IEnumerable<View> Descendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var v in c.Descendants())
                    yield return v;
        }

        protected override void DispatchSaveInstanceState(SparseArray container)
        {
            base.DispatchSaveInstanceState(container);
            foreach (var c in children) c.SaveHierarchyState(container);
        }

        protected override void DispatchRestoreInstanceState(SparseArray container)
        {
            base.DispatchRestoreInstanceState(container);
            foreach (var c in children) c.RestoreHierarchyState(container);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            /// <summary>
            /// The attribute set is ignored here; Android reads the size from layout_width and
            /// layout_height.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) { Width = WrapContent; Height = WrapContent; }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
        }
    }

    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }

    public interface IViewManager : IJavaObject
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }
}

namespace Android.Graphics
{
    public class PointF : Java.Lang.Object
    {
        public PointF() { }
        public PointF(float x, float y) { X = x; Y = y; }
        public float X;
        public float Y;
    }
}
