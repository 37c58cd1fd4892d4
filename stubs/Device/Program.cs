// The stand-in device's console: starts the app on a DeviceSession and reads typed commands on standard input,
// one a line, printing the screen after each (see DeviceSession for the commands).
//   dotnet run --project stubs/Device -- [--data DIR] [--app PATH] [--locale NAME]   (the device's locale, en-US unless named)
using System;
using System.IO;

namespace Device
{
    public static class Program
    {
        const string AppFolder = "CALBETOR.Mobile.FL.Android";
        const string AppAssembly = "CALBETOR.Mobile.FL.Android.dll";

        public static int Main(string[] args)
        {
            var dataDir = "device-data";
            string appPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data" when i + 1 < args.Length: dataDir = args[++i]; break;
                    case "--app" when i + 1 < args.Length: appPath = args[++i]; break;
                    case "--locale" when i + 1 < args.Length: Android.App.AndroidHost.Device.Locale = args[++i]; break;
                    default:
                        Console.Error.WriteLine("usage: Device [--data DIR] [--app PATH] [--locale NAME]");
                        return 2;
                }
            }
            appPath ??= DefaultAppPath();
            if (appPath == null || !File.Exists(appPath))
            {
                Console.Error.WriteLine("No app assembly found" + (appPath != null ? " at " + appPath : "") + ": build " + AppFolder + " first or pass --app PATH.");
                return 1;
            }

            var session = DeviceSession.Start(appPath, dataDir);
            Console.Write(session.Screen());
            var echo = Console.IsInputRedirected;
            string line;
            while (!session.Exited && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                if (echo) Console.WriteLine("> " + line);
                Console.Write(session.Execute(line));
                Console.Out.Flush();
            }
            if (!session.Exited) session.Stop();
            return 0;
        }

        /// <summary>The app's build output, found from the working folder or from this program's folder upwards.</summary>
        static string DefaultAppPath()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, AppFolder, "bin", "Debug", "net10.0", AppAssembly);
                    if (File.Exists(candidate)) return candidate;
                    if (Directory.Exists(Path.Combine(dir.FullName, AppFolder))) return candidate;
                }
            }
            return null;
        }
    }
}
