// The stand-in device: the host's part and no more. A session loads the app assembly, starts it on the Android
// stand-in (AndroidHost) as a device does (the [Application] class and its OnCreate, then the activity marked
// MainLauncher = true) and turns typed commands into a user's taps and keys. Each command runs on the UI thread;
// then the session waits until the UI thread and the app's pending work are idle and prints the screen.
// Only one session runs in a process (the host is one device).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Threading;
using Android.App;
using Android.Content.Res;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Plugin.Connectivity;

namespace Device
{
    public sealed class DeviceSession
    {
        static readonly object startGate = new object();
        static DeviceSession current;
        static AppDependencies dependencies;

        readonly object gate = new object();
        readonly List<string> crashes = new List<string>();
        readonly Dictionary<string, string> savedEnvironment = new Dictionary<string, string>();

        DeviceSession(Assembly appAssembly, string dataDir)
        {
            AppAssembly = appAssembly;
            DataDir = Path.GetFullPath(dataDir ?? "device-data");
        }

        /// <summary>The session now running in this process, if any.</summary>
        public static DeviceSession Current { get { lock (startGate) return current; } }

        public Assembly AppAssembly { get; }

        /// <summary>The device's data folder: shared preferences, files (HOME, so SpecialFolder.Personal), databases, log.</summary>
        public string DataDir { get; }

        /// <summary>The app's files folder (Context.FilesDir and SpecialFolder.Personal).</summary>
        public string FilesDir => Path.Combine(DataDir, "files");

        /// <summary>How long a command may keep the UI thread and the app's work busy before the print says so.</summary>
        public int IdleTimeoutMillis { get; set; } = 120000;

        /// <summary>True after quit, or after the app asked to end its process.</summary>
        public bool Exited { get; private set; }

        /// <summary>Loads the app assembly from its build folder and starts it.</summary>
        public static DeviceSession Start(string appAssemblyPath, string dataDir) => Start(LoadApp(appAssemblyPath), dataDir);

        /// <summary>Starts an app assembly that is already loaded (a test that references the app).</summary>
        public static DeviceSession Start(Assembly appAssembly, string dataDir)
        {
            lock (startGate)
            {
                current?.Stop();
                var session = new DeviceSession(appAssembly, dataDir);
                current = session;
                session.Boot();
                return session;
            }
        }

        static Assembly LoadApp(string path)
        {
            var full = Path.GetFullPath(path);
            if (!File.Exists(full)) throw new FileNotFoundException("No app assembly at " + full + " (build the app first)", full);
            var first = dependencies == null;
            dependencies = new AppDependencies(full);
            if (first)
            {
                AssemblyLoadContext.Default.Resolving += (context, name) =>
                {
                    var p = dependencies.ResolveAssembly(name);
                    return p == null ? null : context.LoadFromAssemblyPath(p);
                };
                AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
                {
                    var p = dependencies.ResolveNative(name);
                    return p == null ? IntPtr.Zero : NativeLibrary.Load(p);
                };
            }
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && string.Equals(a.Location, full, StringComparison.Ordinal));
            return loaded ?? AssemblyLoadContext.Default.LoadFromAssemblyPath(full);
        }

        void Boot()
        {
            Directory.CreateDirectory(DataDir);
            Directory.CreateDirectory(FilesDir);
            // On Android SpecialFolder.Personal is the app's files folder, ApplicationData its .config and
            // LocalApplicationData its .local/share. .NET on Linux takes them from HOME and the XDG folders; Personal
            // (the documents folder) from XDG_DOCUMENTS_DIR, named in the environment rather than in a user-dirs.dirs
            // file, since the app empties its .config folder of files (temp images).
            var config = Path.Combine(FilesDir, ".config");
            var share = Path.Combine(FilesDir, ".local", "share");
            Directory.CreateDirectory(config);
            Directory.CreateDirectory(share);
            SetEnvironment("HOME", FilesDir);
            SetEnvironment("XDG_CONFIG_HOME", config);
            SetEnvironment("XDG_DATA_HOME", share);
            SetEnvironment("XDG_DOCUMENTS_DIR", FilesDir);

            AndroidHost.Initialize(AppAssembly, DataDir);
            AndroidHost.UnhandledException += OnCrash;
            AndroidHost.ExitRequested += OnExitRequested;
            AndroidHost.Device.NetworkChanged += CrossConnectivity.SetConnected;
            CrossConnectivity.SetConnected(AndroidHost.Device.NetworkOn);

            UserAction(() => AndroidHost.CreateApplication());
            WaitIdle();
            if (!Exited && AndroidHost.ApplicationInstance != null)
            {
                UserAction(() => AndroidHost.StartMainActivity());
                WaitIdle();
            }
        }

        void SetEnvironment(string name, string value)
        {
            savedEnvironment[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        /// <summary>Ends the session: the activities finish and the host no longer reports to it.</summary>
        public void Stop()
        {
            lock (startGate)
            {
                if (current != this) return;
                current = null;
            }
            try
            {
                UserAction(() =>
                {
                    foreach (var d in AndroidHost.ShowingDialogs.Reverse()) d.Dismiss();
                    foreach (var a in AndroidHost.Stack.Reverse()) a.Finish();
                });
                WaitIdle();
            }
            catch (DeviceError) { }
            AndroidHost.UnhandledException -= OnCrash;
            AndroidHost.ExitRequested -= OnExitRequested;
            AndroidHost.Device.NetworkChanged -= CrossConnectivity.SetConnected;
            foreach (var kv in savedEnvironment) Environment.SetEnvironmentVariable(kv.Key, kv.Value);
            Exited = true;
        }

        void OnCrash(Exception e)
        {
            var first = e.GetType().FullName + ": " + e.Message;
            lock (gate) crashes.Add(first.Split('\n')[0]);
        }

        void OnExitRequested(int status)
        {
            // Only the flag changes, and the process goes on running. On Android, the app's
            // process ends.
            Exited = true;
        }

        /// <summary>What the screen shows now (and the toasts and crashes since the last print).</summary>
        public string Screen() => Execute("screen");

        /// <summary>Runs one typed command and returns the screen print that follows it.</summary>
        public string Execute(string command)
        {
            var notes = new List<string>();
            var line = (command ?? string.Empty).Trim();
            if (line.Length == 0 || line.StartsWith("#")) return string.Empty;
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            var args = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (Exited && verb != "screen") return "the app is not running\n";
            try
            {
                switch (verb)
                {
                    case "screen":
                    case "wait":
                        break;
                    case "quit":
                        Stop();
                        return "bye\n";
                    default:
                        var handler = Command(verb, args, rest, notes);
                        UserAction(handler);
                        break;
                }
            }
            catch (DeviceError e)
            {
                notes.Add("error: " + e.Message);
            }
            if (!WaitIdle()) notes.Add("(still busy after " + IdleTimeoutMillis / 1000 + " s)");
            return Print(notes);
        }

        bool WaitIdle() => AndroidHost.WaitIdle(IdleTimeoutMillis);

        /// <summary>
        /// Runs an action on the UI thread as input from the user: an exception from the app goes to the app's
        /// uncaught-exception handler as on a device; a DeviceError (the command did not fit the screen) comes back here.
        /// </summary>
        void UserAction(Action action)
        {
            Exception mine = null;
            var done = new ManualResetEventSlim();
            AndroidHost.Post(() =>
            {
                try { action(); }
                catch (DeviceError e) { mine = e; }
                finally { done.Set(); }
            });
            // A hung UI thread gives a DeviceError after IdleTimeoutMillis (120 s unless set).
            // Android instead reports the app as not responding once input goes unanswered for a
            // few seconds.
            if (!done.Wait(IdleTimeoutMillis)) throw new DeviceError("the UI thread did not answer within " + IdleTimeoutMillis / 1000 + " s (the app hangs)");
            if (mine != null) throw mine;
        }

        T OnUi<T>(Func<T> func)
        {
            var result = default(T);
            UserAction(() => result = func());
            return result;
        }

        // ---------------------------------------------------------------- commands

        Action Command(string verb, string[] a, string rest, List<string> notes)
        {
            switch (verb)
            {
                case "tap":
                    Need(a, 1, "tap ID");
                    return () => Tap(FindView(a[0]), a[0], notes);
                case "type":
                    Need(a, 1, "type ID TEXT");
                    var text = rest.Length > a[0].Length ? rest.Substring(a[0].Length + 1) : string.Empty;
                    return () => TypeText(a[0], text);
                case "check":
                    Need(a, 1, "check ID");
                    return () => Check(a[0]);
                case "select":
                    Need(a, 2, "select ID N");
                    return () => Select(a[0], Int(a[1]));
                case "item":
                    Need(a, 2, "item ID N [CHILD [VIEWID]]");
                    return () => Item(a[0], Int(a[1]), a.Length > 2 ? a[2] : null, a.Length > 3 ? a[3] : null, notes);
                case "drag":
                    Need(a, 3, "drag LIST FROM TO");
                    return () => Drag(a[0], Int(a[1]), Int(a[2]));
                case "swipe":
                    Need(a, 2, "swipe LIST N [left|right]");
                    var direction = a.Length > 2 && a[2] == "right" ? Android.Support.V7.Widget.Helper.ItemTouchHelper.Right : Android.Support.V7.Widget.Helper.ItemTouchHelper.Left;
                    return () => Swipe(a[0], Int(a[1]), direction);
                case "longtap":
                    Need(a, 1, "longtap ID [N]");
                    return () => LongTap(a[0], a.Length > 1 ? Int(a[1]) : (int?)null, notes);
                case "menu":
                    Need(a, 1, "menu ID");
                    return () => Menu(a[0]);
                case "back":
                    return Back;
                case "dialog":
                    Need(a, 1, "dialog positive|negative|neutral|N");
                    return () => DialogAnswer(a[0]);
                case "date":
                    Need(a, 1, "date YYYY-MM-DD");
                    if (!DateTime.TryParseExact(a[0], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        throw new DeviceError("date wants YYYY-MM-DD");
                    return () => TopDialog<DatePickerDialog>("date picker").AnswerDate(date);
                case "time":
                    Need(a, 1, "time HH:MM");
                    if (!TimeSpan.TryParseExact(a[0], new[] { "h\\:mm", "hh\\:mm" }, CultureInfo.InvariantCulture, out var time) || time.Days > 0)
                        throw new DeviceError("time wants HH:MM");
                    return () => TopDialog<TimePickerDialog>("time picker").AnswerTime(time.Hours, time.Minutes);
                case "pick":
                    Need(a, 1, "pick PATH");
                    return () => Pick(rest);
                case "location":
                    Need(a, 1, "location LAT LON");
                    if (a[0] == "none" || a[0] == "off") return () => AndroidHost.Device.ClearLocation();
                    Need(a, 2, "location LAT LON");
                    var lat = Double(a[0]);
                    var lon = Double(a[1]);
                    return () => AndroidHost.Device.SetLocation(lat, lon);
                case "draw":
                    Need(a, 1, "draw ID");
                    return () => Draw(a[0]);
                case "network":
                    Need(a, 1, "network on|off");
                    if (a[0] != "on" && a[0] != "off") throw new DeviceError("network on|off");
                    var on = a[0] == "on";
                    return () => AndroidHost.Device.NetworkOn = on;
                default:
                    throw new DeviceError("unknown command '" + verb + "' (screen, tap, type, check, select, item, drag, swipe, longtap, menu, back, dialog, date, time, pick, location, draw, network, wait, quit)");
            }
        }

        static void Need(string[] a, int count, string usage)
        {
            if (a.Length < count) throw new DeviceError("usage: " + usage);
        }

        static int Int(string s)
        {
            if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n)) throw new DeviceError("'" + s + "' is not a number");
            return n;
        }

        static double Double(string s)
        {
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var n)) throw new DeviceError("'" + s + "' is not a number");
            return n;
        }

        /// <summary>A finger drawing one stroke across a signature pad.</summary>
        static void Draw(string name)
        {
            if (!(FindView(name) is Xamarin.Controls.SignaturePadView pad)) throw new DeviceError(name + " is not a signature pad");
            // Each draw adds the same four fixed points, whatever the pad's size, unlike a
            // finger's path, which varies.
            pad.AddStroke(new[] { new System.Drawing.PointF(10, 40), new System.Drawing.PointF(30, 10), new System.Drawing.PointF(50, 40), new System.Drawing.PointF(70, 10) });
        }

        void Tap(View view, string name, List<string> notes)
        {
            if (!view.Enabled) { notes.Add("(" + name + " is disabled)"); return; }
            // Focus goes to a view that is focusable even when it is not focusable in touch mode.
            // A touch on Android focuses only views that are focusable in touch mode.
            if (view.Focusable || view.FocusableInTouchMode) view.RequestFocus();
            // The touch goes to the view; one that does not take clicks passes it to its parent, as on a device.
            for (var t = view; t != null; t = t.Parent as View)
            {
                if (t.Clickable || t is CompoundButton)
                {
                    if (!t.PerformClick() && !(t is CompoundButton)) notes.Add("(nothing handles a tap on " + name + ")");
                    return;
                }
                if (t.Parent is ExpandableListView e)
                {
                    if (ExpandablePosition(e, t, out var g, out var c))
                    {
                        if (c < 0) e.PerformGroupClick(g); else e.PerformChildClick(g, c);
                        return;
                    }
                }
                else if (t.Parent is AbsListView list)
                {
                    var pos = RowPosition(list, t);
                    if (pos >= 0) { list.PerformItemClick(t, pos, list.GetItemIdAtPosition(pos)); return; }
                }
            }
            notes.Add("(nothing handles a tap on " + name + ")");
        }

        /// <summary>A tap on a row lands on the row, or on the view that takes clicks spread over it (a card's face).</summary>
        static View RowTarget(View row)
        {
            if (row.HasClickHandler || row.Clickable) return row;
            return Visible(row, true).FirstOrDefault(v => v.HasClickHandler) ?? row;
        }

        static int RowPosition(AdapterView list, View row)
        {
            for (int i = 0; i < list.Count; i++) if (list.GetRowView(i) == row) return i;
            return -1;
        }

        static bool ExpandablePosition(ExpandableListView e, View row, out int group, out int child)
        {
            group = child = -1;
            var adapter = e.ExpandableListAdapter;
            if (adapter == null) return false;
            for (int g = 0; g < adapter.GroupCount; g++)
            {
                if (e.GetGroupRowView(g) == row) { group = g; return true; }
                if (!e.IsGroupExpanded(g)) continue;
                for (int c = 0; c < adapter.GetChildrenCount(g); c++)
                    if (e.GetChildRowView(g, c) == row) { group = g; child = c; return true; }
            }
            return false;
        }

        void TypeText(string name, string text)
        {
            // A compound field takes the touch on its text box.
            var view = FindView(name);
            var edit = view as EditText ?? Visible(view, true).OfType<EditText>().FirstOrDefault() ?? throw new DeviceError(name + " is not a text field");
            if (!edit.Enabled) throw new DeviceError(name + " is disabled");
            // The user replaces what the field held: select all, delete, then type key by key.
            edit.ClearTyped();
            edit.Type(text);
        }

        void Check(string name)
        {
            var view = FindView(name);
            if (!view.Enabled) throw new DeviceError(name + " is disabled");
            switch (view)
            {
                case CompoundButton b: b.PerformClick(); break;
                case ICheckable c: c.Toggle(); view.PerformClick(); break;
                default: throw new DeviceError(name + " cannot be checked (" + view.GetType().Name + ")");
            }
        }

        void Select(string name, int n)
        {
            var view = FindView(name);
            if (!view.Enabled) throw new DeviceError(name + " is disabled");
            switch (view)
            {
                case AbsSpinner s:
                    if (n < 0 || n >= s.Count) throw new DeviceError(name + " has " + s.Count + " items");
                    s.SetSelection(n);
                    break;
                case TabLayout t:
                    var tab = t.GetTabAt(n) ?? throw new DeviceError(name + " has " + t.TabCount + " tabs");
                    tab.Select();
                    break;
                case ViewPager p:
                    var count = p.Adapter?.Count ?? 0;
                    if (n < 0 || n >= count) throw new DeviceError(name + " has " + count + " pages");
                    // The pager jumps to the page with no scroll animation, where a user's swipe
                    // scrolls the page in.
                    p.SetCurrentItem(n, false);
                    break;
                default:
                    throw new DeviceError(name + " is not a spinner, tab strip or pager (" + view.GetType().Name + ")");
            }
        }

        void Item(string name, int n, string child, string childView, List<string> notes)
        {
            var view = FindView(name);
            if (!view.Enabled) throw new DeviceError(name + " is disabled");
            switch (view)
            {
                case ExpandableListView e:
                    var groups = e.ExpandableListAdapter?.GroupCount ?? 0;
                    if (n < 0 || n >= groups) throw new DeviceError(name + " has " + groups + " groups");
                    if (child == null) { e.PerformGroupClick(n); return; }
                    if (int.TryParse(child, out var c))
                    {
                        if (!e.IsGroupExpanded(n)) throw new DeviceError("group " + n + " of " + name + " is not open");
                        var children = e.ExpandableListAdapter.GetChildrenCount(n);
                        if (c < 0 || c >= children) throw new DeviceError("group " + n + " of " + name + " has " + children + " children");
                        if (childView != null) { Tap(FindIn(e.GetChildRowView(n, c), childView, name + " #" + n + "/" + c), childView, notes); return; }
                        // The listener's answer (handled or not) is the app's business: the tap was made.
                        e.PerformChildClick(n, c);
                        return;
                    }
                    Tap(FindIn(e.GetGroupRowView(n), child, name + " #" + n), child, notes);
                    return;
                case AbsSpinner s:
                    Select(name, n);
                    return;
                case AbsListView list:
                    if (n < 0 || n >= list.Count) throw new DeviceError(name + " has " + list.Count + " items");
                    var row = list.GetRowView(n);
                    if (child != null) Tap(FindIn(row, child, name + " #" + n), child, notes);
                    else list.PerformItemClick(row, n, list.GetItemIdAtPosition(n));
                    return;
                case RecyclerView r:
                    var holder = r.FindViewHolderForAdapterPosition(n) ?? throw new DeviceError(name + " has " + (r.GetAdapter()?.ItemCount ?? 0) + " items");
                    Tap(child != null ? FindIn(holder.ItemView, child, name + " #" + n) : RowTarget(holder.ItemView), child ?? name + " #" + n, notes);
                    return;
                case TabLayout _:
                case ViewPager _:
                    Select(name, n);
                    return;
                case AutoCompleteTextView a:
                    if (!a.PickSuggestion(n)) throw new DeviceError(name + " offers " + a.SuggestionCount + " suggestions");
                    return;
                case ViewGroup g:
                    var shown = g.Children.Where(x => x.Visibility == ViewStates.Visible).ToList();
                    if (n < 0 || n >= shown.Count) throw new DeviceError(name + " shows " + shown.Count + " items");
                    Tap(child != null ? FindIn(shown[n], child, name + " #" + n) : RowTarget(shown[n]), child ?? name + " #" + n, notes);
                    return;
                default:
                    throw new DeviceError(name + " has no items (" + view.GetType().Name + ")");
            }
        }

        /// <summary>A finger holding an item of a list and moving it over the others to another place (ItemTouchHelper).</summary>
        static void Drag(string name, int from, int to)
        {
            if (!RecyclerItems(name, from, to).PerformDrag(from, to)) throw new DeviceError("the items of " + name + " cannot be dragged");
        }

        /// <summary>A finger swiping an item of a list sideways (ItemTouchHelper).</summary>
        static void Swipe(string name, int n, int direction)
        {
            if (!RecyclerItems(name, n).PerformSwipe(n, direction)) throw new DeviceError("item " + n + " of " + name + " cannot be swiped that way");
        }

        /// <summary>The recycler list a touch reaches, which must hold an item at each of these positions.</summary>
        static RecyclerView RecyclerItems(string name, params int[] positions)
        {
            if (!(FindView(name) is RecyclerView r)) throw new DeviceError(name + " is not a recycler list");
            var count = r.GetAdapter()?.ItemCount ?? 0;
            if (positions.Any(p => p < 0 || p >= count)) throw new DeviceError(name + " has " + count + " items");
            return r;
        }

        void LongTap(string name, int? n, List<string> notes)
        {
            var view = FindView(name);
            if (!view.Enabled) throw new DeviceError(name + " is disabled");
            bool handled;
            if (n == null) handled = view.PerformLongClick();
            else
            {
                var i = n.Value;
                switch (view)
                {
                    case ExpandableListView e:
                        var gv = e.GetGroupRowView(i) ?? throw new DeviceError(name + " has no group " + i);
                        handled = e.PerformItemLongClick(gv, i, e.ExpandableListAdapter.GetGroupId(i));
                        break;
                    case AbsListView list:
                        if (i < 0 || i >= list.Count) throw new DeviceError(name + " has " + list.Count + " items");
                        handled = list.PerformItemLongClick(list.GetRowView(i), i, list.GetItemIdAtPosition(i));
                        break;
                    case RecyclerView r:
                        var holder = r.FindViewHolderForAdapterPosition(i) ?? throw new DeviceError(name + " has " + (r.GetAdapter()?.ItemCount ?? 0) + " items");
                        handled = holder.ItemView.PerformLongClick();
                        break;
                    case ViewGroup g:
                        var shown = g.Children.Where(x => x.Visibility == ViewStates.Visible).ToList();
                        if (i < 0 || i >= shown.Count) throw new DeviceError(name + " shows " + shown.Count + " items");
                        handled = shown[i].PerformLongClick();
                        break;
                    default:
                        throw new DeviceError(name + " has no items (" + view.GetType().Name + ")");
                }
            }
            if (!handled) notes.Add("(nothing handles a long tap on " + name + (n != null ? " #" + n : "") + ")");
        }

        void Menu(string name)
        {
            var popup = AndroidHost.ShowingPopups.LastOrDefault();
            if (popup != null)
            {
                var item = popup.Menu.FindItem(ResolveId(name)) ?? throw new DeviceError("the popup menu has no item " + name);
                if (!popup.Select(item)) throw new DeviceError(name + " is hidden or disabled");
                return;
            }
            RequireNoOverlay();
            var activity = AndroidHost.CurrentActivity ?? throw new DeviceError("no activity is showing");
            if (name == "home" || name == "android:home")
            {
                // The action bar's home/up button.
                var toolbar = Visible(activity.ContentView, false).OfType<Toolbar>().FirstOrDefault(t => t.ShowsNavigationButton);
                if (toolbar != null) { toolbar.PerformNavigationClick(); return; }
                activity.SelectOptionsItem(new MenuImpl(activity).Add(0, global::Android.Resource.Id.Home, 0, (string)null));
                return;
            }
            var id = ResolveId(name);
            var menuItem = activity.OptionsMenu.FindItem(id) ?? throw new DeviceError("the options menu has no item " + name);
            if (!menuItem.IsVisible || !menuItem.IsEnabled) throw new DeviceError(name + " is hidden or disabled");
            activity.SelectOptionsItem(menuItem);
        }

        void Back()
        {
            if (AndroidHost.Device.PendingRequests.Count > 0)
            {
                // The user backs out of the camera, gallery or file picker.
                AndroidHost.Device.CancelPick();
                return;
            }
            if (!AndroidHost.ShowingPopups.Any() && !CurrentDialogs().Any() && AndroidHost.CurrentActivity?.ContentView != null)
            {
                // An open drawer takes the back key and closes.
                var drawer = Visible(AndroidHost.CurrentActivity.ContentView, false).OfType<DrawerLayout>().FirstOrDefault(d => OpenDrawerGravity(d) != 0);
                if (drawer != null) { drawer.CloseDrawer(OpenDrawerGravity(drawer)); return; }
            }
            AndroidHost.Back();
        }

        void DialogAnswer(string which)
        {
            var dialog = CurrentDialogs().LastOrDefault() ?? throw new DeviceError("no dialog is showing");
            switch (which)
            {
                case "positive":
                case "negative":
                case "neutral":
                    var button = which == "positive" ? Android.Content.DialogButtons.Positive : which == "negative" ? Android.Content.DialogButtons.Negative : Android.Content.DialogButtons.Neutral;
                    if (!dialog.PressButton(button)) throw new DeviceError("the dialog has no " + which + " button");
                    break;
                default:
                    if (!dialog.PickItem(Int(which))) throw new DeviceError("the dialog has no item " + which);
                    break;
            }
        }

        T TopDialog<T>(string what) where T : Dialog
        {
            return CurrentDialogs().OfType<T>().LastOrDefault() ?? throw new DeviceError("no " + what + " is showing");
        }

        void Pick(string path)
        {
            var full = Path.GetFullPath(path);
            if (!File.Exists(full)) throw new DeviceError("no file at " + full);
            if (!AndroidHost.Device.AnswerPick(full)) throw new DeviceError("nothing asks for a file");
        }

        // ---------------------------------------------------------------- finding views

        static int ResolveId(string name)
        {
            if (int.TryParse(name, out var number)) return number;
            var id = ResourceTable.FindId("id", name);
            if (id == 0 && name.StartsWith("android:")) id = ResourceTable.GetId("id", name);
            if (id == 0) throw new DeviceError("the app has no id named " + name);
            return id;
        }

        static void RequireNoOverlay()
        {
            var waiting = AndroidHost.Device.PendingRequests.FirstOrDefault();
            if (waiting != null) throw new DeviceError("a picker is on screen (" + waiting + "): pick PATH or back");
        }

        /// <summary>The dialogs showing over the current activity, the top one last.</summary>
        static List<Dialog> CurrentDialogs()
        {
            var top = AndroidHost.CurrentActivity;
            // A dialog whose owner activity is destroyed still counts as showing over the current
            // activity here. Android removes such a dialog's window when its activity is
            // destroyed.
            return AndroidHost.ShowingDialogs.Where(d => d.OwnerActivity == null || d.OwnerActivity == top || d.OwnerActivity.IsDestroyed).ToList();
        }

        /// <summary>
        /// The view a touch can reach: on the top dialog when one shows, else on the current activity. ID#N names the
        /// N-th (from 0) view of that id on screen, top to bottom, rows of lists included (in a list, row N's).
        /// </summary>
        static View FindView(string name)
        {
            RequireNoOverlay();
            var hash = name.LastIndexOf('#');
            var index = hash > 0 ? Int(name.Substring(hash + 1)) : -1;
            var id = ResolveId(hash > 0 ? name.Substring(0, hash) : name);
            var dialog = CurrentDialogs().LastOrDefault();
            View root;
            string where;
            if (dialog != null)
            {
                root = dialog.ContentView;
                where = "the dialog";
            }
            else
            {
                var activity = AndroidHost.CurrentActivity ?? throw new DeviceError("no activity is showing");
                root = activity.ContentView ?? throw new DeviceError(activity.GetType().Name + " shows no content");
                where = AndroidHost.CurrentActivity.GetType().Name;
            }
            // An open drawer covers the content: touches reach the drawer only.
            var drawer = Visible(root, false).OfType<DrawerLayout>().FirstOrDefault(d => OpenDrawerGravity(d) != 0);
            var reachable = drawer == null ? new[] { root } : drawer.Children.Skip(1).ToArray();
            if (index >= 0)
            {
                var all = reachable.SelectMany(r => Visible(r, true)).Where(v => v.Id == id).ToList();
                if (index < all.Count) return all[index];
                throw new DeviceError(name + ": " + all.Count + " such views show on " + where);
            }
            var found = reachable.SelectMany(r => Visible(r, false)).FirstOrDefault(v => v.Id == id) ??
                        reachable.SelectMany(r => Visible(r, true)).FirstOrDefault(v => v.Id == id);
            if (found != null) return found;
            if (drawer != null && Visible(root, true).Any(v => v.Id == id)) throw new DeviceError(name + " is under the open drawer (back closes it)");
            if (root != null && root.FindViewById(id) != null) throw new DeviceError(name + " is not visible on " + where);
            throw new DeviceError(name + " is not on " + where);
        }

        static View FindIn(View row, string name, string where)
        {
            if (row == null) throw new DeviceError(where + " is not shown");
            var id = ResolveId(name);
            return Visible(row, true).FirstOrDefault(v => v.Id == id) ?? throw new DeviceError(name + " is not in " + where);
        }

        /// <summary>
        /// The views the user sees under root, depth first: hidden views and their children are left out, as are the
        /// closed drawers of a DrawerLayout and the pages of a ViewPager other than the current one. Rows of lists and
        /// recyclers are included when withRows is true.
        /// </summary>
        internal static IEnumerable<View> Visible(View root, bool withRows)
        {
            if (root == null || root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            if (!(root is ViewGroup group)) yield break;
            if (!withRows && (root is AdapterView || root is RecyclerView)) yield break;
            foreach (var child in VisibleChildren(group))
                foreach (var v in Visible(child, withRows))
                    yield return v;
        }

        internal static IEnumerable<View> VisibleChildren(ViewGroup group)
        {
            switch (group)
            {
                case AbsSpinner _:
                case TabLayout _:
                case Android.Webkit.WebView _:
                    return Enumerable.Empty<View>();
                case ViewPager pager:
                    var page = pager.CurrentPageView;
                    return page == null ? Enumerable.Empty<View>() : new[] { page };
                case DrawerLayout drawer:
                    var children = drawer.Children;
                    if (children.Count == 0) return children;
                    return OpenDrawerGravity(drawer) != 0 ? children : new[] { children[0] };
                default:
                    return group.Children;
            }
        }

        internal static int OpenDrawerGravity(DrawerLayout drawer)
        {
            if (drawer.IsDrawerOpen(GravityCompat.Start)) return GravityCompat.Start;
            if (drawer.IsDrawerOpen(GravityCompat.End)) return GravityCompat.End;
            return 0;
        }

        // ---------------------------------------------------------------- the print

        string Print(List<string> notes)
        {
            string screen;
            try { screen = OnUi(() => ScreenPrinter.Describe()); }
            catch (DeviceError e) { screen = "error: " + e.Message + "\n"; }
            var sb = new System.Text.StringBuilder();
            foreach (var n in notes) sb.Append(n).Append('\n');
            sb.Append(screen);
            foreach (var t in AndroidHost.Device.TakeToasts()) sb.Append("toast: ").Append(t).Append('\n');
            List<string> c;
            lock (gate) { c = crashes.ToList(); crashes.Clear(); }
            foreach (var e in c) sb.Append("crash: ").Append(e).Append('\n');
            if (Exited) sb.Append("(the app has ended)\n");
            return sb.ToString();
        }
    }

    /// <summary>A command that does not fit what the screen shows.</summary>
    public sealed class DeviceError : Exception
    {
        public DeviceError(string message) : base(message) { }
    }
}
