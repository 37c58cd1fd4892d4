/*
 * Lets the user collect images for one job from the camera or the gallery, review them in a list,
 * and save them against the job. NewInstance stores the job as JSON and the capture type by name
 * in the arguments, and OnCreate reads them back. On first view creation the chosen capture starts
 * at once. OnActivityResult receives the photo or the picked images, compresses each into an
 * AddJobFileItemViewModel and inserts it at the top of _files, the list the adapter was built
 * with. Saving sends each item to the job files service in turn, then raises OnSaveClick for the
 * host.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.JobFiles;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.JobFiles;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using CALBETOR.Mobile.FL.Android.ViewModels.JobFiles;
using CALBETOR.Mobile.FL.CrossPlatform.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Fragments.JobFiles
{
    public class AddJobFilesFragment : BaseFragment
    {
        #region Private Enumerations
        /// <summary>
        /// The member names, through ToString, are the argument bundle keys that NewInstance writes
        /// and OnCreate reads.
        /// </summary>
        private enum ArgumentKeys
        {
            Job,
            CaptureType
        }

        /// <summary>
        /// Cast to int as the request codes for StartActivityForResult: Camera is 0 and Gallery is
        /// 1. OnActivityResult matches on the same casts.
        /// </summary>
        private enum RequestCode
        {
            Camera,
            Gallery
        }
        #endregion

        #region Private Fields
        private RecyclerView _recyclerView;
        private Button _saveButton;
        private Button _cancelButton;
        private Button _addFileButton;

        private AddJobFilesAdapter _adapter;

        /// <summary>
        /// Pending items, newest first. This list was handed to the adapter, so every insert or
        /// removal here is followed by a Notify call with the same position.
        /// </summary>
        private List<AddJobFileItemViewModel> _files;
        private Jobs _job;
        private CaptureType _captureType;

        /// <summary>
        /// MediaStore entry that the camera app writes the photo into. It is set just before the
        /// camera launches, then read and cleared in HandleCameraResponseAsync.
        /// </summary>
        private global::Android.Net.Uri _tempFileUri;

        [ServiceDependency]
        private IJobFilesService _jobFilesService;
        [ServiceDependency]
        private IPermissionService _permissionService;
        #endregion

        #region Public Events
        public event EventHandler OnCancelClick;
        public event EventHandler OnSaveClick;
        #endregion

        #region Public Methods
        /// <summary>
        /// The job travels as a JSON string and the capture type as its enum name, the two forms
        /// OnCreate parses back.
        /// </summary>
        public static AddJobFilesFragment NewInstance(Jobs job, CaptureType captureType)
        {
            Bundle bundle = new Bundle();
            bundle.PutString(ArgumentKeys.Job.ToString(), JsonConvert.SerializeObject(job));
            bundle.PutString(ArgumentKeys.CaptureType.ToString(), captureType.ToString());

            return new AddJobFilesFragment { RetainInstance = true,
                Arguments = bundle
            };
        }
        #endregion

        #region Public Implemented Methods
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing or empty job argument gives a new empty Jobs, so _job is never null.
            // Later, SaveButton_Click reads its job_no.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.Job.ToString())))
            {
                _job = JsonConvert.DeserializeObject<Jobs>(Arguments.GetString(ArgumentKeys.Job.ToString()));
            }
            else
            {
                _job = new Jobs();
            }

            // A capture type that fails to parse falls back to Camera.
            if (Enum.TryParse(Arguments.GetString(ArgumentKeys.CaptureType.ToString()), out CaptureType captureType))
            {
                _captureType = captureType;
            }
            else
            {
                _captureType = CaptureType.Camera;
            }

            // The fragment is retained, so OnCreate runs once per instance and the list and
            // adapter survive configuration changes. Views are rebound to them in OnViewCreated.
            _files = new List<AddJobFileItemViewModel>();

            _adapter = new AddJobFilesAdapter(_files);
            _adapter.OnDeleteClick += Adapter_OnDeleteClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_add_job_files, container, false);
            View viewSwitcher = CreateViewSwitcher(view);

            return viewSwitcher;
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // The capture starts only on first creation. On a restored view it would open the
            // camera or gallery a second time.
            if (savedInstanceState == null)
            {
                switch (_captureType)
                {
                    case CaptureType.Camera:
                        {
                            await CreateFileFromCameraAsync();
                        }
                        break;

                    case CaptureType.Gallery:
                        {
                            SelectFileFromGallery();
                        }
                        break;
                }
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only Ok and Canceled results are acted on, and the request code chooses the handler.
            // Each handler runs inside the base class's LoadAsync.
            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.Camera:
                        {
                            await LoadAsync(async () =>
                            {
                                await HandleCameraResponseAsync();
                            });
                        }
                        break;

                    case (int)RequestCode.Gallery:
                        {
                            await LoadAsync(async () =>
                            {
                                await HandleGalleryResponseAsync(data);
                            });
                        }
                        break;
                }
            }
            else if (resultCode == (int)Result.Canceled && !_files.Any())
            {
                // Cancelling while nothing has been collected, as with the capture launched on
                // first display, closes the screen. Cancelling a later add keeps the existing
                // list.
                OnCancelClick?.Invoke(this, EventArgs.Empty);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Passes the result on to the permission service, which made the storage request in
            // CreateFileFromCameraAsync.
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        #endregion

        #region Private Methods
        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _saveButton = view.FindViewById<Button>(Resource.Id.button_save);
            _cancelButton = view.FindViewById<Button>(Resource.Id.button_cancel);
            _addFileButton = view.FindViewById<Button>(Resource.Id.button_addFile);

            _saveButton.Click += SaveButton_Click;
            _cancelButton.Click += CancelButton_Click;
            _addFileButton.Click += AddFileButton_Click;

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);
        }

        private void AddFileButton_Click(object sender, EventArgs e)
        {
            AddFileDialogFragment dialog = AddFileDialogFragment.NewInstance();
            dialog.OnOptionClick += async (s, args) => { 
                // The dialog reports a position, so args.ToString() gives a numeric string such as
                // "1". Enum.TryParse accepts numeric strings, which makes position n the
                // CaptureType whose value is n. A number with no named member still parses but
                // matches neither case, so nothing happens.
                if (Enum.TryParse(args.ToString(), out CaptureType captureType))
                {
                    switch (captureType)
                    {
                        case CaptureType.Camera:
                            {
                                await CreateFileFromCameraAsync();
                            }
                            break;

                        case CaptureType.Gallery:
                            {
                                SelectFileFromGallery();
                            }
                            break;
                    }
                }
            };

            dialog.Show(FragmentManager, GetString(Resource.String.fragment_tag_add_file_dialog));
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(this, EventArgs.Empty);
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // With no items collected, nothing is saved and only a validation toast is shown.
            if (_files.Any())
            {
                await LoadAsync(async () =>
                {
                    // Each item is saved by its own SaveImagesAsync call, in list order. If one
                    // call throws, the items before it are already saved, and the rest of the
                    // lambda, including OnSaveClick and the success toast, does not run.
                    foreach (AddJobFileItemViewModel file in _files)
                    {
                        // The record is joined to the job by job_no. Size is the length of the
                        // compressed byte array, and the capture time is used for both creation
                        // and modification.
                        await _jobFilesService.SaveImagesAsync(new List<ImageDetail>() {
                            new ImageDetail
                            {
                                Caption = file.Caption,
                                CreateDate = file.CreatedDateTime,
                                DocumentType = (int)AppConfigurationFL.DocumentType.Image,
                                JoinKeyType = AppConfigurationFL.IMAGE_RECORD_TYPE_FIELD_LOG,
                                JoinKeyValue = _job.job_no,
                                ModifiedOn = file.CreatedDateTime,
                                NameOf = file.FileName,
                                Size = file.Data.Length,
                                FileData = file.Data
                            }
                        });
                    }

                    OnSaveClick?.Invoke(this, EventArgs.Empty);
                    Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.add_job_files_save_success), ToastLength.Long).Show();
                });
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.add_job_files_save_validation_fail), ToastLength.Long).Show();
            }
        }

        private async System.Threading.Tasks.Task CreateFileFromCameraAsync()
        {
            // Storage write permission is needed before creating the MediaStore entry. If it is
            // already granted, no request is made. If the request is denied, a dialog pointing to
            // the permission settings is shown instead.
            var storagePermissionStatus = await _permissionService.CheckPermissionStatusAsync(this, Manifest.Permission.WriteExternalStorage);
            if (storagePermissionStatus == PermissionStatus.Granted ||
                await _permissionService.RequestPermissionAsync(this, Manifest.Permission.WriteExternalStorage, PermissionRequestCode.Storage) == PermissionStatus.Granted)
            {
                // Checks that some installed app can handle an image capture intent. Without one,
                // StartActivityForResult would have nothing to launch.
                if (DeviceHasCamera())
                {
                    ContentValues values = new ContentValues();
                    values.Put(MediaStore.Images.ImageColumns.Title, GetString(Resource.String.add_job_files_temp_title));
                    values.Put(MediaStore.Images.ImageColumns.Description, GetString(Resource.String.add_job_files_temp_description));
                    // Insert creates an image row and returns its content URI. The camera writes
                    // the photo there through ExtraOutput, so the result handler reads
                    // _tempFileUri rather than the returned intent.
                    _tempFileUri = Context.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);

                    Intent intent = new Intent(MediaStore.ActionImageCapture);
                    intent.PutExtra(MediaStore.ExtraOutput, _tempFileUri);

                    StartActivityForResult(intent, (int)RequestCode.Camera);
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, GetString(Resource.String.add_job_files_no_camera_message), ToastLength.Long).Show();
                }
            }
            else
            {
                PermissionSettingsDialogFragment.NewInstance(PermissionRequestCode.Storage).Show(FragmentManager, GetString(Resource.String.fragment_tag_permission_settings_dialog));
            }
        }

        private void SelectFileFromGallery()
        {
            // The request asks for local JPEG or PNG images, with multiple selection allowed.
            // SetAction repeats the action already given to the constructor.
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraMimeTypes, new string[]
            {
                "image/jpeg",
                "image/png",
                "image/jpg"
            });
            intent.PutExtra(Intent.ExtraLocalOnly, true);
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            intent.SetAction(Intent.ActionGetContent);

            StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), (int)RequestCode.Gallery);
        }

        private async System.Threading.Tasks.Task HandleGalleryResponseAsync(Intent data)
        {
            // Multiple selections arrive in ClipData and a single pick arrives in Data; ClipData
            // is checked first.
            // A file that does not decode as an image has no data and is left out.
            if (data.ClipData != null)
            {
                var insertedCount = 0;
                for (int i = 0; i < data.ClipData.ItemCount; i++)
                {
                    // Each item is inserted at the top, so picked images appear in reverse order
                    // and the inserted range starts at 0.
                    var file = await ConvertUriToFileAsync(data.ClipData.GetItemAt(i).Uri);
                    if (file.Data != null)
                    {
                        _files.Insert(0, file);
                        insertedCount++;
                    }
                }

                // One notification covers the whole batch. Because every insert went to position
                // 0, the new items fill positions 0 to insertedCount - 1. For example, picking A,
                // B and C gives C, B, A ahead of the older items.
                _adapter.NotifyItemRangeInserted(0, insertedCount);
                _recyclerView.ScrollToPosition(0);
            }
            else if (data.Data != null)
            {
                var file = await ConvertUriToFileAsync(data.Data);
                if (file.Data != null)
                {
                    _files.Insert(0, file);
                    _adapter.NotifyItemInserted(0);
                    _recyclerView.ScrollToPosition(0);
                }
            }
        }

        private async System.Threading.Tasks.Task HandleCameraResponseAsync()
        {
            if (_tempFileUri != null)
            {
                if (Context != null)
                {
                    // The broadcast asks the media scanner to index the new photo. It is skipped
                    // when the fragment has no Context.
                    Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                    mediaScanIntent.SetData(_tempFileUri);
                    Context.SendBroadcast(mediaScanIntent);
                }

                // A photo that does not decode as an image has no data and is left out.
                var file = await ConvertUriToFileAsync(_tempFileUri);
                if (file.Data != null)
                {
                    _files.Insert(0, file);
                    _adapter.NotifyItemInserted(0);
                    _recyclerView.ScrollToPosition(0);
                }

                // Cleared once handled, even when the photo was left out, so a later camera result
                // without a new entry does nothing.
                _tempFileUri = null;
            }
        }

        private async System.Threading.Tasks.Task<AddJobFileItemViewModel> ConvertUriToFileAsync(global::Android.Net.Uri uri)
        {
            // Callers treat a null byte array in the returned item as an image that could not be
            // read. The extension is looked up from the same URI.
            byte[] data = await ImageUtils.CompressImageBytesAsync(uri, 4000000);

            return new AddJobFileItemViewModel(data, ImageUtils.GetExtension(Context, uri));
        }

        private bool DeviceHasCamera()
        {
            // MatchDefaultOnly counts only activities that accept intents in the default category,
            // which are the ones StartActivityForResult can launch.
            IList<ResolveInfo> availableActivities = Context.PackageManager.QueryIntentActivities(new Intent(MediaStore.ActionImageCapture), PackageInfoFlags.MatchDefaultOnly);

            return availableActivities != null && availableActivities.Any();
        }

        private void Adapter_OnDeleteClick(object sender, int position)
        {
            // The position comes from the adapter. Removing by the same index from the list and
            // from the adapter keeps the two in step.
            _files.RemoveAt(position);
            _adapter.NotifyItemRemoved(position);
        }
        #endregion
    }
}
