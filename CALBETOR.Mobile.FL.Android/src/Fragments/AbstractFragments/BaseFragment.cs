/*
 * Wraps a fragment's content in a two-child view switcher so that a progress bar can replace the
 * content while an async load runs. A subclass inflates its layout and passes it to
 * CreateViewSwitcher from OnCreateView. It then runs work through LoadAsync, which flips to the
 * progress bar and back and tags the visible bar with an action ID. That ID and the visible state
 * are saved in the instance-state bundle and restored in OnViewCreated. The class also offers thin
 * wrappers over the ViewGroup form-field extensions, plus helpers that start item-list activities
 * for a result with a slide-in-from-bottom transition.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using System;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Extensions;
using Android.Content;
using CALBETOR.Mobile.FL.Android.ViewModels;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using Newtonsoft.Json;
using CALBETOR.Mobile.FL.Android.Activities.Common;

namespace CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments
{
    public abstract class BaseFragment : Fragment
    {
        /// <summary>
        /// Names of the bundle keys: each member's ToString() is the key string, so renaming a
        /// member changes the saved key.
        /// </summary>
        private enum SavedInstanceState
        {
            InvokedActionID,
            IsShowingProgressBar
        }

        protected const UIFunction UI_FUNCTION_GLOBAL = UIFunction.Global;

        /// <summary>
        /// Created once in OnCreate, so a retained instance reuses the same switcher when its view
        /// is rebuilt.
        /// </summary>
        private ViewSwitcher _viewSwitcher;
        private ProgressBarView _progressBarView;
        /// <summary>
        /// Action ID of the load that showed the current progress bar; only a HideProgressBar call
        /// with this same ID can switch back to the content.
        /// </summary>
        private int _invokedActionID;
        /// <summary>
        /// True between a ShowProgressBar that flipped the switcher and the matching
        /// HideProgressBar; it is written to the bundle in OnSaveInstanceState.
        /// </summary>
        private bool _isShowingProgressBar;

        protected string _setDefaultDateFieldTag;
        protected string _setDefaultJobFieldTag;


        public BaseFragment() : base()
        {
            // Runs in the base constructor, before any subclass constructor body; the
            // [ServiceDependency] service fields in the fragments below are never assigned in
            // their own code.
            IoCContainerUtils.InjectServiceDependencies(this);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this._viewSwitcher = new ViewSwitcher(this.Context);
            // The tag strings are read from resources after base.OnCreate, so subclasses can use
            // them from OnCreateView onward.
            this._setDefaultDateFieldTag = this.Resources.GetString(Resource.String.tag_set_default_date);
            this._setDefaultJobFieldTag = this.Resources.GetString(Resource.String.tag_set_default_job);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // After recreation, a load that was in progress is shown again under its saved action
            // ID, so only the matching LoadAsync call can hide it. Only a retained instance still
            // runs that load; a new instance has no such call, so it does not show the bar again.
            if (savedInstanceState != null)
            {
                // Read before the bundle overwrites anything: on a retained instance this field
                // still holds the live value, while on a new instance it is false.
                var isLoadRunning = this._isShowingProgressBar;
                // Falls back to 0 when the key is absent.
                this._invokedActionID = savedInstanceState.GetInt(SavedInstanceState.InvokedActionID.ToString(), 0);
                this._isShowingProgressBar = isLoadRunning && savedInstanceState.GetBoolean(SavedInstanceState.IsShowingProgressBar.ToString(), false);

                if (this._isShowingProgressBar)
                {
                    this.ShowProgressBar(this._invokedActionID);
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutInt(SavedInstanceState.InvokedActionID.ToString(), this._invokedActionID);
            outState.PutBoolean(SavedInstanceState.IsShowingProgressBar.ToString(), this._isShowingProgressBar);
        }

        protected View CreateViewSwitcher(View view)
        {
            // A new bar is built on every call, and it replaces the reference that ShowProgressBar
            // and HideProgressBar compare with CurrentView.
            this._progressBarView = new ProgressBarView(this.Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            this._viewSwitcher.Focusable = true;
            this._viewSwitcher.FocusableInTouchMode = true;
            // Clearing first keeps exactly two children, the content at index 0 and the bar at
            // index 1, when a retained switcher receives a new content view; ShowNext then toggles
            // between just these two.
            this._viewSwitcher.RemoveAllViews();
            this._viewSwitcher.AddView(view);
            this._viewSwitcher.AddView(this._progressBarView);

            return this._viewSwitcher;
        }

        /// <summary>
        /// Shows the progress bar, awaits the action, then hides the bar only if no other load has
        /// taken over the ID. The hide step also runs when the action throws.
        /// </summary>
        public async Task LoadAsync(Func<Task> action)
        {
            // The delegate's hash code serves as the ID. If the bar is already showing,
            // ShowProgressBar keeps the earlier ID. For example, load A shows the bar with ID a
            // and load B starts later: when B finishes the bar stays up, and when A finishes it is
            // hidden.
            var actionID = action.GetHashCode();

            this.ShowProgressBar(actionID);
            try
            {
                await action?.Invoke();
            }
            finally
            {
                this.HideProgressBar(actionID);
            }
        }

        private void ShowProgressBar(int actionID)
        {
            // Does nothing until CreateViewSwitcher has run, or when the bar is already visible;
            // the CurrentView check stops ShowNext from flipping back to the content.
            if (this._viewSwitcher != null && this._progressBarView != null && this._viewSwitcher.CurrentView != this._progressBarView)
            {
                this._invokedActionID = actionID;
                this._isShowingProgressBar = true;
                this._viewSwitcher.ShowNext();
            }
        }

        private void HideProgressBar(int actionID)
        {
            // Requires the bar to be visible and owned by this ID; otherwise ShowNext would toggle
            // the content out of view, or one load would hide a bar shown by another.
            if (this._viewSwitcher != null && this._progressBarView != null && this._viewSwitcher.CurrentView == this._progressBarView && this._invokedActionID == actionID)
            {
                this._isShowingProgressBar = false;
                this._viewSwitcher.ShowNext();
            }
        }

        protected virtual void LoopFields(ViewGroup root, Action<IFormField> action)
        {
            // Delegates to the ViewGroup extension of the same name; the method is virtual so
            // subclasses can override it.
            root.LoopFields(action);
        }

        protected virtual async Task LoopFields(ViewGroup root, Func<IFormField, Task> action)
        {
            await root.LoopFields(action);
        }

        protected virtual void ClearFields(ViewGroup root)
        {
            root.ClearFields();
        }

        protected virtual bool HasInvalidFields(ViewGroup root)
        {
            return root.HasInvalidFields();
        }

        /// <summary>
        /// Only SlideInBottom has a transition, and any other value leaves the default animation.
        /// OverridePendingTransition affects the activity that was just started, so this must
        /// follow the StartActivity call.
        /// </summary>
        protected void StartActivityWithAnimation(StartActivityAnimation animation)
        {
            switch (animation)
            {
                case StartActivityAnimation.SlideInBottom:
                    this.Activity.OverridePendingTransition(Resource.Animation.slide_in_bottom, Resource.Animation.wait);
                    break;
            }
        }

        protected void StartItemListActivity(int requestCode, MaintenanceItemType itemType, string jobNo = null, string phaseNo = null, bool isClockIn = false, string itemNo = null)
        {
            var intent = new Intent(this.Context, typeof(MaintenanceItemListActivity));
            // The item type is sent as its enum name string, while StartMultiItemListActivity
            // sends its type as an int, so the receiving activities read different forms.
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.MaintenanceItemType.ToString(), itemType.ToString());
            // Optional values are put even when null.
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.JobNo.ToString(), jobNo);
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.PhaseNo.ToString(), phaseNo);
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.IsClockIn.ToString(), isClockIn);
            intent.PutExtra(MaintenanceItemListActivity.IntentExtra.ItemNo.ToString(), itemNo);

            this.StartActivityForResult(intent, requestCode);
            this.StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        protected void StartItemListActivity(int requestCode, GroupType groupType, bool isClockIn = false)
        {
            var intent = new Intent(this.Context, typeof(GroupItemListActivity));
            intent.PutExtra(GroupItemListActivity.IntentExtra.GroupType.ToString(), groupType.ToString());
            intent.PutExtra(GroupItemListActivity.IntentExtra.IsClockIn.ToString(), isClockIn);

            this.StartActivityForResult(intent, requestCode);
            this.StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        protected void StartMultiItemListActivity(int requestCode, MaintenanceItemType type, List<ItemListViewModel> itemList)
        {
            var intent = new Intent(this.Context, typeof(MultiSelectActivity));
            // The whole selection list is sent as one JSON string extra.
            intent.PutExtra(MultiSelectActivity.IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(itemList));
            intent.PutExtra(MultiSelectActivity.IntentExtra.MaintenanceItemType.ToString(), (int)type);

            this.StartActivityForResult(intent, requestCode);
            this.StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }
    }
}
