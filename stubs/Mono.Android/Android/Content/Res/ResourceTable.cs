// Stand-in for the Android resource system (aapt's table) of the host: maps the app's Resource ids to names by reflection,
// and reads values, layouts and menus from the app's Resources/ folder copied next to the app assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    /// <summary>Host-facing: the app's resources (ids ↔ names, values/*.xml).</summary>
    public static class ResourceTable
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        static readonly object gate = new object();
        static readonly Dictionary<int, (string Kind, string Name)> byId = new Dictionary<int, (string, string)>();
        static readonly Dictionary<string, int> byName = new Dictionary<string, int>(StringComparer.Ordinal);
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        static readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();
        static readonly Dictionary<string, string> colors = new Dictionary<string, string>();
        static readonly Dictionary<string, string> dimens = new Dictionary<string, string>();
        static readonly Dictionary<string, string> integers = new Dictionary<string, string>();
        static readonly Dictionary<string, string> bools = new Dictionary<string, string>();
        static int nextDynamic = 0x7e000000;

        public static string ResourcesDir { get; private set; }

        /// <summary>Maps the nested classes of the app's Resource class (and the framework's Android.Resource) and loads Resources/values.</summary>
        public static void Load(Type resourceClass, string resourcesDir)
        {
            lock (gate)
            {
                ResourcesDir = resourcesDir;
                MapClass(typeof(global::Android.Resource), "android:");
                if (resourceClass != null)
                {
                    RuntimeHelpersRun(resourceClass);
                    MapClass(resourceClass, "");
                }
                LoadValues();
            }
        }

        static void RuntimeHelpersRun(Type t)
        {
            try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch { }
        }

        static void MapClass(Type resourceClass, string prefix)
        {
            foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
            {
                var kind = KindOf(nested.Name);
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.FieldType != typeof(int)) continue;
                    var id = (int)f.GetValue(null);
                    var key = prefix + kind + "/" + f.Name;
                    if (!byName.ContainsKey(key)) byName[key] = id;
                    if (kind != "styleable" && !byId.ContainsKey(id)) byId[id] = (kind, prefix + f.Name);
                }
            }
        }

        /// <summary>Nested class name of a Resource class → resource type as it is written in XML (@string/…).</summary>
        public static string KindOf(string nestedClass)
        {
            switch (nestedClass)
            {
                case "Attribute": return "attr";
                case "Boolean": return "bool";
                case "Dimension": return "dimen";
                case "Styleable": return "styleable";
                default: return nestedClass.ToLowerInvariant();
            }
        }

        public static bool TryGetName(int id, out string kind, out string name)
        {
            lock (gate)
            {
                if (byId.TryGetValue(id, out var e)) { kind = e.Kind; name = e.Name; return true; }
                kind = name = null;
                return false;
            }
        }

        public static string NameOf(int id) => TryGetName(id, out _, out var name) ? name : null;

        public static string EntryName(int id) => TryGetName(id, out var kind, out var name) ? kind + "/" + name : "0x" + id.ToString("x");

        /// <summary>The id of KIND/NAME ("id", "login_button"); an id the app's Resource class lacks gets a fresh one.</summary>
        public static int GetId(string kind, string name)
        {
            lock (gate)
            {
                var key = kind + "/" + name;
                if (byName.TryGetValue(key, out var id)) return id;
                if (name.StartsWith("android:") && byName.TryGetValue("android:" + kind + "/" + name.Substring(8), out id)) return id;
                // Names that the Resource classes lack get ids counted up from 0x7e000000 at run
                // time, where Android fixes every id at build time and an unknown name looks up as
                // 0.
                id = nextDynamic++;
                byName[key] = id;
                byId[id] = (kind, name);
                return id;
            }
        }

        /// <summary>Looks up an existing id without creating one; 0 when unknown.</summary>
        public static int FindId(string kind, string name)
        {
            lock (gate) return byName.TryGetValue(kind + "/" + name, out var id) ? id : 0;
        }

        /// <summary>Parses "@+id/x", "@id/x", "@android:id/x", "@string/x" into (kind, name).</summary>
        public static bool TryParseReference(string value, out string kind, out string name)
        {
            kind = name = null;
            if (string.IsNullOrEmpty(value) || value[0] != '@' && value[0] != '?') return false;
            var s = value.Substring(1).TrimStart('+');
            var android = false;
            if (s.StartsWith("android:")) { android = true; s = s.Substring(8); }
            var slash = s.IndexOf('/');
            if (slash < 0) return false;
            kind = s.Substring(0, slash);
            name = (android ? "android:" : "") + s.Substring(slash + 1).Replace('.', '_');
            return true;
        }

        public static int ResolveReference(string value)
        {
            return TryParseReference(value, out var kind, out var name) ? GetId(kind, name) : 0;
        }

        static void LoadValues()
        {
            strings.Clear(); arrays.Clear(); colors.Clear(); dimens.Clear(); integers.Clear(); bools.Clear();
            // Only the unqualified values folder is read, so values-xx variants are never chosen,
            // unlike Android, which picks them by device configuration.
            var dir = ResourcesDir == null ? null : Path.Combine(ResourcesDir, "values");
            if (dir == null || !Directory.Exists(dir)) return;
            foreach (var file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                var doc = XDocument.Load(file);
                foreach (var e in doc.Root.Elements())
                {
                    var name = (string)e.Attribute("name");
                    if (name == null) continue;
                    name = name.Replace('.', '_');
                    switch (e.Name.LocalName)
                    {
                        case "string": strings[name] = Unescape(e.Value); break;
                        case "string-array":
                        case "array":
                        case "integer-array":
                            arrays[name] = e.Elements("item").Select(i => Unescape(i.Value)).ToArray(); break;
                        case "color": colors[name] = e.Value.Trim(); break;
                        case "dimen": dimens[name] = e.Value.Trim(); break;
                        case "integer": integers[name] = e.Value.Trim(); break;
                        case "bool": bools[name] = e.Value.Trim(); break;
                        case "item":
                            var type = (string)e.Attribute("type");
                            if (type == "string") strings[name] = Unescape(e.Value);
                            else if (type == "color") colors[name] = e.Value.Trim();
                            else if (type == "dimen") dimens[name] = e.Value.Trim();
                            else if (type == "integer") integers[name] = e.Value.Trim();
                            else if (type == "bool") bools[name] = e.Value.Trim();
                            break;
                    }
                }
            }
        }

        static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@").Replace("\\?", "?");
        }

        static string Lookup(Dictionary<string, string> table, int id, string kind)
        {
            if (!TryGetName(id, out _, out var name))
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            lock (gate)
            {
                if (table.TryGetValue(name, out var v)) return Deref(v, table, kind);
            }
            if (name.StartsWith("android:")) return FrameworkValue(kind, name.Substring(8));
            throw new Resources.NotFoundException(kind + "/" + name + " is not in Resources/values");
        }

        static string Deref(string value, Dictionary<string, string> table, string kind)
        {
            // A reference is followed up to eight steps and only inside the same table; a
            // reference into another kind of value stays as the raw text.
            for (int depth = 0; depth < 8 && value.StartsWith("@"); depth++)
            {
                if (!TryParseReference(value, out var k, out var n)) break;
                lock (gate)
                {
                    if (!table.TryGetValue(n, out var next)) break;
                    value = next;
                }
            }
            return value;
        }

        static string FrameworkValue(string kind, string name)
        {
            // Only these three framework values exist here; any other android: value throws,
            // though Android defines it.
            switch (kind + "/" + name.ToLowerInvariant())
            {
                case "color/transparent": return "#00000000";
                case "string/ok": return "OK";
                case "string/cancel": return "Cancel";
                default: throw new Resources.NotFoundException("android:" + kind + "/" + name);
            }
        }

        public static string GetString(int id) => Lookup(strings, id, "string");
        public static string GetColorText(int id) => Lookup(colors, id, "color");
        public static string GetDimensionText(int id) => Lookup(dimens, id, "dimen");
        public static string GetIntegerText(int id) => Lookup(integers, id, "integer");
        public static string GetBoolText(int id) => Lookup(bools, id, "bool");

        public static string[] GetStringArray(int id)
        {
            if (!TryGetName(id, out _, out var name))
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            lock (gate)
            {
                if (arrays.TryGetValue(name, out var items))
                    return items.Select(i => i.StartsWith("@string/") && strings.TryGetValue(i.Substring(8), out var s) ? s : i).ToArray();
            }
            throw new Resources.NotFoundException("array/" + name + " is not in Resources/values");
        }

        /// <summary>The items of an array resource as written (references not resolved).</summary>
        public static string[] GetRawArray(int id)
        {
            if (!TryGetName(id, out _, out var name))
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            lock (gate)
            {
                if (arrays.TryGetValue(name, out var items)) return items.ToArray();
            }
            throw new Resources.NotFoundException("array/" + name + " is not in Resources/values");
        }

        /// <summary>A string-valued attribute from XML: "@string/x" is looked up, anything else is literal.</summary>
        public static string ResolveText(string value)
        {
            if (value == null) return null;
            if (TryParseReference(value, out var kind, out var name) && kind == "string")
            {
                lock (gate) if (strings.TryGetValue(name, out var s)) return s;
                if (name.StartsWith("android:")) return FrameworkValue("string", name.Substring(8));
                throw new Resources.NotFoundException("string/" + name + " is not in Resources/values");
            }
            // A literal only has \n undone, not the other escapes that Unescape handles.
            return value.Replace("\\n", "\n");
        }

        /// <summary>The XML file Resources/FOLDER/NAME.xml of a layout/menu/xml id, or null.</summary>
        public static string FindFile(int id, string folder)
        {
            if (ResourcesDir == null || !TryGetName(id, out _, out var name)) return null;
            var p = Path.Combine(ResourcesDir, folder, name + ".xml");
            if (File.Exists(p)) return p;
            // Qualified folders such as layout-land are tried in whatever order the file system
            // lists them, not by device configuration.
            var dirs = Directory.Exists(ResourcesDir) ? Directory.GetDirectories(ResourcesDir, folder + "-*") : new string[0];
            foreach (var d in dirs)
            {
                p = Path.Combine(d, name + ".xml");
                if (File.Exists(p)) return p;
            }
            return null;
        }

        public static float ParseDimension(string text, float density)
        {
            text = text.Trim();
            foreach (var unit in new[] { "dip", "dp", "sp", "px", "pt", "mm", "in" })
            {
                if (!text.EndsWith(unit)) continue;
                var n = float.Parse(text.Substring(0, text.Length - unit.Length), System.Globalization.CultureInfo.InvariantCulture);
                switch (unit)
                {
                    case "px": return n;
                    // For example, 12pt at density 2 gives 12 × 160 / 72 × 2 ≈ 53.3 px.
                    case "pt": return n * 160f / 72f * density;
                    case "mm": return n * 160f / 25.4f * density;
                    case "in": return n * 160f * density;
                    // dp, dip and sp are all scaled by density alone, where Android also
                    // multiplies sp by the user's font scale.
                    default: return n * density;
                }
            }
            return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
