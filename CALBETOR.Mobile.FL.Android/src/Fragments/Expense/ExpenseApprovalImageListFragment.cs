/*
 * Shows a list of expense images for approval, where an image can be opened for editing but none
 * can be added or removed. NewInstance stores the image list as JSON in the fragment arguments.
 * OnCreate builds the view model and an adapter over it. OnViewCreated first fetches the SAS
 * object and then loads the list into the view model. Tapping an item sends the image JSON and the
 * SAS token to EditImageActivity. The finish button closes the host activity.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Arch.Lifecycle;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.Adapters.Expense;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ExpenseApprovalImageListFragment : BaseFragment
    {
        private RecyclerView _recyclerView;

        private FloatingActionButton _finishButton;

        private FloatingActionButton _addFileButton;

        private ExpenseImageListAdapter _adapter;

        private SwipeRefreshLayout _swipeRefreshLayout;

        private ExpenseApprovalImageListViewModel _viewModel;
        /// <summary>
        /// Set to true before the load is awaited, so a later OnViewCreated on this retained
        /// instance does not start a second load, even one that overlaps an unfinished load.
        /// </summary>
        private bool _isPageDataLoaded;

        [ServiceDependency]
        private IExpenseService _expenseService;

        [ServiceDependency]
        private IPermissionService _permissionService;

        public enum RequestCode
        {
            EditImage,
        }

        public enum ArgumentsKey
        {
            TimecardImageList,
        }

        public static ExpenseApprovalImageListFragment NewInstance(List<TimecardImage> timecardImageList)
        {
            // RetainInstance keeps this object, and with it _isPageDataLoaded and the view model
            // reference, across configuration changes.
            var fragment = new ExpenseApprovalImageListFragment { RetainInstance = true };

            var bundle = new Bundle();

            // With a null list no key is written, so the IsNullOrEmpty check in OnViewCreated
            // skips the list step, but the SAS object is still fetched.
            if (timecardImageList != null)
            {
                bundle.PutString(ArgumentsKey.TimecardImageList.ToString(), JsonConvert.SerializeObject(timecardImageList));
            }

            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The provider is scoped to this fragment, and the factory hands it the injected
            // expense service. The `as` cast yields null rather than throwing if the provider
            // returns a different type.
            _viewModel = ViewModelProviders.Of(this, new ExpenseApprovalImageListViewModelFactory(_expenseService)).Get(Java.Lang.Class.FromType(typeof(ExpenseApprovalImageListViewModel))) as ExpenseApprovalImageListViewModel;

            // The adapter is given the view model itself rather than a list, so every change to
            // the view model's list is followed by NotifyDataSetChanged.
            _adapter = new ExpenseImageListAdapter(Context.ApplicationContext, _viewModel);
            _adapter.OnItemClick += OnItemClick;
        }

        private void OnItemClick(object sender, int e)
        {
            // e is the adapter position of the tapped row. If no image is returned, the editor is
            // still started, but with no extras.
            var timecardImage = _viewModel.GetActiveTcImageAtIndex(e);
            var intent = new Intent(Context, typeof(EditImageActivity));

            if (timecardImage != null)
            {
                intent.PutExtra(EditImageActivity.IntentExtra.TimecardImage.ToString(), JsonConvert.SerializeObject(timecardImage));
                intent.PutExtra(EditImageActivity.IntentExtra.SasToken.ToString(), _viewModel.GetSasToken());
            }

            StartActivityForResult(intent, (int)RequestCode.EditImage);
            // Called after StartActivityForResult, so the slide-in animation applies to the
            // activity just launched.
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated without being attached to the container, because the fragment
            // manager attaches the view that is returned.
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.RecyclerViewWithRefresh, container, attachToRoot: false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // Loading runs on a fresh start, or on a restore when this instance has not loaded
            // yet, as after the process was recreated; after a rotation the retained view model
            // already holds the list.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                _isPageDataLoaded = true;
                await LoadAsync(async () =>
                {
                    // Awaited before the list is set, so the SAS token that GetSasToken hands to
                    // the editor is in place before any row can be tapped.
                    await _viewModel.SetSasObject();
    
                    if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentsKey.TimecardImageList.ToString())))
                    {
                        var timecardImageList = JsonConvert.DeserializeObject<List<TimecardImage>>(Arguments.GetString(ArgumentsKey.TimecardImageList.ToString()));
                        _viewModel.SetTimecardImageList(timecardImageList);
                        // Without this call the RecyclerView would keep showing the empty list it
                        // had before loading.
                        _adapter.NotifyDataSetChanged();
                    }
                });
            }
        }

        private async Task LoadSasToken()
        {
            await _viewModel.SetSasObject();
        }

        private void SetViews(View view)
        {
            _finishButton = view.FindViewById<FloatingActionButton>(Resource.Id.ListLayout_FinishButton);
            _addFileButton = view.FindViewById<FloatingActionButton>(Resource.Id.ListLayout_AddFileButton);
            // The add button in the shared layout is hidden, so this screen only lets the user
            // open images and finish.
            _addFileButton.Visibility = ViewStates.Gone;

            _finishButton.Click += OnFinishButton_Click;

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.ListLayout_RecyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);

            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.ListLayout_SwipeRefresh);
            // Pull-to-refresh only stops the spinner and reloads nothing.
            _swipeRefreshLayout.Refresh += async (sender, args) =>
            {
                _swipeRefreshLayout.Refreshing = false;
            };
        }

        private void OnFinishButton_Click(object sender, EventArgs e)
        {
            // No result intent is set before finishing, so this screen passes no data back to its
            // caller.
            Activity.Finish();
        }
    }
}
