// Stand-in for Android.Views.LayoutInflater of Mono.Android: builds the views named in the app's Resources/layout/NAME.xml.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly ConcurrentDictionary<string, Type> typeCache = new ConcurrentDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] shortNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        /// <summary>
        /// Host-facing hook for &lt;fragment android:name="…"&gt; elements: given the context, the class name, the id, the tag and the parent,
        /// returns the fragment's view (the support FragmentManager sets it). Without it the element becomes an empty FrameLayout with the id.
        /// </summary>
        public static Func<Context, string, int, string, ViewGroup, View> FragmentElementHandler;

        readonly Context context;

        protected LayoutInflater(Context context) { this.context = context; }

        /// <summary>
        /// Here a null context falls back to the application context, and each call makes a new
        /// inflater. Android's LayoutInflater.From asks the context for its inflater service, so a
        /// null context fails.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context ?? Android.App.Application.Context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public virtual Context Context => context;

        public virtual View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var path = ResourceTable.FindFile(resource, "layout")
                       ?? throw new Resources.NotFoundException("layout " + ResourceTable.EntryName(resource) + " is not in Resources/layout");
            var doc = XDocument.Load(path);
            return InflateElement(doc.Root, root, attachToRoot);
        }

        View InflateElement(XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(element, root);
                return root;
            }
            var view = CreateFromElement(element, root);
            var attrs = new XmlAttributeSet(element);
            var lp = root != null ? root.GenerateLayoutParams(attrs) : null;
            if (view is ViewGroup vg) AddChildren(element, vg);
            view.PerformFinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view, lp);
                return root;
            }
            if (lp != null) view.LayoutParameters = lp;
            else view.LayoutParameters = new ViewGroup.LayoutParams(attrs.LayoutWidth, attrs.LayoutHeight);
            return view;
        }

        void AddChildren(XElement parentElement, ViewGroup parent)
        {
            foreach (var child in parentElement.Elements())
            {
                var name = child.Name.LocalName;
                // These elements are skipped here. Android makes the parent request focus for
                // <requestFocus> and sets a keyed tag on the parent for <tag>.
                if (name == "requestFocus" || name == "tag") continue;
                if (name == "include")
                {
                    var layout = (string)child.Attribute("layout");
                    var id = ResourceTable.ResolveReference(layout);
                    var path = ResourceTable.FindFile(id, "layout") ?? throw new Resources.NotFoundException("layout " + layout + " is not in Resources/layout");
                    var included = XDocument.Load(path).Root;
                    if (included.Name.LocalName == "merge") { AddChildren(included, parent); continue; }
                    var v = InflateElement(included, parent, false);
                    var overrideId = (string)child.Attribute(ResourceTable.AndroidNs + "id");
                    if (overrideId != null) v.Id = ResourceTable.ResolveReference(overrideId);
                    var vis = (string)child.Attribute(ResourceTable.AndroidNs + "visibility");
                    if (vis != null) v.Visibility = XmlAttributeSet.ParseVisibility(vis);
                    var attrs = new XmlAttributeSet(child);
                    if (child.Attribute(ResourceTable.AndroidNs + "layout_width") != null)
                        v.LayoutParameters = parent.GenerateLayoutParams(attrs);
                    parent.AddView(v, v.LayoutParameters);
                    continue;
                }
                if (name == "fragment")
                {
                    var a = ResourceTable.AndroidNs;
                    var cls = (string)(child.Attribute(a + "name") ?? child.Attribute("class"));
                    var id = ResourceTable.ResolveReference((string)child.Attribute(a + "id"));
                    var tag = (string)child.Attribute(a + "tag");
                    var attrs = new XmlAttributeSet(child);
                    // The id goes to a FrameLayout that wraps the fragment's view. On Android, the
                    // fragment's own view takes the element's place and id.
                    var container = new Android.Widget.FrameLayout(context) { Id = id == 0 ? -1 : id };
                    parent.AddView(container, parent.GenerateLayoutParams(attrs));
                    var handler = FragmentElementHandler;
                    if (handler != null)
                    {
                        var fv = handler(context, cls, id, tag, container);
                        if (fv != null && fv.Parent == null) container.AddView(fv);
                    }
                    continue;
                }
                InflateElement(child, parent, true);
            }
        }

        View CreateFromElement(XElement element, ViewGroup parent)
        {
            var name = element.Name.LocalName;
            if (name == "view") name = (string)element.Attribute("class");
            var type = FindViewType(name) ?? throw new InflateException("Binary XML: Error inflating class " + name + " (no such view type is loaded)");
            var attrs = new XmlAttributeSet(element);
            var view = CreateView(type, context, attrs);
            view.ApplyAttributes(attrs);
            return view;
        }

        /// <summary>Host-facing: the view type for an element name (short names in Android.Widget/Views/Webkit; dotted names matched case-insensitively).</summary>
        public static Type FindViewType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return typeCache.GetOrAdd(name, n =>
            {
                var candidates = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes).Where(t => typeof(View).IsAssignableFrom(t)).ToList();
                if (!n.Contains('.'))
                {
                    foreach (var ns in shortNamespaces)
                    {
                        var t = candidates.FirstOrDefault(x => x.FullName == ns + n);
                        if (t != null) return t;
                    }
                    // A short name outside the three namespaces still matches any view type with
                    // that simple name, and dotted names fall back to their last part. Android's
                    // inflater tries only fixed package prefixes or the exact class name.
                    return candidates.FirstOrDefault(x => x.Name == n);
                }
                var flat = n.Replace('$', '.');
                var found = candidates.FirstOrDefault(x => string.Equals(x.FullName?.Replace('+', '.'), flat, StringComparison.OrdinalIgnoreCase));
                if (found != null) return found;
                // androidx.* and com.google.android.material.* names map to the support namespaces by their last part.
                var last = flat.Substring(flat.LastIndexOf('.') + 1);
                return candidates.FirstOrDefault(x => x.Name.Equals(last, StringComparison.OrdinalIgnoreCase) && x.Namespace != null && x.Namespace.StartsWith("Android"));
            });
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
            catch { return Enumerable.Empty<Type>(); }
        }

        /// <summary>Host-facing: creates a view by its (Context), (Context, IAttributeSet) or (Context, IAttributeSet, int) constructor.</summary>
        public static View CreateView(Type type, Context context, IAttributeSet attrs = null)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            try
            {
                // As on a device, a view from XML gets its attributes (custom views read theirs with ObtainStyledAttributes).
                var c1 = type.GetConstructor(flags, null, new[] { typeof(Context) }, null);
                var c2 = type.GetConstructor(flags, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                var c3 = type.GetConstructor(flags, null, new[] { typeof(Context), typeof(IAttributeSet), typeof(int) }, null);
                // This stub falls back to the three-argument and one-argument constructors.
                // Android's inflater uses only the (Context, IAttributeSet) constructor and fails
                // without it.
                if (attrs != null && c2 != null) return (View)c2.Invoke(new object[] { context, attrs });
                if (attrs != null && c3 != null) return (View)c3.Invoke(new object[] { context, attrs, 0 });
                if (c1 != null) return (View)c1.Invoke(new object[] { context });
                if (c2 != null) return (View)c2.Invoke(new object[] { context, null });
                if (c3 != null) return (View)c3.Invoke(new object[] { context, null, 0 });
            }
            catch (TargetInvocationException e)
            {
                // The constructor's own exception is rethrown unchanged. Android wraps such
                // failures in an InflateException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            throw new InflateException("Binary XML: Error inflating class " + type.FullName + " (no (Context) constructor)");
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
    }

    /// <summary>Host-facing: the attributes of one layout XML element.</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> attributes;

        public XmlAttributeSet(XElement element)
        {
            Element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
        }

        public XElement Element { get; }
        public int AttributeCount => attributes.Count;
        public string GetAttributeName(int index) => attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => attributes[index].Value;
        public string NamespaceOf(int index) => attributes[index].Name.NamespaceName;
        public string GetAttributeValue(string namespaceUri, string name) => (string)Element.Attribute(XName.Get(name, namespaceUri ?? ""));

        /// <summary>android:NAME</summary>
        public string Android(string name) => (string)Element.Attribute(ResourceTable.AndroidNs + name);

        /// <summary>app:NAME (res-auto), falling back to android:NAME.</summary>
        public string App(string name) => (string)Element.Attribute(ResourceTable.AppNs + name) ?? Android(name);

        public int LayoutWidth => ParseSize(Android("layout_width"));
        public int LayoutHeight => ParseSize(Android("layout_height"));

        public static int ParseSize(string value)
        {
            // A missing or unparseable size reads as wrap_content here. Android throws when
            // layout_width or layout_height is absent.
            if (value == null || value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            if (value.StartsWith("@")) { try { return global::Android.Content.Res.Resources.Instance.GetDimensionPixelSize(ResourceTable.ResolveReference(value)); } catch { return ViewGroup.LayoutParams.WrapContent; } }
            try { return (int)Math.Round(ResourceTable.ParseDimension(value, global::Android.App.AndroidHost.Device.DisplayMetrics.Density)); }
            catch { return ViewGroup.LayoutParams.WrapContent; }
        }

        public static ViewStates ParseVisibility(string value) => value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        public bool? Bool(string name)
        {
            var v = Android(name);
            if (v == null) return null;
            if (v.StartsWith("@")) return global::Android.Content.Res.Resources.Instance.GetBoolean(ResourceTable.ResolveReference(v));
            return v == "true";
        }

        public string Text(string name) => ResourceTable.ResolveText(Android(name));
    }
}
