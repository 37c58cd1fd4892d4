// Stand-in for Android.Support.V4.App.Fragment of the support library binding, written from the
// app's callers. A fragment is not a view: its FragmentManager moves it through its lifecycle
// (OnAttach, OnCreate, OnCreateView, OnViewCreated, OnActivityCreated, OnStart, OnResume and back
// down), and its view goes into the container named when it was added.
using System;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object, IViewModelStoreOwner
    {
        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ActivityCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        private static int _nextWho;
        private ViewModelStore _viewModelStore;
        private FragmentManager _childFragmentManager;
        private Bundle _arguments;

        public Fragment()
        {
            // Who comes from one counter shared by every fragment and is set at construction; the
            // support library assigns it when the fragment becomes active in its manager.
            Who = "android:fragment:" + System.Threading.Interlocked.Increment(ref _nextWho);
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Who = "android:fragment:" + System.Threading.Interlocked.Increment(ref _nextWho);
        }

        // ------------------------------------------------ manager-facing state

        internal string Who { get; }
        internal int State = Initializing;
        internal FragmentManager Manager;
        internal bool IsRemovingFlag;
        internal ViewGroup Container;

        // ------------------------------------------------ state

        public Bundle Arguments
        {
            get => _arguments;
            set
            {
                if (Manager != null && State > Initializing && IsStateSaved)
                {
                    throw new Java.Lang.IllegalStateException("Fragment already added and state has been saved");
                }

                _arguments = value;
            }
        }

        public bool RetainInstance { get; set; }

        public string Tag { get; internal set; }

        public int Id { get; internal set; }

        public View View { get; internal set; }

        public FragmentActivity Activity => Manager?.Host;

        public Context Context => Manager?.Host;

        public Resources Resources => RequireContext().Resources;

        public FragmentManager FragmentManager => Manager;

        public Fragment ParentFragment => Manager?.ParentFragment;

        public FragmentManager ChildFragmentManager
        {
            get
            {
                if (_childFragmentManager == null)
                {
                    _childFragmentManager = new FragmentManager(this);
                    _childFragmentManager.AttachHost(Manager?.Host);
                    if (State > Initializing)
                    {
                        _childFragmentManager.DispatchState(State);
                    }
                }

                return _childFragmentManager;
            }
        }

        internal FragmentManager ChildFragmentManagerIfAny => _childFragmentManager;

        public bool IsAdded => Manager != null && Manager.IsAdded(this);

        public bool IsDetached { get; internal set; }

        public bool IsHidden { get; internal set; }

        public bool IsStateSaved => Manager?.IsStateSaved ?? false;

        public virtual bool UserVisibleHint { get; set; } = true;

        public ViewModelStore ViewModelStore
        {
            get
            {
                if (Manager == null)
                {
                    throw new Java.Lang.IllegalStateException("Can't access ViewModels from detached fragment");
                }

                return _viewModelStore ??= new ViewModelStore();
            }
        }

        /// <summary>
        /// Each read calls OnGetLayoutInflater again, so on a DialogFragment it builds a new
        /// dialog; the support library caches the inflater from the first call until the view is
        /// destroyed.
        /// </summary>
        public LayoutInflater LayoutInflater => OnGetLayoutInflater(null);

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public Java.Lang.ICharSequence GetText(int resId) => RequireContext().GetText(resId);

        // ------------------------------------------------ navigation

        public void StartActivity(Intent intent)
        {
            RequireActivity().StartActivity(intent);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            RequireActivity().StartActivityFromFragment(this, intent, requestCode);
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            RequireActivity().RequestPermissionsFromFragment(this, permissions, requestCode);
        }

        public bool ShouldShowRequestPermissionRationale(string permission)
        {
            return Activity?.ShouldShowRequestPermissionRationale(permission) ?? false;
        }

        // ------------------------------------------------ lifecycle callbacks

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState)
        {
            return Android.Views.LayoutInflater.From(RequireContext());
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }

        /// <summary>
        /// The same result with its code typed; the app's fragments override one form or the other,
        /// and both are called.
        /// </summary>
        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
        }

        internal void PerformActivityResult(int requestCode, int resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
            OnActivityResult(requestCode, (Android.App.Result)resultCode, data);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        // ------------------------------------------------ lifecycle steps, run by the manager

        internal void PerformAttach()
        {
            OnAttach(Context);
            _childFragmentManager?.AttachHost(Manager.Host);
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            _childFragmentManager?.DispatchState(Created);
        }

        internal void PerformCreateView(ViewGroup container, Bundle savedInstanceState)
        {
            Container = container;
            View = OnCreateView(OnGetLayoutInflater(savedInstanceState), container, savedInstanceState);
        }

        internal void PerformViewCreated(Bundle savedInstanceState)
        {
            if (View != null)
            {
                OnViewCreated(View, savedInstanceState);
            }
        }

        internal virtual void PerformActivityCreated(Bundle savedInstanceState)
        {
            OnActivityCreated(savedInstanceState);
            _childFragmentManager?.DispatchState(ActivityCreated);
        }

        internal virtual void PerformStart()
        {
            OnStart();
            _childFragmentManager?.DispatchState(Started);
        }

        internal void PerformResume()
        {
            OnResume();
            _childFragmentManager?.DispatchState(Resumed);
        }

        internal void PerformPause()
        {
            _childFragmentManager?.DispatchState(Started);
            OnPause();
        }

        internal virtual void PerformStop()
        {
            _childFragmentManager?.DispatchState(ActivityCreated);
            OnStop();
        }

        internal void PerformDestroyView()
        {
            _childFragmentManager?.DispatchState(Created);
            OnDestroyView();
        }

        internal void PerformDestroy()
        {
            _childFragmentManager?.DispatchState(Initializing);
            OnDestroy();
            _viewModelStore?.Clear();
            _viewModelStore = null;
        }

        internal void PerformDetach()
        {
            OnDetach();
        }

        internal void PerformSaveInstanceState(Bundle outState)
        {
            OnSaveInstanceState(outState);
            _childFragmentManager?.DispatchSaveInstanceState();
        }

        internal Fragment FindFragmentByWho(string who)
        {
            return Who == who ? this : _childFragmentManager?.FindFragmentByWho(who);
        }

        public override string ToString()
        {
            return GetType().Name + "{" + Who + (Id != 0 ? " id=0x" + Id.ToString("x") : "") + (Tag != null ? " " + Tag : "") + "}";
        }
    }
}
