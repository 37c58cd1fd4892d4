// Host-facing part of the Android stand-in (no Android API): the device's settable state (network, location, permissions,
// picker answers, date/time answers, toasts, log) that the device program changes by its commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Util;

namespace Android.App
{
    public sealed class DeviceState
    {
        readonly object gate = new object();
        readonly HashSet<string> denied = new HashSet<string>();
        readonly HashSet<string> missingFeatures = new HashSet<string>();
        readonly List<string> toasts = new List<string>();
        readonly List<string> logLines = new List<string>();
        readonly List<PendingRequest> pending = new List<PendingRequest>();
        StreamWriter log;
        bool networkOn = true;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>Back to a fresh device's settings (network on, no location, every permission granted, nothing pending); listeners stay.</summary>
        internal void Reset()
        {
            lock (gate)
            {
                networkOn = true;
                denied.Clear();
                missingFeatures.Clear();
                toasts.Clear();
                logLines.Clear();
                pending.Clear();
                ExternalIntents.Clear();
                log?.Dispose();
                log = null;
            }
            Location = null;
            locationMode = null;
            Use24HourFormat = false;
        }

        /// <summary>The device's id (Settings.Secure.AndroidId), kept in the data folder so it stays the same across runs.</summary>
        public string AndroidId
        {
            get
            {
                lock (gate)
                {
                    var p = Path.Combine(AndroidHost.DataDir, "android_id");
                    if (!File.Exists(p)) File.WriteAllText(p, Guid.NewGuid().ToString("N").Substring(0, 16));
                    return File.ReadAllText(p).Trim();
                }
            }
        }
        public Android.Content.Res.Configuration Configuration { get; } = new Android.Content.Res.Configuration();

        /// <summary>Raised after the network is switched (the device also switches its connectivity plugin).</summary>
        public event Action<bool> NetworkChanged;

        public bool NetworkOn
        {
            get { lock (gate) return networkOn; }
            set
            {
                lock (gate) { if (networkOn == value) return; networkOn = value; }
                NetworkChanged?.Invoke(value);
                AndroidHost.SendBroadcast(null, new Intent(Android.Net.ConnectivityManager.ConnectivityAction));
            }
        }

        /// <summary>The current location, or null when the device has none.</summary>
        public (double Latitude, double Longitude)? Location { get; private set; }

        /// <summary>Raised after the location is set.</summary>
        public event Action LocationChanged;

        public void SetLocation(double latitude, double longitude)
        {
            Location = (latitude, longitude);
            LocationChanged?.Invoke();
        }

        public void ClearLocation() { Location = null; LocationChanged?.Invoke(); }

        Android.Locations.LocationMode? locationMode;

        /// <summary>The location setting: high accuracy while the device has a location, off without one, unless set.</summary>
        public Android.Locations.LocationMode LocationMode
        {
            get => locationMode ?? (Location != null ? Android.Locations.LocationMode.HighAccuracy : Android.Locations.LocationMode.Off);
            set => locationMode = value;
        }

        /// <summary>The clock setting: 24-hour or 12-hour.</summary>
        public bool Use24HourFormat { get; set; }

        /// <summary>The language and region setting (a culture name); the app's process runs in it from its start.</summary>
        public string Locale { get; set; } = "en-US";

        public bool IsGranted(string permission) { lock (gate) return !denied.Contains(permission); }
        public void Grant(string permission) { lock (gate) denied.Remove(permission); }
        public void Deny(string permission) { lock (gate) denied.Add(permission); }

        public bool HasFeature(string name) { lock (gate) return !missingFeatures.Contains(name); }

        /// <summary>Whether the device has an app for this action: the camera needs the camera feature; pickers and viewers are always there.</summary>
        public bool HandlesAction(string action) =>
            action != Android.Provider.MediaStore.ActionImageCapture && action != Android.Provider.MediaStore.ActionVideoCapture || HasFeature(Android.Content.PM.PackageManager.FeatureCamera);
        public void SetFeature(string name, bool present) { lock (gate) { if (present) missingFeatures.Remove(name); else missingFeatures.Add(name); } }

        // ---------------------------------------------------------------- toasts

        public void AddToast(string text) { lock (gate) toasts.Add(text); WriteLog(LogPriority.Info, "Toast", text); }

        /// <summary>Toasts and snackbars shown since the last call.</summary>
        public IList<string> TakeToasts() { lock (gate) { var l = toasts.ToList(); toasts.Clear(); return l; } }

        // ---------------------------------------------------------------- log

        internal void OpenLog(string path)
        {
            lock (gate)
            {
                log?.Dispose();
                log = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
            }
        }

        public void WriteLog(LogPriority priority, string tag, string message)
        {
            var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + "VDIWEA"[Math.Max(0, Math.Min(5, (int)priority - 2))] + "/" + tag + ": " + message;
            lock (gate)
            {
                logLines.Add(line);
                if (logLines.Count > 5000) logLines.RemoveRange(0, 1000);
                log?.WriteLine(line);
            }
        }

        public IList<string> LogLines { get { lock (gate) return logLines.ToList(); } }

        // ---------------------------------------------------------------- requests answered by the device (pickers, camera, viewers)

        /// <summary>An intent that no app activity handles: a camera, gallery or file request waiting for "pick PATH", or a viewer.</summary>
        public sealed class PendingRequest
        {
            public Activity Caller;
            public Intent Intent;
            public int RequestCode;
            public override string ToString() => (Intent.Action ?? "intent") + (Intent.Type != null ? " " + Intent.Type : "") + " (request " + RequestCode + ")";
        }

        /// <summary>Intents sent to other apps that expect no answer (viewers, share, dial…).</summary>
        public IList<Intent> ExternalIntents { get; } = new List<Intent>();

        public IList<PendingRequest> PendingRequests { get { lock (gate) return pending.ToList(); } }

        internal void HandleExternalIntent(Activity caller, Intent intent, int requestCode)
        {
            if (intent.Action == "android.intent.action.CHOOSER" && intent.GetChooserTarget() != null)
                intent = intent.GetChooserTarget();
            if (requestCode >= 0 && caller != null)
            {
                lock (gate) pending.Add(new PendingRequest { Caller = caller, Intent = intent, RequestCode = requestCode });
                WriteLog(LogPriority.Info, "ActivityManager", "Waiting for an answer to " + (intent.Action ?? "intent"));
            }
            else
            {
                lock (gate) ExternalIntents.Add(intent);
                WriteLog(LogPriority.Info, "ActivityManager", "Started " + (intent.Action ?? "intent") + " " + intent.Data);
            }
            AndroidHost.OnScreenChanged();
        }

        /// <summary>Answers the oldest pending camera/gallery/file request with a file: the result's Data is its Uri.
        /// A capture request that named an output file (MediaStore.ExtraOutput) gets the file copied there.</summary>
        public bool AnswerPick(string path)
        {
            PendingRequest req;
            lock (gate)
            {
                req = pending.FirstOrDefault();
                if (req == null) return false;
                pending.Remove(req);
            }
            var full = Path.GetFullPath(path);
            AndroidHost.Run(() =>
            {
                var output = req.Intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
                Intent data = new Intent();
                if (output != null && output.Scheme == "file")
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(output.Path));
                    File.Copy(full, output.Path, true);
                    data.SetData(output);
                }
                else
                {
                    data.SetData(Android.Net.Uri.FromFile(new Java.IO.File(full)));
                }
                req.Caller.PerformActivityResult(req.RequestCode, Result.Ok, data);
            });
            AndroidHost.OnScreenChanged();
            return true;
        }

        /// <summary>Cancels the oldest pending request (the user backed out of the picker).</summary>
        public bool CancelPick()
        {
            PendingRequest req;
            lock (gate)
            {
                req = pending.FirstOrDefault();
                if (req == null) return false;
                pending.Remove(req);
            }
            AndroidHost.Run(() => req.Caller.PerformActivityResult(req.RequestCode, Result.Canceled, null));
            return true;
        }
    }
}
