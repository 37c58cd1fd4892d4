// Stand-in for Android.Views menus (IMenu, IMenuItem, ISubMenu, MenuInflater) of Mono.Android: menus are built from Resources/menu/*.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        ISubMenu AddSubMenu(string title);
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void Clear();
        bool HasVisibleItems { get; }
        void SetGroupVisible(int group, bool visible);
        void SetGroupEnabled(int group, bool enabled);
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
        void Close();
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
        ISubMenu SetHeaderTitle(string title);
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        string TitleText { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        bool IsVisible { get; }
        IMenuItem SetVisible(bool visible);
        bool IsEnabled { get; }
        IMenuItem SetEnabled(bool enabled);
        bool IsChecked { get; }
        IMenuItem SetChecked(bool @checked);
        bool IsCheckable { get; }
        IMenuItem SetCheckable(bool checkable);
        Drawable Icon { get; }
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        View ActionView { get; }
        IMenuItem SetActionView(View view);
        IMenuItem SetActionView(int resId);
        void SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        Intent Intent { get; }
        IMenuItem SetIntent(Intent intent);
        bool ExpandActionView();
        bool CollapseActionView();
        bool IsActionViewExpanded { get; }
        /// <summary>Host-facing: runs the item's own click listener; false if it has none.</summary>
        bool Invoke();
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
    }

    public interface IMenuItemOnMenuItemClickListener : IJavaObject
    {
        bool OnMenuItemClick(IMenuItem item);
    }

    /// <summary>Host-facing: a plain menu that keeps its items.</summary>
    public class MenuImpl : Java.Lang.Object, IMenu
    {
        readonly List<MenuItemImpl> items = new List<MenuItemImpl>();
        readonly Context context;

        public MenuImpl(Context context) { this.context = context; }

        public IReadOnlyList<IMenuItem> Items => items.ToList();
        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public IMenuItem FindItem(int id)
        {
            foreach (var i in items)
            {
                if (i.ItemId == id) return i;
                var s = i.SubMenu?.FindItem(id);
                if (s != null) return s;
            }
            return null;
        }
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItemImpl(context, groupId, itemId, order, title);
            items.Add(item);
            items.Sort((a, b) => a.Order.CompareTo(b.Order));
            return item;
        }
        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title) => Add(groupId, itemId, order, title?.ToString());
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int titleRes) => Add(0, 0, 0, context.GetString(titleRes));
        public ISubMenu AddSubMenu(string title)
        {
            var item = (MenuItemImpl)Add(title);
            var sub = new SubMenuImpl(context, item);
            item.Sub = sub;
            return sub;
        }
        /// <summary>
        /// Every item with the id is removed here. Android's RemoveItem removes only the first one.
        /// </summary>
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);
        public void RemoveGroup(int groupId) => items.RemoveAll(i => i.GroupId == groupId);
        public void Clear() => items.Clear();
        public bool HasVisibleItems => items.Any(i => i.IsVisible);
        public void SetGroupVisible(int group, bool visible) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetVisible(visible); }
        public void SetGroupEnabled(int group, bool enabled) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetEnabled(enabled); }
        /// <summary>
        /// The exclusive flag is ignored here. On Android it makes the group's checkable items
        /// behave as radio buttons.
        /// </summary>
        public void SetGroupCheckable(int group, bool checkable, bool exclusive) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetCheckable(checkable); }
        /// <summary>
        /// Does nothing here. Android closes the menu if it is open.
        /// </summary>
        public void Close() { }
    }

    sealed class SubMenuImpl : MenuImpl, ISubMenu
    {
        public SubMenuImpl(Context context, IMenuItem item) : base(context) { Item = item; }
        public IMenuItem Item { get; }
        /// <summary>
        /// The title is ignored here. Android shows it as the submenu's header.
        /// </summary>
        public ISubMenu SetHeaderTitle(string title) { return this; }
    }

    public sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        readonly Context context;
        string title;
        IMenuItemOnMenuItemClickListener listener;

        internal MenuItemImpl(Context context, int groupId, int itemId, int order, string title)
        {
            this.context = context; GroupId = groupId; ItemId = itemId; Order = order; this.title = title;
        }

        internal ISubMenu Sub;
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string TitleText => title;
        public Java.Lang.ICharSequence TitleFormatted => title == null ? null : new Java.Lang.String(title);
        public IMenuItem SetTitle(string t) { title = t; return this; }
        public IMenuItem SetTitle(int t) { title = context.GetString(t); return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence t) { title = t?.ToString(); return this; }
        public bool IsVisible { get; private set; } = true;
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public bool IsEnabled { get; private set; } = true;
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public bool IsChecked { get; private set; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public bool IsCheckable { get; private set; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public Drawable Icon { get; private set; }
        public IMenuItem SetIcon(int iconRes) { Icon = new ResourceDrawable(iconRes); return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public View ActionView { get; private set; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetActionView(int resId) { ActionView = LayoutInflater.From(context).Inflate(resId, null); return this; }
        public string ActionViewClass { get; internal set; }
        public ShowAsAction ShowAsAction { get; private set; }
        public void SetShowAsAction(ShowAsAction actionEnum) { ShowAsAction = actionEnum; }
        public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) { ShowAsAction = actionEnum; return this; }
        public bool HasSubMenu => Sub != null;
        public ISubMenu SubMenu => Sub;
        public Intent Intent { get; private set; }
        public IMenuItem SetIntent(Intent intent) { Intent = intent; return this; }
        public bool IsActionViewExpanded { get; private set; }
        /// <summary>
        /// Always expands and gives true here. Android gives false unless the item has an action
        /// view and the CollapseActionView flag, and an expand listener can refuse.
        /// </summary>
        public bool ExpandActionView() { IsActionViewExpanded = true; return true; }
        public bool CollapseActionView() { IsActionViewExpanded = false; return true; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener l) { listener = l; return this; }
        public bool Invoke()
        {
            // Only the click listener and then the intent are tried here. Android's item also
            // offers itself to the menu's callback, which reaches the activity's
            // OnOptionsItemSelected, before the intent.
            if (listener != null && listener.OnMenuItemClick(this)) return true;
            if (Intent != null) { context.StartActivity(Intent); return true; }
            return false;
        }
        public override string ToString() => title;
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }

        public virtual void Inflate(int menuRes, IMenu menu)
        {
            var path = ResourceTable.FindFile(menuRes, "menu") ?? throw new Resources.NotFoundException("menu " + ResourceTable.EntryName(menuRes) + " is not in Resources/menu");
            var doc = XDocument.Load(path);
            Fill(doc.Root, menu, 0);
        }

        void Fill(XElement parent, IMenu menu, int groupId)
        {
            var a = ResourceTable.AndroidNs;
            var app = ResourceTable.AppNs;
            foreach (var e in parent.Elements())
            {
                if (e.Name.LocalName == "group")
                {
                    // Only the group's id is read here. Android also applies a group's visible,
                    // enabled, checkableBehavior and orderInCategory to its items.
                    Fill(e, menu, ResourceTable.ResolveReference((string)e.Attribute(a + "id")));
                    continue;
                }
                if (e.Name.LocalName != "item") continue;
                var id = ResourceTable.ResolveReference((string)e.Attribute(a + "id"));
                int.TryParse((string)e.Attribute(a + "orderInCategory"), out var order);
                var title = ResourceTable.ResolveText((string)e.Attribute(a + "title"));
                IMenuItem item;
                var sub = e.Element("menu");
                if (sub != null)
                {
                    // The submenu's item gets no id, group or order here, so FindItem cannot reach
                    // it by its android:id. Android adds it with all three.
                    var sm = menu.AddSubMenu(title);
                    item = sm.Item;
                    Fill(sub, sm, 0);
                }
                else
                {
                    item = menu.Add(groupId, id, order, title);
                }
                if ((string)e.Attribute(a + "visible") == "false") item.SetVisible(false);
                if ((string)e.Attribute(a + "enabled") == "false") item.SetEnabled(false);
                if ((string)e.Attribute(a + "checkable") == "true") item.SetCheckable(true);
                if ((string)e.Attribute(a + "checked") == "true") item.SetChecked(true);
                var icon = (string)e.Attribute(a + "icon");
                if (icon != null) item.SetIcon(ResourceTable.ResolveReference(icon));
                var show = (string)(e.Attribute(app + "showAsAction") ?? e.Attribute(a + "showAsAction"));
                if (show != null)
                {
                    var flags = ShowAsAction.Never;
                    foreach (var part in show.Split('|'))
                    {
                        switch (part.Trim())
                        {
                            case "ifRoom": flags |= ShowAsAction.IfRoom; break;
                            case "always": flags |= ShowAsAction.Always; break;
                            case "withText": flags |= ShowAsAction.WithText; break;
                            case "collapseActionView": flags |= ShowAsAction.CollapseActionView; break;
                        }
                    }
                    item.SetShowAsAction(flags);
                }
                var actionViewClass = (string)(e.Attribute(app + "actionViewClass") ?? e.Attribute(a + "actionViewClass"));
                if (actionViewClass != null && item is MenuItemImpl impl)
                {
                    impl.ActionViewClass = actionViewClass;
                    var t = LayoutInflater.FindViewType(actionViewClass);
                    if (t != null) item.SetActionView(LayoutInflater.CreateView(t, context));
                }
                var actionLayout = (string)(e.Attribute(app + "actionLayout") ?? e.Attribute(a + "actionLayout"));
                // An actionLayout here replaces a view made from actionViewClass. Android keeps
                // the class's view and ignores the layout with a warning.
                if (actionLayout != null) item.SetActionView(ResourceTable.ResolveReference(actionLayout));
            }
        }
    }
}
