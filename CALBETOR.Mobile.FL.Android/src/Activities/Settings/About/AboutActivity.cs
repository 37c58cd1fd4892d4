/*
 * Shows the app version and a list of release notes read from an assets folder whose name comes
 * from the ReleaseNotes string resource. LoadReleaseNotes must run before SetViews, because the
 * adapter is built over _releaseNotes. A tap on a row reads that file from the same folder and
 * shows its text in a dialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Adapters.Settings;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.AppInformation;
using CALBETOR.Mobile.FL.Android.ViewModels.About;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Settings.About
{
    /// <summary>
    /// The app's version and its release notes, one text file per release in the app's assets;
    /// a tapped release shows its notes.
    /// </summary>
    [Activity(Label = "About")]
    public class AboutActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private TextView _versionTextView;
        private RecyclerView _recyclerView;
        private ReleaseNotesListAdapter _adapter;
        private List<ReleaseNotesViewModel> _releaseNotes;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityAbout);
            LoadReleaseNotes();
            SetViews();
            SetToolbar(_toolbar, Title);
        }

        #endregion

        #region Private Methods

        private void LoadReleaseNotes()
        {
            // Newest first: the file names carry the version, e.g. "Release-2_1_0.txt".
            _releaseNotes = (Assets.List(GetString(Resource.String.ReleaseNotes)) ?? new string[0])
                .Where(x => x.EndsWith(".txt"))
                .OrderByDescending(x => x)
                .Select(x => new ReleaseNotesViewModel(x))
                .ToList();
        }

        private void SetViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _versionTextView = FindViewById<TextView>(Resource.Id.textViewAboutVersion);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewReleaseNotes);

            // The version comes from a new AppInformationService instance rather than an injected
            // service.
            _versionTextView.Text = GetString(Resource.String.about_version, new AppInformationService().VersionName);

            _adapter = new ReleaseNotesListAdapter(this, _releaseNotes);
            _adapter.OnItemClick += Adapter_OnItemClick;

            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);
        }

        private void Adapter_OnItemClick(object sender, ReleaseNotesViewModel releaseNote)
        {
            string notes;

            // The path joins the folder name with the file name held by the view model; the reader
            // and its stream are closed once the text is read.
            using (var reader = new StreamReader(Assets.Open(Path.Combine(GetString(Resource.String.ReleaseNotes), releaseNote.FileName))))
            {
                notes = reader.ReadToEnd();
            }

            var dialog = GenericDialogFragment.NewInstance(releaseNote.Title, notes, GetString(Resource.String.ok_button_text));
            // The dialog is tagged with the view model's type name.
            dialog.Show(SupportFragmentManager, nameof(ReleaseNotesViewModel));
        }

        #endregion
    }
}
