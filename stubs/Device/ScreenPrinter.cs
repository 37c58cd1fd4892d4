// The stand-in device's screen, as text: the current activity and its fragments, the views the user sees (id name,
// type, text, state, list rows with their bound texts), the dialogs, popup menus and pickers over them. It runs on
// the UI thread; list and spinner texts come from the views the app's adapters built.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content.Res;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Device
{
    static class ScreenPrinter
    {
        const int MaxText = 160;
        const int MaxOptions = 30;

        public static string Describe()
        {
            var sb = new StringBuilder();
            var activity = AndroidHost.CurrentActivity;
            if (activity == null)
            {
                sb.Append("(no activity: the app shows nothing)\n");
                return sb.ToString();
            }
            var stack = AndroidHost.Stack;
            sb.Append("activity: ").Append(activity.GetType().Name);
            if (stack.Count > 1) sb.Append("  (below: ").Append(string.Join(" < ", stack.Take(stack.Count - 1).Reverse().Select(a => a.GetType().Name))).Append(')');
            sb.Append('\n');
            if (!string.IsNullOrEmpty(activity.Title)) sb.Append("title: ").Append(Quote(activity.Title)).Append('\n');
            if (activity is FragmentActivity fa)
            {
                var fragments = fa.SupportFragmentManager.Fragments.Where(f => !(f is DialogFragment)).ToList();
                if (fragments.Count > 0)
                    sb.Append("fragments: ").Append(string.Join(", ", fragments.Select(FragmentName))).Append('\n');
            }
            var menu = OptionsMenuLine(activity);
            if (menu != null) sb.Append("menu: ").Append(menu).Append('\n');
            DescribeView(activity.ContentView, 1, sb);

            foreach (var dialog in CurrentDialogs(activity))
            {
                sb.Append("dialog: ").Append(DialogName(activity, dialog)).Append('\n');
                var lines = dialog.DescribeLines().ToList();
                if (dialog.Title != null && !lines.Any(l => l.StartsWith("title:"))) lines.Insert(0, "title: " + dialog.Title);
                foreach (var l in lines) sb.Append("  ").Append(Clip(l)).Append('\n');
                DescribeView(dialog.ContentView, 1, sb);
            }
            foreach (var popup in AndroidHost.ShowingPopups)
            {
                sb.Append("popup menu:");
                foreach (var item in Items(popup.Menu)) sb.Append(' ').Append(item);
                sb.Append('\n');
            }
            foreach (var request in AndroidHost.Device.PendingRequests)
                sb.Append("waiting: ").Append(request).Append(" (pick PATH answers, back cancels)\n");
            return sb.ToString();
        }

        static IEnumerable<Dialog> CurrentDialogs(Activity top) =>
            AndroidHost.ShowingDialogs.Where(d => d.OwnerActivity == null || d.OwnerActivity == top || d.OwnerActivity.IsDestroyed);

        static string FragmentName(Fragment f)
        {
            var s = f.GetType().Name;
            if (f.Id != 0 && f.Id != -1) s += " in " + (ResourceTable.NameOf(f.Id) ?? f.Id.ToString());
            if (f.IsHidden) s += " (hidden)";
            return s;
        }

        static string DialogName(Activity activity, Dialog dialog)
        {
            if (activity is FragmentActivity fa)
            {
                var owner = fa.SupportFragmentManager.Fragments.OfType<DialogFragment>().FirstOrDefault(f => f.Dialog == dialog);
                if (owner != null) return owner.GetType().Name + " (" + dialog.GetType().Name + ")";
            }
            return dialog.GetType().Name;
        }

        static string OptionsMenuLine(Activity activity)
        {
            var items = Items(activity.OptionsMenu).ToList();
            return items.Count == 0 ? null : string.Join(" ", items);
        }

        static IEnumerable<string> Items(IMenu menu)
        {
            if (!(menu is MenuImpl m)) yield break;
            foreach (var item in m.Items)
            {
                if (!item.IsVisible) continue;
                var name = ResourceTable.NameOf(item.ItemId) ?? item.ItemId.ToString();
                var title = (item as MenuItemImpl)?.TitleText;
                yield return name + (title != null ? "=" + Quote(title) : "") + (item.IsEnabled ? "" : "[disabled]") + (item.IsChecked ? "[x]" : "");
            }
        }

        // ---------------------------------------------------------------- views

        static void DescribeView(View view, int depth, StringBuilder sb)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return;
            var line = ViewLine(view);
            var inner = depth;
            if (line != null)
            {
                sb.Append(' ', depth * 2).Append(line).Append('\n');
                inner = depth + 1;
            }
            switch (view)
            {
                case ExpandableListView e:
                    DescribeExpandable(e, inner, sb);
                    return;
                case AbsSpinner s:
                    DescribeOptions(s, inner, sb);
                    return;
                case AutoCompleteTextView a when a.HasFocus && a.Length() >= a.Threshold:
                    // The drop-down under a focused auto-complete field: its adapter's suggestions.
                    for (int i = 0; i < a.SuggestionCount; i++)
                        Row(sb, inner, "#" + i, a.Adapter.GetView(i, null, a.Parent as ViewGroup));
                    return;
                case AdapterView list:
                    for (int i = 0; i < list.Count; i++)
                        Row(sb, inner, "#" + i, list.GetRowView(i));
                    return;
                case RecyclerView r:
                    foreach (var child in r.Children)
                    {
                        var pos = r.GetChildAdapterPosition(child);
                        Row(sb, inner, "#" + (pos >= 0 ? pos.ToString() : "?"), child);
                    }
                    return;
                case DrawerLayout d:
                    var children = d.Children;
                    if (children.Count > 0) DescribeView(children[0], inner, sb);
                    if (DeviceSession.OpenDrawerGravity(d) != 0)
                    {
                        sb.Append(' ', inner * 2).Append("drawer (open):\n");
                        foreach (var c in children.Skip(1)) DescribeView(c, inner + 1, sb);
                    }
                    return;
                case ViewGroup g:
                    foreach (var c in DeviceSession.VisibleChildren(g)) DescribeView(c, inner, sb);
                    return;
            }
        }

        static void DescribeExpandable(ExpandableListView e, int depth, StringBuilder sb)
        {
            var adapter = e.ExpandableListAdapter;
            if (adapter == null) return;
            for (int g = 0; g < adapter.GroupCount; g++)
            {
                var open = e.IsGroupExpanded(g);
                Row(sb, depth, "#" + g + (open ? " (open)" : ""), e.GetGroupRowView(g));
                if (!open) continue;
                for (int c = 0; c < adapter.GetChildrenCount(g); c++)
                    Row(sb, depth + 1, "#" + g + "." + c, e.GetChildRowView(g, c));
            }
        }

        static void DescribeOptions(AbsSpinner s, int depth, StringBuilder sb)
        {
            var count = s.Count;
            if (count == 0) return;
            var options = new List<string>();
            for (int i = 0; i < Math.Min(count, MaxOptions); i++) options.Add(i + " " + Quote(RowText(s.GetRowView(i))));
            sb.Append(' ', depth * 2).Append("options: ").Append(string.Join(" | ", options));
            if (count > MaxOptions) sb.Append(" | … (" + (count - MaxOptions) + " more)");
            sb.Append('\n');
        }

        static void Row(StringBuilder sb, int depth, string label, View row)
        {
            sb.Append(' ', depth * 2).Append(label);
            if (row == null) { sb.Append(" (no view)\n"); return; }
            var text = RowParts(row);
            if (text.Count > 0) sb.Append(' ').Append(string.Join(" ", text));
            if (!row.Enabled) sb.Append(" [disabled]");
            sb.Append('\n');
        }

        /// <summary>The texts and states a row shows, as name="text" (or "text" when the view has no id).</summary>
        static List<string> RowParts(View row)
        {
            var parts = new List<string>();
            foreach (var v in DeviceSession.Visible(row, true))
            {
                if (v == row && v is ViewGroup) continue;
                var name = IdName(v);
                string value = null;
                switch (v)
                {
                    case CompoundButton b:
                        value = (string.IsNullOrEmpty(b.Text) ? "" : Quote(b.Text)) + (b.Checked ? "[x]" : "[ ]");
                        break;
                    case TextView t:
                        if (!string.IsNullOrEmpty(t.Text)) value = Quote(ShownText(t));
                        else if (name != null && (t.HasClickHandler || t is EditText)) value = "\"\"";
                        if (value != null && v is ICheckable c) value += c.Checked ? "[x]" : "[ ]";
                        break;
                    case AbsSpinner s:
                        value = Quote(RowText(s.SelectedView));
                        break;
                    case TextInputLayout til when !string.IsNullOrEmpty(til.Hint) || !string.IsNullOrEmpty(til.Error):
                        // A field's label in a row, and its error when one shows.
                        value = Quote(til.Hint ?? "") + (string.IsNullOrEmpty(til.Error) ? "" : " error=" + Quote(til.Error));
                        break;
                    default:
                        if (name != null && v.HasClickHandler && v.Clickable) value = "[tap]";
                        break;
                }
                if (value == null) continue;
                parts.Add(name != null ? name + "=" + value : value);
            }
            return parts;
        }

        static string RowText(View row)
        {
            if (row == null) return string.Empty;
            if (row is TextView t) return ShownText(t);
            return string.Join(" ", DeviceSession.Visible(row, true).OfType<TextView>().Where(x => !string.IsNullOrEmpty(x.Text)).Select(ShownText));
        }

        static string ViewLine(View v)
        {
            var name = IdName(v);
            var parts = new List<string>();
            switch (v)
            {
                case EditText e:
                    parts.Add(Quote(ShownText(e)));
                    if (string.IsNullOrEmpty(e.Text) && !string.IsNullOrEmpty(e.Hint)) parts.Add("hint=" + Quote(e.Hint));
                    break;
                case CompoundButton b:
                    if (!string.IsNullOrEmpty(b.Text)) parts.Add(Quote(b.Text));
                    parts.Add(b.Checked ? "[x]" : "[ ]");
                    break;
                case TextView t:
                    if (!string.IsNullOrEmpty(t.Text)) parts.Add(Quote(ShownText(t)));
                    if (t is ICheckable c) parts.Add(c.Checked ? "[x]" : "[ ]");
                    break;
                case Toolbar tb:
                    if (!string.IsNullOrEmpty(tb.Title)) parts.Add(Quote(tb.Title));
                    if (!string.IsNullOrEmpty(tb.Subtitle)) parts.Add(Quote(tb.Subtitle));
                    if (tb.ShowsNavigationButton) parts.Add("[home]");
                    break;
                case TextInputLayout til:
                    if (!string.IsNullOrEmpty(til.Hint)) parts.Add("hint=" + Quote(til.Hint));
                    if (!string.IsNullOrEmpty(til.Error)) parts.Add("error=" + Quote(til.Error));
                    break;
                case AbsSpinner s:
                    parts.Add(s.SelectedItemPosition < 0 ? "(nothing selected)" : "[" + s.SelectedItemPosition + "] " + Quote(RowText(s.SelectedView)));
                    parts.Add("(" + s.Count + " options)");
                    break;
                case ExpandableListView e:
                    parts.Add("(" + (e.ExpandableListAdapter?.GroupCount ?? 0) + " groups)");
                    break;
                case AdapterView list:
                    parts.Add("(" + list.Count + " items)");
                    break;
                case RecyclerView r:
                    parts.Add("(" + (r.GetAdapter()?.ItemCount ?? 0) + " items)");
                    break;
                case TabLayout tabs:
                    for (int i = 0; i < tabs.TabCount; i++)
                    {
                        var tab = tabs.GetTabAt(i);
                        parts.Add(tab.IsSelected ? "[" + i + " " + Quote(tab.Text) + "]" : i + " " + Quote(tab.Text));
                    }
                    break;
                case ViewPager pager:
                    parts.Add("page " + pager.CurrentItem + " of " + (pager.Adapter?.Count ?? 0));
                    break;
                case ImageView img:
                    if (img.ImageBitmap != null) parts.Add("(bitmap)");
                    else if (img.ImageUri != null) parts.Add("(" + img.ImageUri + ")");
                    else if (img.ImageResource != 0) parts.Add("(" + (ResourceTable.NameOf(img.ImageResource) ?? "image") + ")");
                    break;
                case ProgressBar p:
                    parts.Add(p.Indeterminate ? "(busy)" : "(" + p.Progress + "/" + p.Max + ")");
                    break;
                case Android.Webkit.WebView w:
                    if (w.Url != null) parts.Add("(" + w.Url + ")");
                    break;
            }
            if (v is TextView tv && !string.IsNullOrEmpty(tv.Error)) parts.Add("error=" + Quote(tv.Error));
            if (!v.Enabled) parts.Add("[disabled]");
            if (name == null && parts.Count == 0 && !(v is AdapterView) && !(v is RecyclerView)) return null;
            if (name == null && v is ViewGroup && !(v is AdapterView) && !(v is RecyclerView) && !(v is Toolbar) && !(v is TabLayout) && !(v is ViewPager) && !(v is Android.Webkit.WebView)) return null;
            return (name != null ? name + " " : "") + v.GetType().Name + (parts.Count > 0 ? " " + string.Join(" ", parts) : "");
        }

        static string IdName(View v)
        {
            if (v.Id == -1 || v.Id == 0) return null;
            return ResourceTable.NameOf(v.Id) ?? v.Id.ToString();
        }

        /// <summary>What a text field shows: a password field shows dots.</summary>
        static string ShownText(TextView t)
        {
            var text = t.Text ?? string.Empty;
            // Android also masks a password field's text, but it may show each newly typed
            // character for a moment first; here every character always prints as a dot.
            if (text.Length > 0 && IsPassword(t)) return new string('•', text.Length);
            return text;
        }

        static bool IsPassword(TextView t)
        {
            if (t.TransformationMethod is Android.Text.Method.PasswordTransformationMethod) return true;
            var type = (int)t.InputType;
            var cls = type & 0xf;
            var variation = type & 0xff0;
            return cls == 1 && (variation == 0x80 || variation == 0xe0) || cls == 2 && variation == 0x10;
        }

        static string Quote(string s) => "\"" + Clip(s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";

        static string Clip(string s) => s.Length > MaxText ? s.Substring(0, MaxText) + "…" : s;
    }
}
