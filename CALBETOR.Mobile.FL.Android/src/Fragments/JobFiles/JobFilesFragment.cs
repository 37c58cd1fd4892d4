/*
 * Lists all jobs together with the recently used ones in an expandable list that the search box
 * filters, and opens ViewJobFilesActivity for a tapped job. The fragment is retained, so the job
 * lists and the adapter built on them outlive configuration changes. Jobs are loaded once per
 * instance behind the base class spinner, and ReloadJobsAsync refills the lists in place so the
 * adapter keeps seeing the same list objects.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.JobFiles;
using CALBETOR.Mobile.FL.Android.Adapters.JobFiles;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.JobFiles
{
    public class JobFilesFragment : BaseFragment
    {
        private enum RequestCode
        {
            jobField
        }

        private SearchView _searchView;
        private Views.Common.ExpandableProgressableListView _expandableListView;

        private JobFilesListExpandableAdapter _expandableListAdapter;
        private List<Jobs> _jobs;
        private List<Jobs> _recentlyUsedJobs;
        private bool _isPageDataLoaded;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        public static JobFilesFragment NewInstance()
        {
            // Retaining the instance keeps the loaded jobs and the load flag across configuration
            // changes, which the check in OnViewCreated relies on.
            var fragment = new JobFilesFragment()
            {
                RetainInstance = true
            };

            var args = new Bundle();
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _jobs = new List<Jobs>();
            _recentlyUsedJobs = new List<Jobs>();

            // The adapter holds these exact list instances; ReloadJobsAsync clears and refills
            // them instead of replacing them, or the adapter would keep showing the old lists.
            _expandableListAdapter = new JobFilesListExpandableAdapter(Context.ApplicationContext, _jobs, _recentlyUsedJobs);
            _expandableListAdapter.OnItemClicked += (sender, args) =>
            {
                // The clicked item passed in the event arguments is sent as JSON under the Job
                // extra.
                var jsonString = JsonConvert.SerializeObject(args);

                var intent = new Intent(Context, typeof(ViewJobFilesActivity));
                intent.PutExtra(ViewJobFilesActivity.IntentExtra.Job.ToString(), jsonString);
                StartActivity(intent);
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_job_files, container, false);

            // The inflated layout becomes the content child of the base class switcher, which the
            // spinner from LoadAsync swaps with.
            return CreateViewSwitcher(view);
        }

        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Jobs load on the first creation of this instance, also on a restore after the
            // process was recreated; a retained instance keeps its lists across configuration
            // changes.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                // The flag is set before the await, so a view recreated while the first load is
                // still running does not start a second one.
                _isPageDataLoaded = true;
                await LoadAsync(async () =>
                {
                    await ReloadJobsAsync();
                });
            }

            // Runs only after the awaited load has finished, so the search box and list are wired
            // once the jobs are in place.
            SetViews(view);
        }

        private async Task ReloadJobsAsync()
        {
            _jobs.Clear();
            _jobs.AddRange(await _maintenanceService.GetJobsAsync());
            _recentlyUsedJobs.Clear();
            // Recently used jobs are picked from the freshly loaded list, so the job list must be
            // filled first.
            _recentlyUsedJobs.AddRange(_maintenanceService.GetRecentlyUsed(_jobs));
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void SetViews(View view)
        {
            _searchView = view.FindViewById<SearchView>(Resource.Id.search_view);
            _expandableListView = view.FindViewById<Views.Common.ExpandableProgressableListView>(Resource.Id.fragment_job_files_expandable_list_view);

            // Handlers are attached to the newly found views each time the view is created, since
            // a retained fragment gets a new view hierarchy.
            _searchView.QueryTextChange += SearchView_QueryTextChange;
            _searchView.QueryTextSubmit += SearchView_QueryTextSubmit;

            _expandableListView.SetAdapter(_expandableListAdapter);
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
        }

        private void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // Submitting and typing both run the adapter's filter with the current text, so
            // results follow each keystroke.
            _expandableListAdapter.Filter.InvokeFilter(e.Query);
        }

        private void SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            _expandableListAdapter.Filter.InvokeFilter(e.NewText);
        }
    }
}
