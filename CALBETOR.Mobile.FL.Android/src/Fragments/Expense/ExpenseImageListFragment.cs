/*
 * Lets the user build the image list for an expense and returns it to the calling activity. An
 * incoming list arrives as JSON in the arguments and is loaded into the view model after the SAS
 * object is fetched. New images come from AddImagesActivity, which is started from the add-file
 * dialog, and its JSON result is appended in OnActivityResult. Delete, download and open-for-edit
 * act on the adapter position of a row. Finish sends back the complete list, deletion marks
 * included, but only while at most ten images are not deleted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.Adapters.Expense;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.JobFiles;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Shared;
using CALBETOR.Mobile.FL.Resx;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ExpenseImageListFragment : BaseFragment
    {
        private RecyclerView _recyclerView;

        private FloatingActionButton _finishButton;

        private FloatingActionButton _addFileButton;

        private ExpenseImageListAdapter _adapter;

        private SwipeRefreshLayout _swipeRefreshLayout;

        private AddExpenseImageListViewModel _viewModel;
        /// <summary>
        /// Set before loading begins, so a later OnViewCreated on this retained instance skips the
        /// load.
        /// </summary>
        private bool _isPageDataLoaded;

        [ServiceDependency]
        private IExpenseService _expenseService;

        [ServiceDependency]
        private INetworkService _networkService;

        [ServiceDependency]
        private IPermissionService _permissionService;

        public enum RequestCode
        {
            Attachment,
            Gallery,
            Camera,
            AddFile,
            EditImage,
        }

        public enum ArgumentsKey
        {
            TimecardImageList,
        }

        public static ExpenseImageListFragment NewInstance(List<TimecardImage> timecardImageList)
        {
            // RetainInstance keeps this object, with its flag and view model reference, across
            // configuration changes.
            var fragment = new ExpenseImageListFragment { RetainInstance = true };

            var bundle = new Bundle();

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

            // The factory supplies the expense service, and the provider scopes the view model to
            // this fragment.
            _viewModel = ViewModelProviders.Of(this, new ExpenseImageViewModelFactory(_expenseService)).Get(Java.Lang.Class.FromType(typeof(AddExpenseImageListViewModel))) as AddExpenseImageListViewModel;

            _adapter = new ExpenseImageListAdapter(Context.ApplicationContext, _viewModel);
            // Each adapter event reports the adapter position of a row, and the handlers pass that
            // index straight to the view model.
            _adapter.OnDeleteClick += OnDeleteClick;
            _adapter.OnDownloadClick += OnDownloadClick;
            _adapter.OnItemClick += OnItemClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.RecyclerViewWithRefresh, container, attachToRoot: false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // Also loads on a restore after the process was recreated, when this instance has
            // not loaded yet.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                _isPageDataLoaded = true;
                // The SAS object is fetched only when a list was passed in, so a fragment started
                // with no list has no SAS object loaded.
                if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentsKey.TimecardImageList.ToString())))
                {
                    await LoadAsync(async () =>
                    {
                        await LoadSasToken();

                        var timecardImageList = JsonConvert.DeserializeObject<List<TimecardImage>>(Arguments.GetString(ArgumentsKey.TimecardImageList.ToString()));
                        _viewModel.SetTimecardImageList(timecardImageList);
                    });
                }

                // Runs after the awaited load finishes, or at once when there is no list, so the
                // RecyclerView shows whatever the view model now holds.
                _adapter.NotifyDataSetChanged();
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

            _finishButton.Click += OnFinishButton_Click;
            _addFileButton.Click += OnAddFileButton_Click;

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

        private void OnItemClick(object sender, int e)
        {
            // If no image is found at the index, EditImageActivity still starts, but with no
            // extras.
            var timecardImage = _viewModel.GetActiveTcImageAtIndex(e);
            var intent = new Intent(Context, typeof(EditImageActivity));

            if (timecardImage != null)
            {
                intent.PutExtra(EditImageActivity.IntentExtra.TimecardImage.ToString(), JsonConvert.SerializeObject(timecardImage));
                intent.PutExtra(EditImageActivity.IntentExtra.SasToken.ToString(), _viewModel.GetSasToken());
            }

            StartActivityForResult(intent, (int)RequestCode.EditImage);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        private void OnAddFileButton_Click(object sender, EventArgs e)
        {
            // The connection is checked before the dialog is shown, so offline users get a toast
            // and the dialog never opens.
            if (_networkService.IsConnected())
            {
                AddFileDialogFragment addFileDialog = AddFileDialogFragment.NewInstance();
                addFileDialog.OnOptionClick += async (object s, int args) =>
                {
                    // The option index is turned into text and parsed, and Enum.TryParse accepts
                    // any integer string. For example, option 1 gives "1", which becomes the
                    // CaptureType member whose value is 1.
                    if (System.Enum.TryParse(args.ToString(), out CaptureType captureType))
                    {
                        //create an intent to start another activity for result
                        var intent = new Intent(Context, typeof(AddImagesActivity));

                        // The capture type is sent as its member name, and the list that comes
                        // back is read in HandleNewImages.
                        intent.PutExtra(AddImagesActivity.IntentExtra.CaptureType.ToString(), captureType.ToString());
                        StartActivityForResult(intent, (int)RequestCode.AddFile);
                    }
                };

                addFileDialog.Show(FragmentManager, GetString(Resource.String.ExpenseImageListLayout_AddDialog_Title));
            }
            else
            {
                Toast.MakeText(Context, Resource.String.AddFile_NoNetworkConnectionErrorMessage, ToastLength.Short).Show();
            }
        }

        private void OnFinishButton_Click(object sender, EventArgs e)
        {
            // Only images not marked deleted count toward the limit. For example, 12 images with 3
            // marked deleted gives 9, which passes, while 11 active images are refused.
            if (_viewModel.GetCompleteTimecardImageList().Count(x => !x.IsDeleted) <= 10)
            {
                var intent = new Intent();
                // The complete list is sent back, including entries with IsDeleted set, so the
                // caller receives the deletion marks as well.
                intent.PutExtra(AddImagesActivity.IntentExtra.TimecardImageList.ToString(), JsonConvert.SerializeObject(_viewModel.GetCompleteTimecardImageList()));
                Activity.SetResult(Result.Ok, intent);
                Activity.Finish();
            }
            else
            {
                Toast.MakeText(Context, "There is a ten image limit per expense, please remove excess images. ", ToastLength.Long).Show();
            }
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only successful AddFile results are handled. Cancelled results and EditImage results
            // fall through with no change to the list.
            if (resultCode == (int)Result.Ok && requestCode == (int)RequestCode.AddFile)
            {
                HandleNewImages(data);
            }
        }

        //Download
        private async void OnDownloadClick(object sender, int e)
        {
            // The image is looked up before the network check. If it is null, the permission
            // prompt can still appear, but no download starts.
            var tcImageToDownload = _viewModel.GetActiveTcImageAtIndex(e);

            if (_networkService.IsConnected())
            {
                //Check to see if user has allowed permission to write to device memory
                var permissionCheck = await _permissionService.CheckPermissionStatusAsync(this, global::Android.Manifest.Permission.WriteExternalStorage) == PermissionStatus.Granted;
                //If permission has not been given, request permission
                if (!(permissionCheck))
                {
                    permissionCheck = await _permissionService.RequestPermissionAsync(this, global::Android.Manifest.Permission.WriteExternalStorage, PermissionRequestCode.Storage) == PermissionStatus.Granted;
                }

                if (permissionCheck && tcImageToDownload != null)
                {
                    await LoadAsync(async () =>
                    {
                        // The download runs inside LoadAsync, and its boolean result picks the
                        // success or the error toast.
                        var downloadSuccess = await _viewModel.DownloadImage(tcImageToDownload);

                        if (downloadSuccess)
                        {
                            Toast.MakeText(Context, Resource.String.ExpenseImageList_DownloadSuccessMessage, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(Context, Resource.String.ExpenseImageList_DownloadErrorMessage, ToastLength.Long).Show();
                        }
                    });
                }
            }
            else
            {
                Toast.MakeText(Context, Resource.String.ServiceBase_NoNetworkConnectionErrorMessage, ToastLength.Short).Show();
            }
        }

        private void OnDeleteClick(object sender, int e)
        {
            // The view model is updated first and the adapter refreshed after it, because the
            // adapter takes its rows from the view model.
            _viewModel.DeleteImageAtIndex(e);
            _adapter.NotifyDataSetChanged();
        }

        private void HandleNewImages(Intent data)
        {
            // Reads the same extra key that OnFinishButton_Click writes, and expects a JSON list
            // of TimecardImage objects from an Ok AddFile result.
            var timecardImages = JsonConvert.DeserializeObject<List<TimecardImage>>(data.GetStringExtra(AddImagesActivity.IntentExtra.TimecardImageList.ToString()));

            // New images are appended to the current list rather than replacing it.
            _viewModel.AddToTimecardImageList(timecardImages);

            _adapter.NotifyDataSetChanged();
        }
    }
}
