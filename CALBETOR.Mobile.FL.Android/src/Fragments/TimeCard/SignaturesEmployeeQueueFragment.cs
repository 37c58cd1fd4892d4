/*
 * Shows the queue of employees awaiting timecard signatures over the most recent N weeks, and lets
 * the user search it, change N and open one employee's pay periods. The signature service result
 * is kept in a complete list. The adapter is bound to a separate filtered list, which is cleared
 * and refilled in place whenever the data or the search text changes. Picking an employee starts
 * the pay-period screen with the employee as JSON and the current week count, and a Weeks result
 * brings back a count that triggers a reload. The fragment is retained, so its lists and week
 * count survive configuration changes, and the first load runs only when no saved state exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using SearchView = Android.Widget.SearchView;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard.Signatures;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class SignaturesEmployeeQueueFragment : BaseFragment
    {
        [ServiceDependency]
        private ITimecardSignatureService _signatureService;

        private SearchView _employeeSearch;
        private TextView _weekCountText;
        private FloatingActionButton _addWeekButton;
        private FloatingActionButton _minusWeekButton;
        private RecyclerView _recyclerView;
        private SignaturesEmployeeQueueAdapter _adapter;

        /// <summary>
        /// Replaced whole by each reload; only the filtered list is shared with the adapter.
        /// </summary>
        private List<EmployeeQueue> _completeEmployeeList;
        private List<EmployeeQueue> _filteredEmployeeList;
        /// <summary>
        /// Null until the search box first reports text; while it is null, no filtering is applied.
        /// </summary>
        private string SearchText;
        /// <summary>
        /// The window starts at two weeks, and the minus button keeps it at 1 or more.
        /// </summary>
        private int _numberOfWeeks = 2;

        public static SignaturesEmployeeQueueFragment NewInstance()
        {
            // RetainInstance keeps this object, and its loaded lists, across activity recreation.
            var fragment = new SignaturesEmployeeQueueFragment
            {
                RetainInstance = true
            };

            var arguments = new Bundle();

            fragment.Arguments = arguments;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _completeEmployeeList = new List<EmployeeQueue>();
            _filteredEmployeeList = new List<EmployeeQueue>();
            // The adapter keeps this list instance, so later code must change
            // _filteredEmployeeList in place rather than assign a new list.
            _adapter = new SignaturesEmployeeQueueAdapter(_filteredEmployeeList, this.Context.ApplicationContext);
            _adapter.EmployeeClick += Adapter_OnEmployeePicked;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_signatures_employee_queue, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // With saved state, the retained lists are already loaded and BaseFragment restores
            // the progress bar, so no reload is started.
            if (savedInstanceState == null)
            {
                await this.LoadAsync(async () =>
                {
                    await this.ReloadEmployeeListAsync();
                });
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == ((int)global::Android.App.Result.Ok))
            {
                if (requestCode == ((int)RequestCode.Weeks))
                {
                    // Keeps the current count if the returned intent lacks the extra.
                    _numberOfWeeks = data.GetIntExtra(SignaturesPayPeriodQueueActivity.IntentExtra.Weeks.ToString(), _numberOfWeeks);
                    await LoadAsync(async () =>
                    {
                        await ReloadEmployeeListAsync();
                    });
                }
            }
        }

        private void Adapter_OnEmployeePicked(object sender, EmployeeQueue e)
        {
            var queueEmployeeString = JsonConvert.SerializeObject(e);

            var intent = new Intent(this.Context, typeof(SignaturesPayPeriodQueueActivity));
            intent.PutExtra(SignaturesPayPeriodQueueActivity.IntentExtra.SelectedEmployee.ToString(), queueEmployeeString);
            intent.PutExtra(SignaturesPayPeriodQueueActivity.IntentExtra.Weeks.ToString(), _numberOfWeeks);

            // The week count can be changed in the started screen and comes back through
            // OnActivityResult under this request code.
            this.StartActivityForResult(intent, (int)RequestCode.Weeks);
        }

        private async Task ReloadEmployeeListAsync()
        {
            _completeEmployeeList.Clear();
            _filteredEmployeeList.Clear();
            // The service list is assigned directly, and the filtered list is then refilled from
            // it in place.
            _completeEmployeeList = await _signatureService.GetTimecardSignaturesListAsync(_numberOfWeeks);
            _filteredEmployeeList.AddRange(_completeEmployeeList);
            SetWeekCountText();
            // Reapplies the current search so that a reload keeps the user's filter; if nothing
            // has been searched yet, the filtered list stays a full copy.
            SearchList();
            _adapter.NotifyDataSetChanged();
        }

        public void SetViews(View view)
        {
            _employeeSearch = view.FindViewById<SearchView>(Resource.Id.employeeSearch);
            _weekCountText = view.FindViewById<TextView>(Resource.Id.weekCountTextView);
            _addWeekButton = view.FindViewById<FloatingActionButton>(Resource.Id.buttonAddWeek);
            _minusWeekButton = view.FindViewById<FloatingActionButton>(Resource.Id.buttonMinusWeek);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.ClockCardSignaturesQueueRecyclerView);

            _employeeSearch.QueryTextChange += PerformSearch;
            _addWeekButton.Click += AddWeekButton_Click;
            _minusWeekButton.Click += MinusWeekButton_Click;
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this.Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(this.Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);
            // Runs after the lookup of _weekCountText because the label needs it.
            SetWeekCountText();
        }

        private void PerformSearch(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            SearchText = e.NewText;
            SearchList();
        }

        private void SearchList()
        {
            if (SearchText != null)
            {
                _filteredEmployeeList.Clear();
                // Case-insensitive substring match on DisplayText: for the search "an", "Ann Lee"
                // matches through "ann lee". An empty string matches every employee, which
                // restores the full list.
                _filteredEmployeeList.AddRange(_completeEmployeeList.Where(x => x.DisplayText.ToLower().Contains(SearchText.ToString().ToLower())).ToList());
                _adapter.NotifyDataSetChanged();
            }
        }

        private void SetWeekCountText()
        {
            _weekCountText.Text = "Most Recent " + _numberOfWeeks + " Week(s)";
        }

        private async void MinusWeekButton_Click(object sender, EventArgs e)
        {
            // The lower bound is one week; the add button has no upper bound.
            if (_numberOfWeeks > 1)
            {
                _numberOfWeeks--;
                await LoadAsync(async () =>
                    {
                        await ReloadEmployeeListAsync();
                    });
            }
        }

        private async void AddWeekButton_Click(object sender, EventArgs e)
        {
            _numberOfWeeks++;
            await LoadAsync(async () =>
                    {
                        await ReloadEmployeeListAsync();
                    });
        }

        private enum RequestCode
        {
            Weeks
        }
    }
}
