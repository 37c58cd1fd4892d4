// Stand-in for Android.Widget.ExpandableListView / BaseExpandableListAdapter of Mono.Android: the list really asks its adapter for
// groups, children and their views, keeps expanded groups, and raises GroupClick/ChildClick on the matching calls.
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
    public interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
        Java.Lang.Object GetGroup(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        long GetGroupId(int groupPosition);
        long GetChildId(int groupPosition, int childPosition);
        bool HasStableIds { get; }
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        bool IsChildSelectable(int groupPosition, int childPosition);
        bool AreAllItemsEnabled();
        bool IsEmpty { get; }
        void OnGroupExpanded(int groupPosition);
        void OnGroupCollapsed(int groupPosition);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseExpandableListAdapter() { }
        protected BaseExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int GroupCount { get; }
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract bool HasStableIds { get; }
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEmpty => GroupCount == 0;
        public virtual long GetCombinedChildId(long groupId, long childId) => unchecked((long)0x8000000000000000UL) | ((groupId & 0x7FFFFFFF) << 32) | (childId & 0xFFFFFFFF);
        public virtual long GetCombinedGroupId(long groupId) => (groupId & 0x7FFFFFFF) << 32;
        public virtual void OnGroupExpanded(int groupPosition) { }
        public virtual void OnGroupCollapsed(int groupPosition) { }
        public virtual void RegisterDataSetObserver(DataSetObserver observer) { if (observer != null) observers.Add(observer); }
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) o.OnInvalidated(); }
    }

    public class ExpandableListView : ListView
    {
        IExpandableListAdapter adapter;
        readonly HashSet<int> expanded = new HashSet<int>();
        readonly Dictionary<int, View> groupViews = new Dictionary<int, View>();
        readonly Dictionary<(int, int), View> childViews = new Dictionary<(int, int), View>();
        readonly Observer observer;
        IOnChildClickListener childClickListener;
        IOnGroupClickListener groupClickListener;

        public ExpandableListView(Context context) : base(context) { observer = new Observer(this); }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        protected ExpandableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }

        public event EventHandler<ChildClickEventArgs> ChildClick;
        public event EventHandler<GroupClickEventArgs> GroupClick;
        public event EventHandler<GroupExpandEventArgs> GroupExpand;
        public event EventHandler<GroupCollapseEventArgs> GroupCollapse;

        public IExpandableListAdapter ExpandableListAdapter => adapter;

        /// <summary>
        /// In this stub the inherited Adapter setter still takes a plain list adapter, while this
        /// method sets a separate field. Android's ExpandableListView throws when given a plain
        /// list adapter.
        /// </summary>
        public void SetAdapter(IExpandableListAdapter value)
        {
            adapter?.UnregisterDataSetObserver(observer);
            adapter = value;
            adapter?.RegisterDataSetObserver(observer);
            Rebuild();
        }

        public void SetOnChildClickListener(IOnChildClickListener l) => childClickListener = l;
        public void SetOnGroupClickListener(IOnGroupClickListener l) => groupClickListener = l;
        /// <summary>
        /// Both methods are empty in this stub, unlike Android, which draws the indicator beside
        /// each group and the divider between children.
        /// </summary>
        public void SetGroupIndicator(Android.Graphics.Drawables.Drawable groupIndicator) { }
        public void SetChildDivider(Android.Graphics.Drawables.Drawable childDivider) { }

        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);

        public bool ExpandGroup(int groupPosition) => ExpandGroup(groupPosition, false);

        public bool ExpandGroup(int groupPosition, bool animate)
        {
            if (adapter == null || groupPosition < 0 || groupPosition >= adapter.GroupCount) return false;
            if (!expanded.Add(groupPosition)) return false;
            adapter.OnGroupExpanded(groupPosition);
            GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPosition));
            Rebuild();
            return true;
        }

        public bool CollapseGroup(int groupPosition)
        {
            if (!expanded.Remove(groupPosition)) return false;
            adapter?.OnGroupCollapsed(groupPosition);
            GroupCollapse?.Invoke(this, new GroupCollapseEventArgs(groupPosition));
            Rebuild();
            return true;
        }

        /// <summary>Host-facing: a tap on group N. The group listeners may take it; otherwise the group expands or collapses.</summary>
        public bool PerformGroupClick(int groupPosition)
        {
            if (adapter == null || groupPosition < 0 || groupPosition >= adapter.GroupCount) return false;
            var view = GetGroupRowView(groupPosition);
            var id = adapter.GetGroupId(groupPosition);
            if (groupClickListener != null && groupClickListener.OnGroupClick(this, view, groupPosition, id)) return true;
            if (GroupClick != null)
            {
                var e = new GroupClickEventArgs(this, view, groupPosition, id);
                GroupClick(this, e);
                if (e.Handled) return true;
            }
            if (IsGroupExpanded(groupPosition)) CollapseGroup(groupPosition); else ExpandGroup(groupPosition);
            return true;
        }

        /// <summary>Host-facing: a tap on child C of group G.</summary>
        public bool PerformChildClick(int groupPosition, int childPosition)
        {
            if (adapter == null || groupPosition < 0 || groupPosition >= adapter.GroupCount) return false;
            if (childPosition < 0 || childPosition >= adapter.GetChildrenCount(groupPosition)) return false;
            var view = GetChildRowView(groupPosition, childPosition);
            var id = adapter.GetChildId(groupPosition, childPosition);
            var handled = false;
            if (childClickListener != null) handled |= childClickListener.OnChildClick(this, view, groupPosition, childPosition, id);
            if (ChildClick != null)
            {
                var e = new ChildClickEventArgs(this, view, groupPosition, childPosition, id);
                ChildClick(this, e);
                handled |= e.Handled;
            }
            return handled;
        }

        /// <summary>Host-facing: the view of group N as last built.</summary>
        public View GetGroupRowView(int groupPosition) => groupViews.TryGetValue(groupPosition, out var v) ? v : null;

        /// <summary>Host-facing: the view of child C of group G as last built (only for expanded groups).</summary>
        public View GetChildRowView(int groupPosition, int childPosition) => childViews.TryGetValue((groupPosition, childPosition), out var v) ? v : null;

        public override View GetRowView(int position) => GetGroupRowView(position);
        /// <summary>
        /// Counts groups only, unlike Android, whose ExpandableListView counts every visible row:
        /// groups plus the children of expanded groups. With 2 groups and group 0 expanded with 3
        /// children, Android gives 5 and this gives 2.
        /// </summary>
        public override int Count => adapter?.GroupCount ?? base.Count;

        void Rebuild()
        {
            RemoveAllViews();
            groupViews.Clear();
            childViews.Clear();
            if (adapter == null) return;
            var groups = adapter.GroupCount;
            expanded.RemoveWhere(g => g >= groups);
            for (int g = 0; g < groups; g++)
            {
                var isExpanded = expanded.Contains(g);
                // Here convertView is always null, and all groups and expanded children are built
                // at once. Android builds only the rows on screen and reuses views.
                var gv = adapter.GetGroupView(g, isExpanded, null, this);
                if (gv != null)
                {
                    if (gv.Parent is ViewGroup p) p.RemoveView(gv);
                    groupViews[g] = gv;
                    AddView(gv);
                }
                if (!isExpanded) continue;
                var children = adapter.GetChildrenCount(g);
                for (int c = 0; c < children; c++)
                {
                    var cv = adapter.GetChildView(g, c, c == children - 1, null, this);
                    if (cv == null) continue;
                    if (cv.Parent is ViewGroup p) p.RemoveView(cv);
                    childViews[(g, c)] = cv;
                    AddView(cv);
                }
            }
            if (EmptyView != null) EmptyView.Visibility = groups == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        sealed class Observer : DataSetObserver
        {
            readonly ExpandableListView owner;
            public Observer(ExpandableListView owner) { this.owner = owner; }
            public override void OnChanged() => owner.Rebuild();
            public override void OnInvalidated() => owner.Rebuild();
        }

        public interface IOnChildClickListener : IJavaObject
        {
            bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id);
        }

        public interface IOnGroupClickListener : IJavaObject
        {
            bool OnGroupClick(ExpandableListView parent, View clickedView, int groupPosition, long id);
        }

        public class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
            { Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; ChildPosition = childPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public int ChildPosition { get; }
            public long Id { get; }
        }

        public class GroupClickEventArgs : EventArgs
        {
            public GroupClickEventArgs(ExpandableListView parent, View clickedView, int groupPosition, long id)
            { Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public long Id { get; }
        }

        public class GroupExpandEventArgs : EventArgs
        {
            public GroupExpandEventArgs(int groupPosition) { GroupPosition = groupPosition; }
            public int GroupPosition { get; }
        }

        public class GroupCollapseEventArgs : EventArgs
        {
            public GroupCollapseEventArgs(int groupPosition) { GroupPosition = groupPosition; }
            public int GroupPosition { get; }
        }
    }
}
