/*
 * Shows one employee's pay periods over the most recent N weeks, lets the user check some of them,
 * and opens the timecard review screen for the checked ones. The employee and the week count
 * arrive as fragment arguments. The pay periods embedded in the employee fill the list at
 * creation, and the service then reloads it by employee number. The adapter shares _payPeriodList,
 * so each reload clears and refills that same list before notifying. Any return from a started
 * activity triggers a reload, whatever its request or result code.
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
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard.Signatures;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class SignaturesPayPeriodQueueFragment : BaseFragment
    {
        [ServiceDependency]
        private ITimecardSignatureService _signatureService;

        /// <summary>
        /// Set from the Weeks argument, defaulting to 2 when that is absent, and then changed by
        /// the week buttons.
        /// </summary>
        private int _numberOfWeeks;
        private List<PayPeriod> _payPeriodList;
        private EmployeeQueue _employeeQueue;
        private QueueEmployee _queueEmployee;

        private TextView _weekCountLabelTextView;
        private FloatingActionButton _addWeekButton;
        private FloatingActionButton _minusWeekButton;
        private RecyclerView _recyclerView;
        private SignaturesPayPeriodQueueAdapter _adapter;
        private Button _openPayPeriodButton;

        /// <summary>
        /// Keys for both the fragment arguments (SelectedEmployee, Weeks) and the review screen's
        /// intent extras (SelectedPayPeriods, QueueEmployee).
        /// </summary>
        public enum IntentExtra
        {
            SelectedEmployee,
            Weeks,
            SelectedPayPeriods,
            QueueEmployee
        }

        public static SignaturesPayPeriodQueueFragment NewInstance(EmployeeQueue employeeQueue, int weeks)
        {
            var fragment = new SignaturesPayPeriodQueueFragment
            {
                RetainInstance = true
            };

            var arguments = new Bundle();
            arguments.PutString(IntentExtra.SelectedEmployee.ToString(), JsonConvert.SerializeObject(employeeQueue));
            arguments.PutInt(IntentExtra.Weeks.ToString(), weeks);

            fragment.Arguments = arguments;
            return fragment;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _payPeriodList = new List<PayPeriod>();
            // Without the employee argument, _employeeQueue and _queueEmployee stay null and the
            // list starts empty.
            if (!string.IsNullOrEmpty(this.Arguments.GetString(IntentExtra.SelectedEmployee.ToString())))
            {
                _employeeQueue = JsonConvert.DeserializeObject<EmployeeQueue>(this.Arguments.GetString(IntentExtra.SelectedEmployee.ToString()));
                _payPeriodList.Clear();
                // The pay periods embedded in the argument are shown until the first service
                // reload replaces them.
                _payPeriodList.AddRange(_employeeQueue.PayPeriods.ToList());
                _queueEmployee = _employeeQueue.Employee;
            }
            _numberOfWeeks = this.Arguments.GetInt(IntentExtra.Weeks.ToString(), 2);
            // The adapter keeps this list instance, so the list is cleared and refilled rather
            // than reassigned.
            _adapter = new SignaturesPayPeriodQueueAdapter(_payPeriodList, this.Context.ApplicationContext);
            _adapter.OnPayPeriodCheck += Adapter_OnItemChecked;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_signatures_paypay_queue, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // Loads only on a first creation; a retained instance with saved state keeps its list.
            if (savedInstanceState == null)
            {
                await this.LoadAsync(async () =>
                {
                    await this.ReloadPayPeriodListAsync();
                });
            }
        }

        private void SetViews(View view)
        {
            _weekCountLabelTextView = view.FindViewById<TextView>(Resource.Id.weekCountLabelTextView);
            _minusWeekButton = view.FindViewById<global::Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.buttonMinusWeek);
            _addWeekButton = view.FindViewById<global::Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.buttonAddWeek);
            _recyclerView = view.FindViewById<global::Android.Support.V7.Widget.RecyclerView>(Resource.Id.ClockCardSignaturesPayPeriodQueueRecyclerView);
            _openPayPeriodButton = view.FindViewById<Button>(Resource.Id.openPayPeriodButton);

            _openPayPeriodButton.Click += OpenPayPeriodButton_Click;
            _addWeekButton.Click += AddButton_Click;
            _minusWeekButton.Click += MinusButton_Click;
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this.Context));
            _recyclerView.AddItemDecoration(new DividerItemDecoration(this.Context, DividerItemDecoration.Vertical));
            _recyclerView.SetAdapter(_adapter);
            SetWeekCountText();
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // Reloads on every return, a cancel included, and before the base handling runs; this
            // class starts only the review screen, with request code 0.
            await LoadAsync(async () =>
            {
                await ReloadPayPeriodListAsync();
            });

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private event EventHandler OnPayPeriodChecked;

        private void OpenPayPeriodButton_Click(object sender, EventArgs e)
        {
            // Selection is read from each item's IsSelected flag.
            var checkedPayPeriod = _payPeriodList.Where(x => x.IsSelected).ToList();

            if (checkedPayPeriod.Any())
            {
                // Only the checked pay periods and the employee, not the whole queue entry, are
                // sent, each as a JSON string.
                var selectedPayPeriodsJson = JsonConvert.SerializeObject(checkedPayPeriod);
                var queueEmployeeString = JsonConvert.SerializeObject(_queueEmployee);

                var intent = new Intent(this.Context, typeof(SignaturesTimecardReviewActivity));
                intent.PutExtra(IntentExtra.SelectedPayPeriods.ToString(), selectedPayPeriodsJson);
                intent.PutExtra(IntentExtra.QueueEmployee.ToString(), queueEmployeeString);

                this.StartActivityForResult(intent, 0);

            }
            else
            {
                // With nothing checked no activity starts, and the toast uses the application
                // context.
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.no_pay_periods_selected_error_message, ToastLength.Short).Show();
            }
        }

        private async void MinusButton_Click(object sender, EventArgs e)
        {
            // The same lower bound of one week as on the employee queue screen; the add button has
            // no upper bound.
            if (_numberOfWeeks > 1)
            {
                _numberOfWeeks--;
                await LoadAsync(async () =>
                    {
                        await ReloadPayPeriodListAsync();
                    });
            }
        }

        private async void AddButton_Click(object sender, EventArgs e)
        {
            _numberOfWeeks++;
            await LoadAsync(async () =>
                    {
                        await ReloadPayPeriodListAsync();
                    });
        }

        private void SetWeekCountText()
        {
            _weekCountLabelTextView.Text = "Most Recent " + _numberOfWeeks + " Week(s)";
        }

        private async Task ReloadPayPeriodListAsync()
        {
            _payPeriodList.Clear();
            // Fetches by employee number and the current week count, so both week changes and
            // returns from the review screen read fresh data.
            var payperiods = await _signatureService.GetEmployeePayPeriodListAsync(_numberOfWeeks, _queueEmployee.EmployeeNo);

            _payPeriodList.AddRange(payperiods);
            _adapter.NotifyDataSetChanged();

            // The label is updated after the list, so it shows the count that was just used for
            // loading.
            SetWeekCountText();
        }

        private void Adapter_OnItemChecked(object sender, PayPeriod payperiod)
        {
            OnPayPeriodChecked?.Invoke(sender, EventArgs.Empty);
            // IndexOf gives the right row position because _payPeriodList is the adapter's own
            // list; only that row is redrawn.
            _adapter.NotifyItemChanged(_payPeriodList.IndexOf(payperiod));
        }

        public int GetWeekCount()
        {
            // Returns the count including any button changes, not just the initial argument.
            return _numberOfWeeks;
        }
    }
}
