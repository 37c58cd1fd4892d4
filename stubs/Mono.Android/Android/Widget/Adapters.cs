// Stand-in for Android.Widget adapters and adapter views of Mono.Android (BaseAdapter, ArrayAdapter, ListView, Spinner, AdapterView):
// adapter views really ask their adapter for its count and views, and raise ItemClick/ItemSelected on the matching calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int GetItemViewType(int position);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual void RegisterDataSetObserver(DataSetObserver observer) { if (observer != null) observers.Add(observer); }
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) o.OnInvalidated(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Wrap(this[position]);
        internal static Java.Lang.Object Wrap(object o) => o as Java.Lang.Object ?? (o == null ? null : new JavaObjectWrapper(o));
    }

    /// <summary>A .NET value handed to Java (what JavaObject-style wrappers are); its text is the value's.</summary>
    public sealed class JavaObjectWrapper : Java.Lang.Object
    {
        public JavaObjectWrapper(object value) { Value = value; }
        public object Value { get; }
        public override string ToString() => Value?.ToString();
        public override bool Equals(object obj) => obj is JavaObjectWrapper w ? Equals(w.Value, Value) : Equals(obj, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        readonly List<object> items;
        readonly Context context;
        readonly int resource;
        readonly int textViewResourceId;
        int dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects)
        {
            this.context = context; this.resource = resource; this.textViewResourceId = textViewResourceId;
            items = objects == null ? new List<object>() : objects.Cast<object>().ToList();
            dropDownResource = resource;
        }
        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects) : this(context, textViewResourceId, 0, objects) { }
        public ArrayAdapter(Context context, int textViewResourceId, Java.Lang.Object[] objects) : this(context, textViewResourceId, 0, objects) { }

        public Context Context => context;
        protected IList<object> Objects => items;
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => BaseAdapter<object>.Wrap(items[position]);
        public override long GetItemId(int position) => position;
        public virtual int GetPosition(Java.Lang.Object item) => items.FindIndex(i => Equals(BaseAdapter<object>.Wrap(i), item) || Equals(i, item));
        public void Add(Java.Lang.Object item) { items.Add(item); NotifyDataSetChanged(); }
        public void Add(object item) { items.Add(item); NotifyDataSetChanged(); }
        public void AddAll(System.Collections.ICollection collection) { foreach (var o in collection) items.Add(o); NotifyDataSetChanged(); }
        public void Insert(Java.Lang.Object item, int index) { items.Insert(index, item); NotifyDataSetChanged(); }
        public void Remove(Java.Lang.Object item) { items.Remove(item); NotifyDataSetChanged(); }
        public void Clear() { items.Clear(); NotifyDataSetChanged(); }
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;
        /// <summary>
        /// Returns null in this stub, unlike Android, whose ArrayAdapter returns a filter that
        /// keeps the items whose text starts with the typed prefix. So typing in an
        /// AutoCompleteTextView never narrows an ArrayAdapter here.
        /// </summary>
        public virtual Filter Filter => null;

        public override View GetView(int position, View convertView, ViewGroup parent) => CreateViewFromResource(position, convertView, parent, resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => CreateViewFromResource(position, convertView, parent, dropDownResource);

        View CreateViewFromResource(int position, View convertView, ViewGroup parent, int res)
        {
            var view = convertView ?? TextItemView.Create(context, res, parent);
            var text = textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(textViewResourceId);
            // A missing TextView leaves the view untouched in this stub. Android instead throws an
            // IllegalStateException when the layout is not a TextView or the given text view id is
            // not found in it.
            if (text != null) text.Text = items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, 0, (System.Collections.IList)objects?.ToList()) { }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, (System.Collections.IList)objects?.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects) { }
        public new T GetItem(int position) => (T)Objects[position];
        public int GetPosition(T item) => Objects.IndexOf(item);
        public void Add(T item) => base.Add((object)item);
        public void AddAll(ICollection<T> collection) => base.AddAll(collection.ToList());
        public void Remove(T item) { Objects.Remove(item); NotifyDataSetChanged(); }
    }

    /// <summary>The views of the framework's simple item layouts (android.R.layout.simple_*): a TextView with id text1.</summary>
    static class TextItemView
    {
        public static View Create(Context context, int res, ViewGroup parent)
        {
            if (res != 0 && Android.Content.Res.ResourceTable.TryGetName(res, out _, out var name) && !name.StartsWith("android:"))
                return LayoutInflater.From(context).Inflate(res, parent, false);
            // This stub does not inflate framework simple layouts. It stands in a bare TextView
            // with id text1, without the padding, text appearance or minimum height that Android's
            // own layouts give.
            return new TextView(context) { Id = global::Android.Resource.Id.Text1 };
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        public const long InvalidRowId = long.MinValue;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public View EmptyView { get; set; }
        public virtual int Count => RawAdapter?.Count ?? 0;
        public virtual long GetItemIdAtPosition(int position) => RawAdapter?.GetItemId(position) ?? InvalidRowId;
        internal abstract IAdapter RawAdapter { get; }

        /// <summary>Host-facing: the view of row N as the adapter builds it.</summary>
        public abstract View GetRowView(int position);

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            var handled = false;
            if (ItemClick != null) { ItemClick(this, new ItemClickEventArgs(this, view, position, id)); handled = true; }
            return handled;
        }

        public bool PerformItemLongClick(View view, int position, long id)
        {
            var handled = false;
            if (ItemLongClick != null)
            {
                var e = new ItemLongClickEventArgs(true, this, view, position, id);
                ItemLongClick(this, e);
                handled |= e.Handled;
            }
            return handled;
        }

        internal void FireSelected(View view, int position, long id)
        {
            if (position < 0)
            {
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
                return;
            }
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T Adapter { get; set; }
        internal override IAdapter RawAdapter => Adapter;
    }

    /// <summary>Rebuilds the row views whenever the adapter says its data changed, so the app's GetView really runs.</summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        IListAdapter adapter;
        readonly Observer observer;
        readonly Dictionary<int, View> rows = new Dictionary<int, View>();

        protected AbsListView(Context context) : base(context) { observer = new Observer(this); }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }

        public override IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                Rebuild();
            }
        }

        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition { get; private set; } = InvalidPosition;
        /// <summary>
        /// Both methods are empty in this stub, unlike Android, where they scroll the list to the
        /// row or select it.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }
        public void SetSelection(int position) { }

        void Rebuild()
        {
            RemoveAllViews();
            rows.Clear();
            if (adapter == null) return;
            var count = adapter.Count;
            for (int i = 0; i < count; i++)
            {
                // Here convertView is always null and every row is built at once. Android builds
                // only the rows on screen and passes recycled views back as convertView, so reuse
                // paths in an adapter never run here.
                var v = adapter.GetView(i, null, this);
                if (v == null) continue;
                if (v.Parent is ViewGroup p) p.RemoveView(v);
                rows[i] = v;
                AddView(v);
            }
            if (EmptyView != null) EmptyView.Visibility = count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        public override View GetRowView(int position) => rows.TryGetValue(position, out var v) ? v : null;

        /// <summary>A list's saved state is public (the checked position), as its owners save and restore it.</summary>
        public new virtual Android.OS.IParcelable OnSaveInstanceState() => new ListSavedState(base.OnSaveInstanceState()) { CheckedPosition = CheckedItemPosition };

        public new virtual void OnRestoreInstanceState(Android.OS.IParcelable state)
        {
            if (state is ListSavedState s) CheckedItemPosition = s.CheckedPosition;
        }

        sealed class ListSavedState : BaseSavedState
        {
            public ListSavedState(Android.OS.IParcelable superState) : base(superState) { }
            public int CheckedPosition;
        }

        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single) CheckedItemPosition = position;
            return base.PerformItemClick(view, position, id);
        }

        sealed class Observer : DataSetObserver
        {
            readonly AbsListView owner;
            public Observer(AbsListView owner) { this.owner = owner; }
            public override void OnChanged() => owner.Rebuild();
            public override void OnInvalidated() => owner.Rebuild();
        }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        readonly List<View> headers = new List<View>();
        readonly List<View> footers = new List<View>();
        public bool HeaderDividersEnabled { get; private set; } = true;
        public bool FooterDividersEnabled { get; private set; } = true;
        public void SetHeaderDividersEnabled(bool headerDividersEnabled) => HeaderDividersEnabled = headerDividersEnabled;
        public void SetFooterDividersEnabled(bool footerDividersEnabled) => FooterDividersEnabled = footerDividersEnabled;
    }

    /// <summary>
    /// As on a device, a selection change (a new adapter selects its first item; SetSelection) is reported to the listeners
    /// once, at the layout pass that follows (when the UI thread and the app's pending work are idle), and only if it
    /// differs from the last one reported.
    /// </summary>
    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        int selected = InvalidPosition;
        int lastNotified = InvalidPosition;
        bool checkPosted;
        readonly Observer observer;

        protected AbsSpinner(Context context) : base(context) { observer = new Observer(this); }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }

        public override ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                selected = InvalidPosition;
                lastNotified = InvalidPosition;
                SetSelectionInternal((adapter?.Count ?? 0) > 0 ? 0 : InvalidPosition);
            }
        }

        public int SelectedItemPosition => selected;
        public long SelectedItemId => selected < 0 || adapter == null ? InvalidRowId : adapter.GetItemId(selected);
        public Java.Lang.Object SelectedItem => selected < 0 || adapter == null ? null : adapter.GetItem(selected);
        public View SelectedView => ChildCount > 0 ? GetChildAt(0) : null;

        public virtual void SetSelection(int position) => SetSelectionInternal(position);
        public virtual void SetSelection(int position, bool animate) => SetSelection(position);

        void SetSelectionInternal(int position)
        {
            var count = adapter?.Count ?? 0;
            if (position >= count) position = count - 1;
            if (position < 0) position = InvalidPosition;
            selected = position;
            RebuildSelectedView();
            if (checkPosted) return;
            checkPosted = true;
            Android.App.AndroidHost.PostLayout(() =>
            {
                checkPosted = false;
                if (selected == lastNotified) return;
                lastNotified = selected;
                FireSelected(SelectedView, selected, SelectedItemId);
            });
        }

        void RebuildSelectedView()
        {
            RemoveAllViews();
            if (adapter != null && selected >= 0 && selected < adapter.Count)
            {
                var v = adapter.GetView(selected, null, this);
                if (v != null) { if (v.Parent is ViewGroup p) p.RemoveView(v); AddView(v); }
            }
        }

        public override View GetRowView(int position) => adapter?.GetDropDownView(position, null, this);

        sealed class Observer : DataSetObserver
        {
            readonly AbsSpinner owner;
            public Observer(AbsSpinner owner) { this.owner = owner; }
            public override void OnChanged()
            {
                var count = owner.adapter?.Count ?? 0;
                if (owner.selected >= count || owner.selected < 0 && count > 0) owner.SetSelectionInternal(owner.selected < 0 ? 0 : count - 1);
                else owner.RebuildSelectedView();
            }
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// This stub drops defStyleAttr, unlike Android, where it names the theme attribute that
        /// supplies default style values.
        /// </summary>
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string Prompt { get; set; }

        public override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            var entries = attrs.Android("entries");
            // This stub sets no drop-down layout, so drop-down rows use the spinner item layout.
            // Android's Spinner also sets its simple spinner drop-down item layout for entries.
            if (entries != null)
                Adapter = new ArrayAdapter(Context, global::Android.Resource.Layout.SimpleSpinnerItem, Context.Resources.GetStringArray(Android.Content.Res.ResourceTable.ResolveReference(entries)));
        }
    }

    public abstract class Filter : Java.Lang.Object
    {
        protected Filter() { }
        protected Filter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        /// <summary>Filters on a worker thread and publishes on the UI thread, as on a device.</summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint)
        {
            // Each call starts its own task, so earlier requests are not cancelled and results may
            // be published out of order. Android instead drops every pending request that has not
            // yet run when a new one arrives.
            var task = System.Threading.Tasks.Task.Run(() =>
            {
                var results = PerformFiltering(constraint);
                Android.App.AndroidHost.Post(() => PublishResults(constraint, results));
            });
            Android.App.AndroidHost.Track(task);
        }

        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }

    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }
}
