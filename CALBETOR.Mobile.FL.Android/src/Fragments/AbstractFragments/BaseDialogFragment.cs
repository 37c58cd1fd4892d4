/*
 * Wraps a dialog's content in a two-child ViewSwitcher so a centred spinner can replace the
 * content while an async action runs, and restores that spinner after recreation. LoadAsync shows
 * the spinner under an ID taken from the action delegate and hides it only for the same ID. The
 * fields behind this are saved into the instance bundle and read back in OnViewCreated. Subclasses
 * must call CreateViewSwitcher from OnCreateView after OnCreate has run, and can use helpers for
 * form fields and for starting the item list activity with a slide-in animation.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using System;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments
{
    public abstract class BaseDialogFragment : DialogFragment
    {
        /// <summary>
        /// Created once in OnCreate and reused for every view the fragment builds, so a retained
        /// instance keeps the same switcher across view recreation.
        /// </summary>
        private ViewSwitcher _viewSwitcher;
        private RelativeLayout _progressBarLayout;

        private int _invokedActionID;
        private bool _isShowingProgressBar;

        private enum SavedInstanceState
        {
            InvokedActionID,
            IsShowingProgressBar
        }

        /// <summary>
        /// Injection runs at construction, before any lifecycle callback can use the injected
        /// members.
        /// </summary>
        public BaseDialogFragment()
        {
            this.InjectServiceDependencies();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewSwitcher = new ViewSwitcher(Context);
        }
        public override void OnDestroyView()
        {
            // For a retained instance, clearing the dismiss message keeps the dialog's teardown
            // with the view from reporting a dismiss to this fragment.
            if (Dialog != null && RetainInstance)
            {
                Dialog.SetDismissMessage(null);
            }

            base.OnDestroyView();
        }

        public override void Dismiss()
        {
            // Dismiss on a fragment that is not attached is skipped instead of reaching the base
            // call.
            if (IsAdded)
            {
                base.Dismiss();
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            if (savedInstanceState != null)
            {
                // The in-memory flag is read before the bundle value overwrites it: a retained
                // instance with a load running has true here and true in the bundle, so it shows
                // the spinner; a fresh instance has false, so the saved true is ignored.
                var isLoadRunning = _isShowingProgressBar;
                _invokedActionID = savedInstanceState.GetInt(SavedInstanceState.InvokedActionID.ToString(), 0);
                _isShowingProgressBar = isLoadRunning && savedInstanceState.GetBoolean(SavedInstanceState.IsShowingProgressBar.ToString(), false);

                // A spinner visible before recreation is shown again, tied to the same action ID
                // so the matching hide can close it. Only a retained instance still runs that
                // action; a new instance has none, so it does not show the spinner again.
                if (_isShowingProgressBar)
                {
                    ShowProgressBar(_invokedActionID);
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutInt(SavedInstanceState.InvokedActionID.ToString(), _invokedActionID);
            outState.PutBoolean(SavedInstanceState.IsShowingProgressBar.ToString(), _isShowingProgressBar);
        }

        public override void Show(FragmentManager manager, string tag)
        {
            // Committing with state loss lets the dialog be shown after the host saved its state
            // without throwing, at the cost that this add may not survive a restore.
            var ft = manager.BeginTransaction();
            ft.Add(this, tag);
            ft.CommitAllowingStateLoss();
        }

        protected View CreateViewSwitcher(View view)
        {
            _progressBarLayout = new RelativeLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            _progressBarLayout.SetGravity(GravityFlags.Center);
            _progressBarLayout.AddView(new ProgressBar(Context));

            _viewSwitcher.Focusable = true;
            _viewSwitcher.FocusableInTouchMode = true;
            // A retained instance reuses the switcher, so old children are removed first; the
            // switcher must hold exactly the content at index 0 and the spinner at index 1, since
            // ShowNext only toggles between them.
            _viewSwitcher.RemoveAllViews();
            _viewSwitcher.AddView(view);
            _viewSwitcher.AddView(_progressBarLayout);

            return _viewSwitcher;
        }

        public async Task LoadAsync(Func<Task> action)
        {
            // The delegate's hash code identifies the load. If action A (hash 10) shows the
            // spinner and B (hash 20) starts while it is visible, B's show is skipped and the
            // stored ID stays 10, so B's hide does nothing and the spinner stays until A finishes.
            var actionID = action.GetHashCode();

            ShowProgressBar(actionID);

            // The hide runs even when the action throws, so the spinner never stays on screen.
            try
            {
                await action();
            }
            finally
            {
                HideProgressBar(actionID);
            }
        }

        private void ShowProgressBar(int actionID)
        {
            // Does nothing before CreateViewSwitcher has run or while the spinner is already
            // visible.
            if (_viewSwitcher != null && _progressBarLayout != null && _viewSwitcher.CurrentView != _progressBarLayout)
            {
                _invokedActionID = actionID;
                _isShowingProgressBar = true;

                _viewSwitcher.ShowNext();
            }
        }

        private void HideProgressBar(int actionID)
        {
            // Only the load that showed the spinner can hide it.
            if (_viewSwitcher != null && _progressBarLayout != null && _viewSwitcher.CurrentView == _progressBarLayout && _invokedActionID == actionID)
            {
                _isShowingProgressBar = false;

                _viewSwitcher.ShowNext();
            }
        }

        #region Form

        /// <summary>
        /// The form helpers forward to extension methods on the root view group and are virtual so
        /// a subclass can change how its fields are walked, cleared or validated.
        /// </summary>
        protected virtual void LoopFields(ViewGroup root, Action<IFormField> action)
        {
            root.LoopFields(action);
        }

        protected virtual void ClearFields(ViewGroup root)
        {
            root.ClearFields();
        }

        protected virtual bool HasInvalidFields(ViewGroup root)
        {
            return root.HasInvalidFields();
        }

        #endregion

        #region Activity

        /// <summary>
        /// Must run right after an activity start so the override applies to that transition; any
        /// value other than SlideInBottom leaves the default animation.
        /// </summary>
        protected void StartActivityWithAnimation(StartActivityAnimation animation)
        {
            switch (animation)
            {
                case StartActivityAnimation.SlideInBottom:
                    Activity.OverridePendingTransition(Resource.Animation.slide_up, Resource.Animation.not_move);
                    break;
            }
        }

        protected void StartItemListActivity(int requestCode, MaintenanceItemType itemType, string jobNo = null, string phaseNo = null, bool isClockIn = false)
        {
            var intent = new global::Android.Content.Intent(Context, typeof(MaintenanceItemListActivity));
            // The item type travels as its enum name; the job and phase numbers may be null.
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.MaintenanceItemType.ToString(), itemType.ToString());
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.JobNo.ToString(), jobNo);
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.PhaseNo.ToString(), phaseNo);
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.IsClockIn.ToString(), isClockIn);
            StartActivityForResult(intent, requestCode);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }
        #endregion
    }
}
