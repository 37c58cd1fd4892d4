/*
 * Lets the user gather TimecardImage items from the camera or the gallery, shows them in a list,
 * and returns them to the host activity as JSON. NewInstance stores the capture type in the
 * arguments. OnCreate builds the view model and an adapter that reads the view model's list. On
 * first creation OnViewCreated opens that source, and each result comes back through
 * OnActivityResult into a handler that adds to the view model and refreshes the adapter. A camera
 * capture keeps its target URI in a field between launching the camera and receiving the result.
 * Save serializes the list into the activity result, and cancel raises OnCancelClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.Adapters.Expense;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Fragments.JobFiles;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class AddImagesFragment : BaseFragment
    {
        /// <summary>
        /// Names used as bundle keys through ToString, so each key string is the member name.
        /// </summary>
        enum ArgumentKeys
        {
            CaptureType
        }

        /// <summary>
        /// Their integer values, 0 and 1, are passed to StartActivityForResult and matched again in
        /// OnActivityResult.
        /// </summary>
        enum RequestCode
        {
            Camera,
            Gallery
        }

        /// <summary>
        /// Set through the ServiceDependency attribute; the expense service below is handed to the
        /// view model factory in OnCreate.
        /// </summary>
        [ServiceDependency]
        IPermissionService _permissionService;

        [ServiceDependency]
        IExpenseService _expenseService;

        RecyclerView _recyclerView;
        Button _saveButton;
        Button _cancelButton;
        Button _addFileButton;

        AddImagesAdapter _adapter;
        AddImageViewModel _viewModel;

        /// <summary>
        /// Points at the MediaStore entry the camera writes into; set before the camera launches
        /// and cleared once its result has been added, so null means no capture is pending.
        /// </summary>
        global::Android.Net.Uri _newCameraImageUri;

        /// <summary>
        /// Only assigned on first creation; a restored fragment does not read its arguments again.
        /// </summary>
        CaptureType _captureType;

        public event EventHandler OnCancelClick;
        public event EventHandler OnSaveClick;
        public event EventHandler OnDeleteCick;

        /// <summary>
        /// RetainInstance keeps this object across activity recreation, so the pending camera URI
        /// and capture type survive a rotation. The capture type travels as its enum name, for
        /// example "Gallery", and is parsed back in OnViewCreated.
        /// </summary>
        public static AddImagesFragment NewInstance(CaptureType captureType)
        {
            var fragment = new AddImagesFragment { RetainInstance = true };
            var bundle = new Bundle();
            bundle.PutString(ArgumentKeys.CaptureType.ToString(), captureType.ToString());
            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //setup viewmodel and adapter
            _viewModel = ViewModelProviders.Of(this, new AddImageViewModelFactory(_expenseService)).Get(Java.Lang.Class.FromType(typeof(AddImageViewModel))) as AddImageViewModel;

            // The adapter and this fragment share one view model, so any change to its list must
            // be followed by a Notify call on the adapter.
            _adapter = new AddImagesAdapter(Context.ApplicationContext, _viewModel);
            _adapter.OnDeleteClick += Adapter_OnDeleteClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the inflated view is returned wrapped rather than
            // added to the container here.
            View view = inflater.Inflate(Resource.Layout.add_images_fragment, container, false);

            // Wraps the view in a ViewSwitcher.
            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// The capture source is opened only when there is no saved state, so recreation does not
        /// launch the camera or picker again.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            if (savedInstanceState == null)
            {
                //Check for capture type selection
                CaptureType captureType;
                // A missing or unparseable argument falls back to the camera; for example
                // "Gallery" parses to Gallery, while null gives Camera.
                if (Enum.TryParse(Arguments.GetString(ArgumentKeys.CaptureType.ToString()), out captureType))
                {
                    _captureType = captureType;
                }
                else
                {
                    _captureType = CaptureType.Camera;
                }

                //Open capture source
                switch (_captureType)
                {
                    case CaptureType.Camera:
                        await CreateFileFromCameraAsync();
                        break;
                    case CaptureType.Gallery:
                        SelectFileFromGallery();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only Ok results are handled, each inside LoadAsync. A cancel leaves the fragment open if
        /// images already exist, and closes it only when the list is still empty. Any other result
        /// code is ignored.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == (int)global::Android.App.Result.Ok)
            {
                // An image that cannot be saved on the device is not added, and the user is told.
                try
                {
                    switch (requestCode)
                    {
                        case (int)RequestCode.Camera:
                            await LoadAsync(async () =>
                            {
                                await HandleCameraResponseAsync();
                            });
                            break;
                        case (int)RequestCode.Gallery:
                            await LoadAsync(async () =>
                            {
                                await HandleGalleryResponseAsync(data);
                            });
                            break;
                        default:
                            break;
                    }
                }
                catch (System.IO.IOException)
                {
                    // Raised for an IOException from either handler; the failed image is not added
                    // and the current list is kept.
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_open_file, ToastLength.Long).Show();
                }
            }
            else if (resultCode == (int)global::Android.App.Result.Canceled && !_viewModel.GetImageList().Any())
            {
                //If no images were captured, just cancel the current activity
                OnCancelClick?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Passed on so the permission service sees the outcome of requests it started for this
        /// fragment, such as the storage request in CreateFileFromCameraAsync.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Runs on each view creation, wiring the buttons and attaching the adapter built in
        /// OnCreate to the new RecyclerView.
        /// </summary>
        void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.add_images_fragment_recyclerview);
            _saveButton = view.FindViewById<Button>(Resource.Id.add_images_fragment_button_save);
            _cancelButton = view.FindViewById<Button>(Resource.Id.add_images_fragment_button_cancel);
            _addFileButton = view.FindViewById<Button>(Resource.Id.add_images_fragment_button_add_file);

            _saveButton.Click += SaveButton_Click;
            _cancelButton.Click += CancelButton_Click;
            _addFileButton.Click += AddFileButton_Click;

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, (int)Orientation.Vertical));
            _recyclerView.SetAdapter(_adapter);
        }

        /// <summary>
        /// The dialog's option argument is turned into text and parsed as a CaptureType; a value
        /// that does not parse does nothing.
        /// </summary>
        void AddFileButton_Click(object sender, EventArgs e)
        {
            var fragment = AddFileDialogFragment.NewInstance();
            fragment.OnOptionClick += async (s, args) =>
            {
                CaptureType captureType;
                if (Enum.TryParse(args.ToString(), out captureType))
                {
                    switch (captureType)
                    {
                        case CaptureType.Camera:
                            await CreateFileFromCameraAsync();
                            break;
                        case CaptureType.Gallery:
                            SelectFileFromGallery();
                            break;
                        default:
                            break;
                    }
                }
            };
            fragment.Show(FragmentManager, GetString(Resource.String.title_add_file));
        }

        void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The whole list goes back as one JSON string under the TimecardImageList extra, and the
        /// host activity is finished with Ok.
        /// </summary>
        void SaveButton_Click(object sender, EventArgs e)
        {
            var imageList = _viewModel.GetImageList();

            var resultIntent = new Intent();
            resultIntent.PutExtra(AddImagesActivity.IntentExtra.TimecardImageList.ToString(), JsonConvert.SerializeObject(imageList));

            Activity.SetResult(global::Android.App.Result.Ok, resultIntent);
            Activity.Finish();
        }

        /// <summary>
        /// Write storage permission is checked and, if missing, requested once. If it is still not
        /// granted, a settings dialog is shown instead of the camera. With permission, an empty
        /// MediaStore image entry is created and its URI passed as ExtraOutput, so the camera
        /// writes the photo there rather than returning it in the intent.
        /// </summary>
        async Task CreateFileFromCameraAsync()
        {
            var cameraStorageStatus = await _permissionService.CheckPermissionStatusAsync(this, Manifest.Permission.WriteExternalStorage);
            var cameraStorageResult = cameraStorageStatus == PermissionStatus.Granted;

            if (!cameraStorageResult)
            {
                var storageStatus = await _permissionService.RequestPermissionAsync(this, Manifest.Permission.WriteExternalStorage, PermissionRequestCode.Storage);
                cameraStorageResult = storageStatus == PermissionStatus.Granted;
            }

            if (cameraStorageResult)
            {
                if (DeviceHasCamera())
                {
                    //Set up media store info
                    var intentValues = new ContentValues();
                    intentValues.Put("title", GetString(Resource.String.hint_jpeg_title));
                    intentValues.Put("description", GetString(Resource.String.hint_jpeg_description));

                    // Stored before launch because the camera result does not carry this URI back;
                    // HandleCameraResponseAsync reads it from here.
                    _newCameraImageUri = Context.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, intentValues);
                    var intent = new Intent(MediaStore.ActionImageCapture);
                    intent.PutExtra(MediaStore.ExtraOutput, _newCameraImageUri);

                    StartActivityForResult(intent, (int)RequestCode.Camera);
                }
                else
                {
                    // Reached when no app can handle the capture intent, not only when the
                    // hardware lacks a camera.
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_no_camera_app, ToastLength.Long).Show();
                }
            }
            else
            {
                PermissionSettingsDialogFragment.NewInstance(PermissionRequestCode.Storage).Show(FragmentManager, GetString(Resource.String.title_media_permissions));
            }
        }

        /// <summary>
        /// The picker is limited to local images of the four listed MIME types, and multiple
        /// selection is allowed, so one result may carry several images.
        /// </summary>
        void SelectFileFromGallery()
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraMimeTypes, new[] { "image/bmp", "image/jpeg", "image/png", "image/jpg" });
            intent.PutExtra(Intent.ExtraLocalOnly, true);
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            intent.SetAction(Intent.ActionGetContent);

            StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), (int)RequestCode.Gallery);
        }

        /// <summary>
        /// The view model builds the list from every item in the result intent before it is added
        /// in one step; the view then scrolls to the first row.
        /// </summary>
        async Task HandleGalleryResponseAsync(Intent data)
        {
            List<TimecardImage> imageList = await _viewModel.CreateAzureImageList(Context, data);

            _viewModel.AddToImageList(imageList);
            _adapter.NotifyDataSetChanged();
            _recyclerView.ScrollToPosition(0);
        }

        /// <summary>
        /// Does nothing when no capture is pending. Clearing the URI at the end means a repeated
        /// result cannot add the same photo twice.
        /// </summary>
        async Task HandleCameraResponseAsync()
        {
            if (_newCameraImageUri != null)
            {
                //Force a scan to update the media store
                if (Context != null)
                {
                    // The scan broadcast makes the new file visible in the media store; it is
                    // skipped when the fragment has no context.
                    var mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                    mediaScanIntent.SetData(_newCameraImageUri);
                    Context.SendBroadcast(mediaScanIntent);
                }

                //Convert file and add to viewmodel
                var timecardImage = await _viewModel.CreateTcImageObject(Context, _newCameraImageUri);
                _viewModel.AddToImageList(new List<TimecardImage>() { timecardImage });

                _adapter.NotifyDataSetChanged();
                _newCameraImageUri = null;
            }
        }

        /// <summary>
        /// Asks the package manager for activities that can handle the image capture intent; a null
        /// or empty list means false.
        /// </summary>
        bool DeviceHasCamera()
        {
            var intent = new Intent(MediaStore.ActionImageCapture);
            var list = Context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);

            if (list != null)
            {
                return list.Any();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The adapter position is used as the view model index, and NotifyItemRemoved lets the
        /// rows after it shift up without a full refresh.
        /// </summary>
        void Adapter_OnDeleteClick(object sender, int position)
        {
            _viewModel.DeleteImageAtIndex(position);
            _adapter.NotifyItemRemoved(position);
        }
    }
}
