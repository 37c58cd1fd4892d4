/*
 * Modal picker for maintenance items of one type, optionally narrowed by job, phase and item
 * numbers taken from the intent. OnCreate reads these extras before the fragment is built from
 * them, and finds the toolbar before SetToolbar uses it. The fragment is looked up by its
 * class-name tag, so a restored fragment is reused. An item click returns the item as JSON under
 * SelectedItem with Ok, cancel returns Canceled, and both leave through the animated Finish.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using Newtonsoft.Json;
using static CALBETOR.Mobile.FL.Android.Fragments.Common.GenericDialogFragment;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Common
{
    [Activity(Label = "Select Item")]
    public class MaintenanceItemListActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private MaintenanceItemListFragment _fragment;
        private MaintenanceItemType _itemType;
        private string _jobNo;
        private string _phaseNo;
        private string _itemNo;
        private bool _isClockIn;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            ShowFragment();
        }

        public override void Finish()
        {
            // base.Finish comes first so that the slide-out transition set afterwards applies to
            // this exit.
            base.Finish();
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // A missing or unknown type name falls back to MaintenanceItemType.Default. For
            // example, "CostCode" parses to CostCode.
            if (Enum.TryParse(this.Intent.GetStringExtra(IntentExtra.MaintenanceItemType.ToString()), out MaintenanceItemType itemType))
            {
                _itemType = itemType;
            }
            else
            {
                _itemType = MaintenanceItemType.Default;
            }

            // These three are null when absent and are passed to the fragment as they are.
            _jobNo = this.Intent.GetStringExtra(IntentExtra.JobNo.ToString());
            _phaseNo = this.Intent.GetStringExtra(IntentExtra.PhaseNo.ToString());
            _itemNo = this.Intent.GetStringExtra(IntentExtra.ItemNo.ToString());
            // An absent flag reads as false.
            _isClockIn = Intent.GetBooleanExtra(IntentExtra.IsClockIn.ToString(), false);
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // The handlers are attached both to a new fragment and to one restored after
            // recreation.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(MaintenanceItemListFragment)) as MaintenanceItemListFragment;

            if (_fragment == null)
            {
                _fragment = MaintenanceItemListFragment.NewInstance(_itemType, _jobNo, _phaseNo, _itemNo, _isClockIn);

                // FindFragmentByTag above searches for this class-name tag, so the two must stay
                // identical.
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(MaintenanceItemListFragment)).Commit();
            }

            _fragment.OnItemClicked += delegate (object sender, ItemListViewModel args)
            {
                Intent intent = new Intent();

                // Serialized with Json.NET. The caller reads it under the SelectedItem key and
                // deserializes it as ItemListViewModel.
                intent.PutExtra(IntentExtra.SelectedItem.ToString(), JsonConvert.SerializeObject(args));
                SetResult(Result.Ok, intent);
                Finish();
            };

            _fragment.OnCancelClick += delegate (object sender, EventArgs args)
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Extra keys are the members' ToString names, so renaming a member breaks callers that
        /// still pass the old key.
        /// </summary>
        public enum IntentExtra
        {
            MaintenanceItemType,
            JobNo,
            PhaseNo,
            IsClockIn,
            SelectedItem,
            ItemNo
        }

        #endregion
    }
}
