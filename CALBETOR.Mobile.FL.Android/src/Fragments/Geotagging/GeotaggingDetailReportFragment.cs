/*
 * Shows the location-tagged timecards of one employee for a report's date range, with a header
 * naming the employee and the range. NewInstance stores the filter, all timecards, the job and the
 * employee as JSON strings in the arguments bundle, and OnCreate reads them back into fields and
 * builds the adapter over an empty list. OnViewCreated then binds the views, writes the header and
 * fills that list with the selected employee's timecards. Pin taps in a row are raised again as
 * this fragment's own events for the host to handle, while detail taps open a
 * GeotaggingPinInfoDialogFragment. OnCreate must have run before OnViewCreated, since the adapter
 * and the read-back fields are used there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Geotagging;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Geotagging
{
	public class GeotaggingDetailReportFragment : BaseFragment
    {
        /// <summary>
        /// Each member's ToString() is the bundle key, so NewInstance and OnCreate only match
        /// because both use this enum; renaming a member changes the stored key.
        /// </summary>
        private enum ArgumentKey
        {
            ReportFilter,
            ReportData,
            SelectedJob,
            SelectedEmployee
        }
        /// <summary>
        /// Raised with the adapter's own sender and timecard; when nothing is subscribed the tap
        /// has no effect.
        /// </summary>
        public event EventHandler<GeolocationTimecard> OnClockInPinClick;
        public event EventHandler<GeolocationTimecard> OnClockOutPinClick;

        private RecyclerView _recyclerView;
        private GeotaggingTimecardAdapter _timecardAdapter;
        private TextView _employeeName;
        private TextView _reportDate;

        /// <summary>
        /// Every timecard passed to NewInstance, which may include other employees; FilterTimecards
        /// picks the rows for _selectedEmployee from it.
        /// </summary>
        private List<GeolocationTimecard> _reportData;
        /// <summary>
        /// This same instance is handed to the adapter, so it must be changed in place and never
        /// replaced, or the adapter keeps showing the old list.
        /// </summary>
        private List<GeolocationTimecard> _filteredTimecardList;
        private GeolocationFilter _reportFilter;
        private Jobs _job;
        private Employees _selectedEmployee;

        public static GeotaggingDetailReportFragment NewInstance(GeolocationFilter reportFilter, List<GeolocationTimecard> reportData, Jobs job, Employees selectedEmployee)
        {
            var fragment = new GeotaggingDetailReportFragment { RetainInstance = true };

            Bundle bundle = new Bundle();
            // A null argument is serialized as the JSON text null, which is not empty, so OnCreate
            // reads it back as a null field.
            bundle.PutString(ArgumentKey.ReportFilter.ToString(), JsonConvert.SerializeObject(reportFilter));
            bundle.PutString(ArgumentKey.ReportData.ToString(), JsonConvert.SerializeObject(reportData));
            bundle.PutString(ArgumentKey.SelectedJob.ToString(), JsonConvert.SerializeObject(job));
            bundle.PutString(ArgumentKey.SelectedEmployee.ToString(), JsonConvert.SerializeObject(selectedEmployee));

            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A key is read only when its string is present and not empty; otherwise the field
            // keeps its default of null.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.ReportFilter.ToString())))
            {
                _reportFilter = JsonConvert.DeserializeObject<GeolocationFilter>(Arguments.GetString(ArgumentKey.ReportFilter.ToString()));
            }

            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.ReportData.ToString())))
            {
                _reportData = JsonConvert.DeserializeObject<List<GeolocationTimecard>>(Arguments.GetString(ArgumentKey.ReportData.ToString()));
            }

            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.SelectedJob.ToString())))
            {
                _job = JsonConvert.DeserializeObject<Jobs>(Arguments.GetString(ArgumentKey.SelectedJob.ToString()));
            }

            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.SelectedEmployee.ToString())))
            {
                _selectedEmployee = JsonConvert.DeserializeObject<Employees>(Arguments.GetString(ArgumentKey.SelectedEmployee.ToString()));
            }

            // The adapter starts with no rows; they appear once FilterTimecards fills this list
            // and notifies it from OnViewCreated.
            _filteredTimecardList = new List<GeolocationTimecard>();
            _timecardAdapter = new GeotaggingTimecardAdapter(_filteredTimecardList, Context.ApplicationContext, _reportFilter.ShowPinsInsideJobArea);
            _timecardAdapter.TimecardInDetailsClick += TimecardAdapter_ClockInDetailsClick;
            _timecardAdapter.TimecardOutDetailsClick += TimecardAdapter_ClockOutDetailsClick;
            _timecardAdapter.TimecardInPinClick += TimecardAdapter_ClockInPinClick;
            _timecardAdapter.TimecardOutPinClick += TimecardAdapter_ClockOutPinClick;
        }

        private void TimecardAdapter_ClockOutPinClick(object sender, GeolocationTimecard e)
        {
            OnClockOutPinClick?.Invoke(sender, e);
        }

        private void TimecardAdapter_ClockInPinClick(object sender, GeolocationTimecard e)
        {
            OnClockInPinClick?.Invoke(sender, e);
        }

        private void TimecardAdapter_ClockOutDetailsClick(object sender, GeolocationTimecard e)
        {
            // false makes the dialog show the clock-out time, flag, radius check and distance of
            // this timecard.
            var dialog = GeotaggingPinInfoDialogFragment.NewInstance(_selectedEmployee, e, _job, false);

            dialog.Show(Activity.SupportFragmentManager, GetString(Resource.String.geotagging_pin_info_dialog));
        }

        private void TimecardAdapter_ClockInDetailsClick(object sender, GeolocationTimecard e)
        {
            var dialog = GeotaggingPinInfoDialogFragment.NewInstance(_selectedEmployee, e, _job,true);

            dialog.Show(Activity.SupportFragmentManager, GetString(Resource.String.geotagging_pin_info_dialog));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.geotagging_detail_report_layout, container, false));
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // SetViews must come first: it finds the text views SetReportInfo writes to and
            // attaches the adapter that FilterTimecards notifies.
            SetViews(view);
            SetReportInfo();
            FilterTimecards();
        }

        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.geotagging_detail_report_recyclerview);
            _employeeName = view.FindViewById<TextView>(Resource.Id.geotagging_detail_report_employee_name);
            _reportDate = view.FindViewById<TextView>(Resource.Id.geotagging_detail_report_date);

            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.SetAdapter(_timecardAdapter);
        }

        private void SetReportInfo()
        {
            _employeeName.Text = _selectedEmployee.employee_full_description;
            // Both dates use the current culture's short date format, joined by " - ", giving for
            // example "3/1/2024 - 3/7/2024" under en-US.
            _reportDate.Text = _reportFilter.StartDate.ToShortDateString() + " - " + _reportFilter.EndDate.ToShortDateString();
        }

        private void FilterTimecards()
        {
            // Clearing first means a second call, for instance when the view of this retained
            // instance is created again, does not add the same rows twice.
            _filteredTimecardList.Clear();

            // A timecard is kept when its EmployeeNo equals the selected employee's employee_no;
            // with none matching, the list stays empty.
            _filteredTimecardList.AddRange(_reportData.Where(x => x.EmployeeNo == _selectedEmployee.employee_no).ToList());
            _timecardAdapter.NotifyDataSetChanged();
        }
    }
}
