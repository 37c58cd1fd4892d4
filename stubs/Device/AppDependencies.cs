// The stand-in device's loader for the app's dependencies: what the app's .deps.json names, found beside the app
// assembly or in the NuGet packages folder (a library's build output holds its project references only), managed
// assemblies by name and native libraries (such as SQLite's) for this machine's runtime identifier.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Device
{
    sealed class AppDependencies
    {
        readonly Dictionary<string, string> managed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> native = new Dictionary<string, string>(StringComparer.Ordinal);

        public AppDependencies(string appAssemblyPath)
        {
            var dir = Path.GetDirectoryName(appAssemblyPath);
            var depsFile = Path.ChangeExtension(appAssemblyPath, ".deps.json");
            if (!File.Exists(depsFile)) return;
            var packages = Environment.GetEnvironmentVariable("NUGET_PACKAGES");
            if (string.IsNullOrEmpty(packages))
                packages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
            var rids = RidFallbacks();

            using var doc = JsonDocument.Parse(File.ReadAllText(depsFile));
            var libraries = doc.RootElement.GetProperty("libraries");
            foreach (var target in doc.RootElement.GetProperty("targets").EnumerateObject())
            {
                foreach (var lib in target.Value.EnumerateObject())
                {
                    string packagePath = null;
                    if (libraries.TryGetProperty(lib.Name, out var info) && info.TryGetProperty("path", out var p)) packagePath = p.GetString();
                    if (lib.Value.TryGetProperty("runtime", out var runtime))
                        foreach (var asset in runtime.EnumerateObject())
                            Add(managed, Path.GetFileNameWithoutExtension(asset.Name), Find(dir, packages, packagePath, asset.Name));
                    if (lib.Value.TryGetProperty("native", out var nativeAssets))
                        foreach (var asset in nativeAssets.EnumerateObject())
                            Add(native, Path.GetFileName(asset.Name), Find(dir, packages, packagePath, asset.Name));
                    if (lib.Value.TryGetProperty("runtimeTargets", out var targets))
                    {
                        // The most specific runtime identifier that has the asset wins.
                        foreach (var rid in rids)
                            foreach (var asset in targets.EnumerateObject())
                            {
                                if (asset.Value.GetProperty("rid").GetString() != rid) continue;
                                var kind = asset.Value.GetProperty("assetType").GetString();
                                var found = Find(dir, packages, packagePath, asset.Name);
                                if (kind == "native") Add(native, Path.GetFileName(asset.Name), found);
                                else if (kind == "runtime") Add(managed, Path.GetFileNameWithoutExtension(asset.Name), found);
                            }
                    }
                }
            }
        }

        static void Add(Dictionary<string, string> map, string key, string path)
        {
            if (path != null && !map.ContainsKey(key)) map[key] = path;
        }

        static string Find(string dir, string packages, string packagePath, string asset)
        {
            var candidates = new List<string> { Path.Combine(dir, asset), Path.Combine(dir, Path.GetFileName(asset)) };
            if (packagePath != null) candidates.Add(Path.Combine(packages, packagePath, asset));
            foreach (var c in candidates) if (File.Exists(c)) return c;
            return null;
        }

        static List<string> RidFallbacks()
        {
            var rid = RuntimeInformation.RuntimeIdentifier;
            var arch = RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
            var list = new List<string> { rid };
            if (OperatingSystem.IsLinux()) list.AddRange(new[] { "linux-" + arch, "linux", "unix" });
            else if (OperatingSystem.IsMacOS()) list.AddRange(new[] { "osx-" + arch, "osx", "unix" });
            else if (OperatingSystem.IsWindows()) list.AddRange(new[] { "win-" + arch, "win" });
            list.Add("any");
            return list;
        }

        public string ResolveAssembly(AssemblyName name) => name.Name != null && managed.TryGetValue(name.Name, out var p) ? p : null;

        /// <summary>A native library by the name DllImport uses ("e_sqlite3" finds libe_sqlite3.so).</summary>
        public string ResolveNative(string name)
        {
            // Every platform's file-name form is tried, whatever the OS. .NET's own probing of a
            // DllImport name tries only the current platform's prefix and suffix.
            foreach (var candidate in new[] { name, "lib" + name + ".so", name + ".so", "lib" + name + ".dylib", name + ".dll" })
                if (native.TryGetValue(candidate, out var p)) return p;
            return null;
        }
    }
}
