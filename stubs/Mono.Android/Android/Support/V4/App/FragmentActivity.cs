// Stand-in for Android.Support.V4.App.FragmentActivity of the support library binding, written from
// the app's callers: the activity that hosts support fragments. Its lifecycle moves its
// FragmentManager along (fragments are created with it, get their views when it starts, resume
// after it and go down before it); results and permission answers asked for by a fragment go back
// to that fragment; a back press first pops the fragment back stack.
using System;
using System.Collections.Generic;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    /// <summary>
    /// Hosts a FragmentManager and moves it along each activity lifecycle step. It routes activity
    /// results and permission answers back to the asking fragment by packing a pending-request
    /// index above the low 16 bits of the request code.
    /// </summary>
    public class FragmentActivity : Android.App.Activity, IViewModelStoreOwner
    {
        private readonly Dictionary<int, string> _pendingFragmentResults = new Dictionary<int, string>();
        private FragmentManager _fragments;
        private ViewModelStore _viewModelStore;
        private int _nextRequestIndex;

        public FragmentActivity()
        {
            _fragments = new FragmentManager(this);
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _fragments = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager => _fragments;

        public ViewModelStore ViewModelStore => _viewModelStore ??= new ViewModelStore();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _fragments.DispatchState(Fragment.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            _fragments.NoteStateNotSaved();
            _fragments.ExecPendingActions();
            _fragments.DispatchState(Fragment.ActivityCreated);
            _fragments.DispatchState(Fragment.Started);
        }

        protected override void OnResume()
        {
            base.OnResume();
            _fragments.NoteStateNotSaved();
            _fragments.ExecPendingActions();
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            _fragments.DispatchState(Fragment.Resumed);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _fragments.DispatchState(Fragment.Started);
        }

        protected override void OnStop()
        {
            base.OnStop();
            _fragments.DispatchState(Fragment.ActivityCreated);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _fragments.DispatchState(Fragment.Initializing);
            if (!IsChangingConfigurations)
            {
                _viewModelStore?.Clear();
            }
        }

        /// <summary>
        /// The library's FragmentActivity writes its fragments' state into outState and restores it
        /// in OnCreate. This stub writes nothing to the bundle and ignores savedInstanceState, so
        /// fragments are not restored when the activity is recreated.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            _fragments.DispatchSaveInstanceState();
        }

        public override void OnBackPressed()
        {
            if (!_fragments.IsStateSaved && _fragments.PopBackStackImmediate())
            {
                return;
            }

            base.OnBackPressed();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            _fragments.NoteStateNotSaved();
            var requestIndex = requestCode >> 16;
            if (requestIndex != 0)
            {
                requestIndex--;
                if (_pendingFragmentResults.TryGetValue(requestIndex, out var who))
                {
                    _pendingFragmentResults.Remove(requestIndex);
                    var fragment = _fragments.FindFragmentByWho(who);
                    if (fragment == null)
                    {
                        Android.Util.Log.Warn("FragmentActivity", "Activity result no fragment exists for who: " + who);
                    }
                    else
                    {
                        fragment.PerformActivityResult(requestCode & 0xffff, (int)resultCode, data);
                    }
                }

                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            _fragments.NoteStateNotSaved();
            var index = (requestCode >> 16) & 0xffff;
            if (index != 0)
            {
                index--;
                if (_pendingFragmentResults.TryGetValue(index, out var who))
                {
                    _pendingFragmentResults.Remove(index);
                    _fragments.FindFragmentByWho(who)?.OnRequestPermissionsResult(requestCode & 0xffff, permissions, grantResults);
                }

                return;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            if (requestCode == -1)
            {
                StartActivityForResult(intent, -1);
                return;
            }

            CheckForValidRequestCode(requestCode);
            var requestIndex = AllocateRequestIndex(fragment);
            StartActivityForResult(intent, ((requestIndex + 1) << 16) + (requestCode & 0xffff));
        }

        internal void RequestPermissionsFromFragment(Fragment fragment, string[] permissions, int requestCode)
        {
            if (requestCode == -1)
            {
                RequestPermissions(permissions, requestCode);
                return;
            }

            CheckForValidRequestCode(requestCode);
            var requestIndex = AllocateRequestIndex(fragment);
            RequestPermissions(permissions, ((requestIndex + 1) << 16) + (requestCode & 0xffff));
        }

        private static void CheckForValidRequestCode(int requestCode)
        {
            if ((requestCode & unchecked((int)0xffff0000)) != 0)
            {
                throw new Java.Lang.IllegalArgumentException("Can only use lower 16 bits for requestCode");
            }
        }

        /// <summary>
        /// The library throws IllegalStateException once all 0xfffe indices are pending. This stub
        /// has no such check and keeps looking for a free index.
        /// </summary>
        private int AllocateRequestIndex(Fragment fragment)
        {
            while (_pendingFragmentResults.ContainsKey(_nextRequestIndex))
            {
                _nextRequestIndex = (_nextRequestIndex + 1) % 0xfffe;
            }

            var requestIndex = _nextRequestIndex;
            _pendingFragmentResults[requestIndex] = fragment.Who;
            _nextRequestIndex = (_nextRequestIndex + 1) % 0xfffe;
            return requestIndex;
        }
    }
}
