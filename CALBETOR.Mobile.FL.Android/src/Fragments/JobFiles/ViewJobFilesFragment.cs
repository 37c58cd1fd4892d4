/*
 * Shows one job's images in two groups, pending ones stored locally and synced ones on the server,
 * and lets the user add, upload and open them. The job arrives as JSON in the fragment arguments,
 * and its job number keys every service call. ReloadImagesAsync refills the two lists the adapter
 * was built on; it runs on first load, after AddJobFilesActivity returns Ok, after a pending sync
 * and on swipe refresh. Adapter events drive the sync, which needs a network, and the download,
 * which needs storage permission and then offers the file to an app chooser.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.JobFiles;
using CALBETOR.Mobile.FL.Android.Adapters.JobFiles;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Services.JobFiles;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.JobFiles
{
    public class ViewJobFilesFragment : BaseFragment
    {
        private enum ArgumentKeys
        {
            Job
        }

        private enum RequestCode
        {
            AddFile
        }

        private FloatingActionButton _addButton;
        private ExpandableListView _expandableListView;
        private SwipeRefreshLayout _swipeRefreshLayout;
        private ViewJobFilesExpandableAdapter _adapter;
        private List<ImageDetail> _pendingImages;
        private List<ImageDetail> _syncedImages;
        private Jobs _job;
        private bool _isPageDataLoaded;

        [ServiceDependency]
        private IJobFilesService _jobFilesService;
        [ServiceDependency]
        private IPermissionService _permissionService;
        [ServiceDependency]
        private INetworkService _networkService;

        /// <summary>
        /// The job is carried as JSON in the arguments so it survives recreation of the fragment.
        /// </summary>
        public static ViewJobFilesFragment NewInstance(Jobs job)
        {
            var fragment = new ViewJobFilesFragment
            {
                RetainInstance = true,
            };

            var args = new Bundle();
            args.PutString(ArgumentKeys.Job.ToString(), JsonConvert.SerializeObject(job));
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With no job argument an empty job is used, so later calls get that object's default
            // job number.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.Job.ToString())))
            {
                _job = JsonConvert.DeserializeObject<Jobs>(Arguments.GetString(ArgumentKeys.Job.ToString()));
            }
            else
            {
                _job = new Jobs();
            }

            _pendingImages = new List<ImageDetail>();
            _syncedImages = new List<ImageDetail>();

            _adapter = new ViewJobFilesExpandableAdapter(Context.ApplicationContext, _pendingImages, _syncedImages);
            _adapter.OnDownloadClick += Adapter_OnDownloadClick;
            _adapter.OnSyncPendingClick += Adapter_OnSyncPendingClick;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Results are handed to the permission service, which issued the storage request made
            // in Adapter_OnDownloadClick.
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_view_job_files, container, false);

            return CreateViewSwitcher(view);
        }

        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Views are wired before the load here, so the empty-list text and list are in place
            // while the spinner shows.
            SetViews(view);

            // The first creation of this instance loads, also on a restore after the process was
            // recreated; otherwise the retained instance still holds its lists and progress state.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                _isPageDataLoaded = true;
                await LoadAsync(async () =>
                {
                    await ReloadImagesAsync();
                });
            }
        }

        public async override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only an Ok result from the add-file activity reloads; a cancelled add leaves the
            // lists untouched.
            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.AddFile:
                        await LoadAsync(async () =>
                        {
                            await ReloadImagesAsync();
                        });
                        break;
                }
            }
        }


        private async Task ReloadImagesAsync()
        {
            // Both lists are fetched before either is cleared, so if a fetch throws the lists
            // shown keep their old contents.
            var pending = await _jobFilesService.GetPendingImagesAsync(_job.job_no);
            var synced = await _jobFilesService.GetThumbnailImagesAsync(_job.job_no);

            _pendingImages.Clear();
            // The lists are refilled in place because the adapter holds these same instances.
            _pendingImages.AddRange(pending);

            _syncedImages.Clear();
            _syncedImages.AddRange(synced);

            _adapter.NotifyDataSetChanged();
        }

        private void SetViews(View view)
        {
            _addButton = view.FindViewById<FloatingActionButton>(Resource.Id.fragment_view_job_files_add_button);
            _expandableListView = view.FindViewById<ExpandableListView>(Resource.Id.fragment_view_job_files_expandable_list_view);
            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.fragment_view_job_files_swipe_refresh_layout);
            _expandableListView.EmptyView = view.FindViewById<TextView>(Resource.Id.fragment_view_job_files_empty_list_text_view);

            _addButton.Click += AddButton_Click;
            // Swipe refresh reloads without LoadAsync, so the content stays visible under the
            // refresh indicator instead of the spinner.
            _swipeRefreshLayout.Refresh += async (sender, args) =>
            {
                try
                {
                    await ReloadImagesAsync();
                }
                catch (Exception)
                {
                    // A failed reload leaves the shown lists as they were.
                }
                finally
                {
                    // The indicator is stopped whether the reload succeeded or not.
                    _swipeRefreshLayout.Refreshing = false;
                }
            };

            _expandableListView.SetAdapter(_adapter);
            _expandableListView.SetOnChildClickListener(_adapter);
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            var dialogFragment = AddFileDialogFragment.NewInstance();
            dialogFragment.OnOptionClick += (s, args) =>
            {
                // The option is matched to CaptureType by its text; one that parses to no member
                // opens nothing.
                if (Enum.TryParse(args.ToString(), out CaptureType capture))
                {
                    var intent = new Intent(Context, typeof(AddJobFilesActivity));
                    intent.PutExtra(AddJobFilesActivity.IntentExtra.CaptureType.ToString(), capture.ToString());
                    intent.PutExtra(AddJobFilesActivity.IntentExtra.Job.ToString(), JsonConvert.SerializeObject(_job));
                    // The AddFile request code lets OnActivityResult reload the lists when the add
                    // activity returns Ok.
                    StartActivityForResult(intent, (int)RequestCode.AddFile);
                }
            };
            dialogFragment.Show(FragmentManager, GetString(Resource.String.Gallery));
        }

        private async void Adapter_OnSyncPendingClick(object sender, EventArgs e)
        {
            // Without a connection nothing is uploaded and only the unavailable message is shown.
            if (_networkService.IsConnected())
            {
                await LoadAsync(async () =>
                {
                    // Pending images that hold only Base64 text get their bytes decoded first;
                    // images that already have bytes, or have neither, are left as they are.
                    foreach (var image in
                        _pendingImages.Where(image => image.FileData == null && !string.IsNullOrEmpty(image.ImageBase64)))
                    {
                        image.FileData = Convert.FromBase64String(image.ImageBase64);
                    }

                    // The whole pending list is saved, then reloaded so uploaded images move from
                    // the pending group to the synced group before the success toast.
                    await _jobFilesService.SaveImagesAsync(_pendingImages);

                    await ReloadImagesAsync();

                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.job_files_sync_successfully, ToastLength.Long).Show();
                });
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.network_unavailable, ToastLength.Long).Show();
            }
        }

        private async void Adapter_OnDownloadClick(object sender, ImageDetail file)
        {
            await LoadAsync(async () =>
            {
                var permissionStatus = await _permissionService.CheckPermissionStatusAsync(this, global::Android.Manifest.Permission.WriteExternalStorage);
                var isGranted = permissionStatus == PermissionStatus.Granted;

                // Permission is requested only when the check did not report Granted, and the
                // request's answer decides the rest.
                if (!isGranted)
                {
                    permissionStatus = await _permissionService.RequestPermissionAsync(this, global::Android.Manifest.Permission.WriteExternalStorage, PermissionRequestCode.Storage);
                    isGranted = permissionStatus == PermissionStatus.Granted;
                }

                if (isGranted)
                {
                    // Bytes already held in memory are used as they are; otherwise the image is
                    // fetched by ID and document type, which must have a value here.
                    var localData = file.FileData != null ? file : await _jobFilesService.GetImageAsync(file.ID, file.DocumentType.Value);
                    // The file name and caption come from the tapped item, while the bytes may
                    // come from the fetched copy.
                    var uri = await ImageUtils.DownloadFileAsync(Context, file.NameOf, localData.FileData, file.Caption);

                    if (uri != null)
                    {
                        var intent = new Intent();
                        intent.SetAction(Intent.ActionView);
                        // The viewer app gets read access to the written file's URI, with its type
                        // taken from that URI.
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        intent.SetDataAndType(uri, ImageUtils.GetMimeType(Context, uri));
                        intent.PutExtra(Intent.ExtraStream, uri);
                        StartActivity(Intent.CreateChooser(intent, "Open With"));
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_open_file, ToastLength.Long).Show();
                    }
                }
                else
                {
                    // When permission is still not granted, the dialog shown is tied to the
                    // storage request code instead of a download.
                    PermissionSettingsDialogFragment.NewInstance(PermissionRequestCode.Storage).Show(FragmentManager, nameof(PermissionSettingsDialogFragment));
                }
            });
        }
    }
}
