// Stand-in for Android.Support.V7.Widget.RecyclerView (with its Adapter, ViewHolder, LayoutManager,
// ItemDecoration and adapter data observer) of the support library binding, written from the app's
// callers. There is no virtualization: on each layout pass (posted to the UI thread after the
// adapter, layout manager or data changes, as a device lays out on its next frame) the view asks
// its adapter for the item count and every item's view type, creates view holders as needed
// (reusing holders of the same type, as the recycler does), binds every item whose data changed and
// shows the item views as its children, in adapter order.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const long NoId = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int InvalidType = -1;

        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private readonly Dictionary<int, Stack<ViewHolder>> _pool = new Dictionary<int, Stack<ViewHolder>>();
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private readonly AdapterObserver _observer;
        private Adapter _adapter;
        private LayoutManager _layoutManager;
        private bool _layoutPosted;
        private bool _allInvalid;
        private bool _inLayout;

        public RecyclerView(Context context) : base(context)
        {
            _observer = new AdapterObserver(this);
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _observer = new AdapterObserver(this);
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            _observer = new AdapterObserver(this);
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _observer = new AdapterObserver(this);
        }

        public bool HasFixedSize { get; private set; }

        /// <summary>Host-facing: the position last scrolled to.</summary>
        public int ScrolledToPosition { get; private set; }

        /// <summary>Host-facing: the item decorations added.</summary>
        public IReadOnlyList<ItemDecoration> ItemDecorations => _decorations.ToList();

        internal List<Helper.ItemTouchHelper> TouchHelpers { get; } = new List<Helper.ItemTouchHelper>();

        /// <summary>Host-facing: a finger swiping the item at this position (ItemTouchHelper direction).</summary>
        public bool PerformSwipe(int position, int direction) => TouchHelpers.Any(h => h.Swipe(position, direction));

        /// <summary>Host-facing: a finger dragging the item at one position to another.</summary>
        public bool PerformDrag(int fromPosition, int toPosition) => TouchHelpers.Any(h => h.Drag(fromPosition, toPosition));

        public virtual Adapter GetAdapter() => _adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
            {
                _adapter.UnregisterAdapterDataObserver(_observer);
                _adapter.OnDetachedFromRecyclerView(this);
            }

            RecycleAll();
            _adapter = adapter;
            if (_adapter != null)
            {
                _adapter.RegisterAdapterDataObserver(_observer);
                _adapter.OnAttachedToRecyclerView(this);
            }

            _allInvalid = true;
            RequestLayout();
        }

        public virtual LayoutManager GetLayoutManager() => _layoutManager;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager?.SetRecyclerView(null);
            _layoutManager = layout;
            _layoutManager?.SetRecyclerView(this);
            RequestLayout();
        }

        public virtual void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public virtual void AddItemDecoration(ItemDecoration decor)
        {
            _decorations.Add(decor);
            RequestLayout();
        }

        /// <summary>
        /// No layout is requested after the removal, unlike the library, which invalidates the
        /// decoration insets and lays out again.
        /// </summary>
        public virtual void RemoveItemDecoration(ItemDecoration decor)
        {
            _decorations.Remove(decor);
        }

        public virtual void ScrollToPosition(int position)
        {
            ScrolledToPosition = position;
            _layoutManager?.ScrollToPosition(position);
        }

        /// <summary>
        /// This jumps at once, like ScrollToPosition; the library hands the scroll to the layout
        /// manager, which animates it.
        /// </summary>
        public virtual void SmoothScrollToPosition(int position) => ScrollToPosition(position);

        public ViewHolder FindViewHolderForAdapterPosition(int position)
        {
            return _holders.FirstOrDefault(h => h != null && h.AdapterPosition == position && position != NoPosition);
        }

        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);

        public ViewHolder GetChildViewHolder(View child)
        {
            return _holders.FirstOrDefault(h => h != null && h.ItemView == child);
        }

        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.AdapterPosition ?? NoPosition;

        public override void RequestLayout()
        {
            base.RequestLayout();
            if (_layoutPosted || _observer == null)
            {
                return;
            }

            _layoutPosted = true;
            Android.App.AndroidHost.Post(() =>
            {
                _layoutPosted = false;
                LayoutChildren();
            });
        }

        /// <summary>
        /// Host-facing: lays the items out now rather than on the next turn of the UI thread.
        /// </summary>
        public void LayoutChildren()
        {
            if (_adapter == null || _layoutManager == null)
            {
                // The library skips layout until it has both an adapter and a layout manager.
                if (_adapter == null)
                {
                    RecycleAll();
                }

                return;
            }

            _inLayout = true;
            try
            {
                LayoutItems();
            }
            finally
            {
                _inLayout = false;
            }
        }

        private void LayoutItems()
        {
            var count = _adapter.ItemCount;
            if (_allInvalid)
            {
                // After a full data change every holder is rebound; holders are reused by type.
                foreach (var holder in _holders.Where(h => h != null))
                {
                    holder.NeedsBind = true;
                }

                _allInvalid = false;
            }

            while (_holders.Count > count)
            {
                Recycle(_holders[_holders.Count - 1]);
                _holders.RemoveAt(_holders.Count - 1);
            }

            while (_holders.Count < count)
            {
                _holders.Add(null);
            }

            for (var position = 0; position < count; position++)
            {
                var viewType = _adapter.GetItemViewType(position);
                var holder = _holders[position];
                if (holder != null && holder.ItemViewType != viewType)
                {
                    Recycle(holder);
                    holder = null;
                }

                if (holder == null)
                {
                    holder = FromPool(viewType) ?? _adapter.CreateViewHolder(this, viewType);
                    holder.NeedsBind = true;
                    _holders[position] = holder;
                }

                holder.Position = position;
                _layoutManager.OnLayoutItem(position);
                if (holder.NeedsBind)
                {
                    _adapter.BindViewHolder(holder, position);
                }
            }

            // Children follow adapter order.
            var wanted = _holders.Select(h => h.ItemView).ToList();
            if (!Children.SequenceEqual(wanted))
            {
                foreach (var child in Children.Except(wanted).ToList())
                {
                    RemoveView(child);
                }

                for (var i = 0; i < wanted.Count; i++)
                {
                    if (GetChildAt(i) != wanted[i])
                    {
                        if (wanted[i].Parent is ViewGroup parent)
                        {
                            parent.RemoveView(wanted[i]);
                        }

                        AddView(wanted[i], i);
                    }
                }
            }
        }

        private ViewHolder FromPool(int viewType)
        {
            return _pool.TryGetValue(viewType, out var stack) && stack.Count > 0 ? stack.Pop() : null;
        }

        /// <summary>
        /// Holders are pooled even after SetIsRecyclable(false), unlike the library, which keeps a
        /// non-recyclable holder out of the pool.
        /// </summary>
        private void Recycle(ViewHolder holder)
        {
            if (holder == null)
            {
                return;
            }

            if (holder.ItemView.Parent == this)
            {
                RemoveView(holder.ItemView);
            }

            holder.Position = NoPosition;
            if (_adapter != null && holder.Owner == _adapter)
            {
                _adapter.OnViewRecycled(holder);
                if (!_pool.TryGetValue(holder.ItemViewType, out var stack))
                {
                    _pool[holder.ItemViewType] = stack = new Stack<ViewHolder>();
                }

                stack.Push(holder);
            }
        }

        private void RecycleAll()
        {
            foreach (var holder in _holders)
            {
                Recycle(holder);
            }

            _holders.Clear();
            _pool.Clear();
            RemoveAllViews();
        }

        // ------------------------------------------------ adapter changes

        private void AssertNotInLayout()
        {
            if (_inLayout)
            {
                throw new Java.Lang.IllegalStateException("Cannot call this method while RecyclerView is computing a layout or scrolling");
            }
        }

        private void OnChanged()
        {
            AssertNotInLayout();
            _allInvalid = true;
            RequestLayout();
        }

        private void OnItemRangeChanged(int positionStart, int itemCount)
        {
            AssertNotInLayout();
            for (var i = positionStart; i < positionStart + itemCount && i < _holders.Count; i++)
            {
                if (_holders[i] != null)
                {
                    _holders[i].NeedsBind = true;
                }
            }

            RequestLayout();
        }

        private void OnItemRangeInserted(int positionStart, int itemCount)
        {
            AssertNotInLayout();
            var at = Math.Min(Math.Max(0, positionStart), _holders.Count);
            _holders.InsertRange(at, Enumerable.Repeat<ViewHolder>(null, itemCount));
            RenumberHolders();
            RequestLayout();
        }

        private void OnItemRangeRemoved(int positionStart, int itemCount)
        {
            AssertNotInLayout();
            for (var i = 0; i < itemCount && positionStart < _holders.Count; i++)
            {
                Recycle(_holders[positionStart]);
                _holders.RemoveAt(positionStart);
            }

            RenumberHolders();
            RequestLayout();
        }

        private void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount)
        {
            AssertNotInLayout();
            if (fromPosition < _holders.Count && toPosition < _holders.Count)
            {
                var holder = _holders[fromPosition];
                _holders.RemoveAt(fromPosition);
                _holders.Insert(toPosition, holder);
                RenumberHolders();
            }

            RequestLayout();
        }

        private void RenumberHolders()
        {
            for (var i = 0; i < _holders.Count; i++)
            {
                if (_holders[i] != null)
                {
                    _holders[i].Position = i;
                }
            }
        }

        private sealed class AdapterObserver : AdapterDataObserver
        {
            private readonly RecyclerView _recyclerView;

            public AdapterObserver(RecyclerView recyclerView)
            {
                _recyclerView = recyclerView;
            }

            public override void OnChanged() => _recyclerView.OnChanged();

            public override void OnItemRangeChanged(int positionStart, int itemCount) => _recyclerView.OnItemRangeChanged(positionStart, itemCount);

            public override void OnItemRangeInserted(int positionStart, int itemCount) => _recyclerView.OnItemRangeInserted(positionStart, itemCount);

            public override void OnItemRangeRemoved(int positionStart, int itemCount) => _recyclerView.OnItemRangeRemoved(positionStart, itemCount);

            public override void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount) => _recyclerView.OnItemRangeMoved(fromPosition, toPosition, itemCount);
        }

        // ------------------------------------------------ nested types

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged()
            {
            }

            public virtual void OnItemRangeChanged(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeInserted(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeRemoved(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount)
            {
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            private readonly List<AdapterDataObserver> _observers = new List<AdapterDataObserver>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public bool HasStableIds { get; private set; }

            /// <summary>
            /// No check is made here, whereas the library throws IllegalStateException when this is
            /// changed while the adapter has registered observers.
            /// </summary>
            public virtual void SetHasStableIds(bool hasStableIds) => HasStableIds = hasStableIds;

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => NoId;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads)
            {
                OnBindViewHolder(holder, position);
            }

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
            {
            }

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = OnCreateViewHolder(parent, viewType);
                if (holder.ItemView.Parent != null)
                {
                    throw new Java.Lang.IllegalStateException("ViewHolder views must not be attached when created. Ensure that you are not passing 'true' to the attachToRoot parameter of LayoutInflater.inflate(..., boolean attachToRoot)");
                }

                holder.ItemViewType = viewType;
                holder.Owner = this;
                return holder;
            }

            public void BindViewHolder(ViewHolder holder, int position)
            {
                holder.Position = position;
                if (HasStableIds)
                {
                    holder.ItemId = GetItemId(position);
                }

                // Bind always gets an empty payload list, so a payload given to NotifyItemChanged
                // is dropped; the library passes the payloads of a partial change on to
                // OnBindViewHolder.
                OnBindViewHolder(holder, position, new List<Java.Lang.Object>());
                holder.NeedsBind = false;
            }

            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Add(observer);

            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Remove(observer);

            public bool HasObservers => _observers.Count > 0;

            public void NotifyDataSetChanged() => Each(o => o.OnChanged());

            public void NotifyItemChanged(int position) => Each(o => o.OnItemRangeChanged(position, 1));

            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Each(o => o.OnItemRangeChanged(position, 1));

            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Each(o => o.OnItemRangeChanged(positionStart, itemCount));

            public void NotifyItemInserted(int position) => Each(o => o.OnItemRangeInserted(position, 1));

            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Each(o => o.OnItemRangeInserted(positionStart, itemCount));

            public void NotifyItemRemoved(int position) => Each(o => o.OnItemRangeRemoved(position, 1));

            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Each(o => o.OnItemRangeRemoved(positionStart, itemCount));

            public void NotifyItemMoved(int fromPosition, int toPosition) => Each(o => o.OnItemRangeMoved(fromPosition, toPosition, 1));

            private void Each(Action<AdapterDataObserver> action)
            {
                foreach (var observer in _observers.ToList())
                {
                    action(observer);
                }
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            internal int Position = NoPosition;
            internal bool NeedsBind = true;
            internal Adapter Owner;

            public View ItemView { get; }

            public int AdapterPosition => Position;

            public int LayoutPosition => Position;

            public int OldPosition => NoPosition;

            public int ItemViewType { get; internal set; }

            public long ItemId { get; internal set; } = NoId;

            public bool IsRecyclable { get; private set; } = true;

            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;

            public override string ToString() => "ViewHolder{position=" + Position + ", type=" + ItemViewType + "}";
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager()
            {
            }

            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            protected RecyclerView RecyclerView { get; private set; }

            internal void SetRecyclerView(RecyclerView recyclerView) => RecyclerView = recyclerView;

            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;

            public int ChildCount => RecyclerView?.ChildCount ?? 0;

            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);

            public View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;

            public virtual void ScrollToPosition(int position)
            {
            }

            /// <summary>Called for each item as the recycler lays it out.</summary>
            internal virtual void OnLayoutItem(int position)
            {
            }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration()
            {
            }

            protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        /// <summary>
        /// The attributes are ignored, so the manager stays vertical, unreversed and not stacked
        /// from the end; the library reads orientation, reverse layout and stack-from-end from
        /// them.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        /// <summary>
        /// Any value is accepted, whereas the library throws IllegalArgumentException for an
        /// orientation other than Horizontal or Vertical.
        /// </summary>
        public virtual int Orientation { get; set; }

        public virtual bool ReverseLayout { get; set; }

        public virtual bool StackFromEnd { get; set; }

        /// <summary>All items are laid out, so the first visible one is the one scrolled to.</summary>
        public virtual int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(Math.Max(0, ScrolledTo), ItemCount - 1);

        public virtual int FindLastVisibleItemPosition() => ItemCount - 1;

        public virtual int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();

        public virtual int FindLastCompletelyVisibleItemPosition() => FindLastVisibleItemPosition();

        private int ScrolledTo { get; set; }

        public override void ScrollToPosition(int position)
        {
            ScrolledTo = position;
        }

        /// <summary>
        /// The offset is ignored; the library places the item that many pixels from the start edge.
        /// </summary>
        public virtual void ScrollToPositionWithOffset(int position, int offset)
        {
            ScrolledTo = position;
        }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        /// <summary>
        /// Any count is accepted, including zero or less, whereas the library throws
        /// IllegalArgumentException for a span count below 1.
        /// </summary>
        public virtual int SpanCount { get; set; }

        public SpanSizeLookup GetSpanSizeLookup() => _spanSizeLookup;

        public virtual void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup) => _spanSizeLookup = spanSizeLookup ?? new DefaultSpanSizeLookup();

        private SpanSizeLookup _spanSizeLookup = new DefaultSpanSizeLookup();

        /// <summary>Host-facing: the span size each item was given at the last layout.</summary>
        public IReadOnlyDictionary<int, int> SpanSizes => _spanSizes;

        private readonly Dictionary<int, int> _spanSizes = new Dictionary<int, int>();

        internal override void OnLayoutItem(int position)
        {
            _spanSizes[position] = _spanSizeLookup.GetSpanSize(position);
        }

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }

        public sealed class DefaultSpanSizeLookup : SpanSizeLookup
        {
            public override int GetSpanSize(int position) => 1;
        }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public DividerItemDecoration(Context context, int orientation)
        {
            // Drawable stays null until SetDrawable is called, unlike the library, which takes the
            // theme's list divider drawable in its constructor.
            Orientation = orientation;
        }

        public int Orientation { get; private set; }

        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

        /// <summary>
        /// Any value is accepted, whereas the library throws IllegalArgumentException for an
        /// orientation other than Horizontal or Vertical.
        /// </summary>
        public void SetOrientation(int orientation) => Orientation = orientation;

        /// <summary>
        /// Null is accepted, whereas the library throws IllegalArgumentException for a null
        /// drawable.
        /// </summary>
        public void SetDrawable(Android.Graphics.Drawables.Drawable drawable) => Drawable = drawable;
    }
}
