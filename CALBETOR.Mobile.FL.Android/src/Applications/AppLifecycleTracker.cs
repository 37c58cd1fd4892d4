/*
 * Detects when the whole app enters the foreground or background by counting activities that have
 * started but not yet stopped. It also remembers the most recently started activity through a weak
 * reference, so the tracker never keeps that activity alive. Only the start and stop callbacks do
 * any work.
 */
using Java.Lang;
using System;
using Android.OS;
using Android.App;
using System.Runtime;

namespace CALBETOR.Mobile.FL.Android.Applications
{
    public class AppLifecycleTracker : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        bool _isActivityChangingConfigurations;
        int _activityReferenceCount;
        WeakReference<Activity> _currentActivityReference;

        public event EventHandler WillEnterForeground;
        public event EventHandler DidEnterBackground;
        /// <summary>
        /// Null when no activity has started yet or the last one has been garbage collected.
        /// </summary>
        public Activity CurrentActivity => _currentActivityReference.TryGetTarget(out Activity currentActivity) ? currentActivity : null;
        public AppLifecycleTracker()
        {
            _currentActivityReference = new WeakReference<Activity>(null);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            return;
        }
        public void OnActivityDestroyed(Activity activity)
        {
            return;
        }
        public void OnActivityPaused(Activity activity)
        {
            return;
        }
        public void OnActivityResumed(Activity activity)
        {
            return;
        }
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
            return;
        }
        public void OnActivityStarted(Activity activity)
        {
            _currentActivityReference?.SetTarget(activity);

            // A count going from 0 to 1 means the foreground, unless the last stop was a
            // configuration change; for example, on rotation the old activity stops (count 1 to 0,
            // flag true, no event), then the new one starts (0 to 1, flag still true, no event).
            if (_currentActivityReference != null && ++_activityReferenceCount == 1 && !_isActivityChangingConfigurations)
            {
                WillEnterForeground?.Invoke(this, EventArgs.Empty);
            }
        }
        public void OnActivityStopped(Activity activity)
        {
            if (activity != null)
            {
                _isActivityChangingConfigurations = activity.IsChangingConfigurations;
            }

            // The flag is refreshed on every stop, so a later ordinary stop that drops the count
            // to 0 raises DidEnterBackground.
            if (--_activityReferenceCount == 0 && !_isActivityChangingConfigurations)
            {
                DidEnterBackground?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
