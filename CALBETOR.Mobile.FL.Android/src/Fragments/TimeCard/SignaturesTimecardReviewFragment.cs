/*
 * Walks an employee through signing timecards one pay period at a time. Pay periods and the
 * employee arrive as JSON in the fragment arguments. The settings service supplies the statements,
 * disclaimer and company settings, and the page shows the head pay period's entries grouped by
 * date, up to three yes/no statements and a signature area. Tapping the signature area opens the
 * pad activity, and its bitmap and strokes come back through OnActivityResult. A single
 * SignedTimecard is filled in piece by piece by the checkboxes, the signature, the decline switch
 * and the pay period data, then sent on submit. After a successful submit the head pay period is
 * dropped and the page is rebuilt for the next one, or the activity finishes when none are left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard.Signatures;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using Newtonsoft.Json;
using Xamarin.Controls;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// The pay period on screen is always the head of _payPeriodList. OnCreate takes element 0, and
    /// after a submit the head is removed and First() becomes current again.
    /// </summary>
    public class SignaturesTimecardReviewFragment : BaseFragment
    {
        /// <summary>
        /// Receives the finished SignedTimecard on submit. It is never assigned in this class; the
        /// ServiceDependency attribute is what marks it for filling.
        /// </summary>
        [ServiceDependency]
        // ReSharper disable once InconsistentNaming
        private ITimecardSignatureService _signatureService;

        /// <summary>
        /// Read only in LoadPageData, for active statements, the active disclaimer and company
        /// settings.
        /// </summary>
        [ServiceDependency]
        // ReSharper disable once InconsistentNaming
        private ISettingsService _settingsService;

        // Data
        private CompanySetting _companySetting;
        /// <summary>
        /// Every page element reads this: header hours, entry list, action bar title and the date
        /// range on the signed timecard.
        /// </summary>
        private PayPeriod _currentPayPeriod;
        /// <summary>
        /// Queue of pay periods still to sign. SubmitSignature_Click removes index 0 after each
        /// successful submit, and an empty queue finishes the activity.
        /// </summary>
        private List<PayPeriod> _payPeriodList;
        /// <summary>
        /// Active statements from settings. SetStatements shows and records at most the first
        /// three.
        /// </summary>
        private List<Statement> _statementList;
        private Disclaimer _disclaimer;
        private QueueEmployee _queueEmployee;
        /// <summary>
        /// DTO built up by several handlers (statements, flags, signature image, decline flag, pay
        /// period data). It is replaced with a new instance after each successful submit. It is not
        /// saved to instance state, so the flags and signature are restored into it from other
        /// fields.
        /// </summary>
        private SignedTimecard _signedTimecardObject;

        /// <summary>
        /// One slot per statement, index = position - 1, holding the yes or no resource string or
        /// null for unanswered. It is saved in OnSaveInstanceState and replayed through
        /// SetStatementFlag on restore.
        /// </summary>
        private string[] _checkboxStatementFlags = new string[3];

        // Fragments
        private SignaturesSignaturePadFragment _padFragment;

        // Controls
        public Dictionary<string, List<UnsignedTimecard>> CurrentPayPeriodDictionarySortedByTimecardDate { get; set; }
        public ListView TimecardReviewListView { get; set; }

        private SignaturesTimecardReviewListAdapter SignaturesTimecardReviewAdapter { get; set; }
        private SignaturesStatementsAdapter SignaturesStatementAdapter { get; set; }
        /// <summary>
        /// Set by InitLabels from the company setting. InitLabels must run before FillListView,
        /// which passes this value to the adapter.
        /// </summary>
        public bool IsDaily { get; set; }
        public ListView StatementListView { get; set; }

        // Picture Pad Control
        private SignaturePadView _signatureView;
        /// <summary>
        /// Placeholder for the signature. It shows the signing hint, or the decline notice in red
        /// when the switch is on, and is hidden once a signature bitmap is shown.
        /// </summary>
        public TextView signaturePadTextView;
        /// <summary>
        /// Shows the bitmap returned by the pad. Clicking it opens the pad again, the same as the
        /// text view.
        /// </summary>
        public ImageView signaturePadImageView;

        // View Objects
        private bool ExpandedItemState { get; set; }

        /// <summary>
        /// Setting this also switches the collapse button text between collapse-all and expand-all.
        /// The list adapter's callback sets it whenever its expansion state changes.
        /// </summary>
        private bool HasExpandedItem
        {
            get { return ExpandedItemState; }
            set
            {
                ExpandedItemState = value;
                collapseAll.Text = ExpandedItemState ? GetString(Resource.String.CollapseAllButtonText) : GetString(Resource.String.ExpandAllButtonText);
            }
        }

        private ScrollView timecardReviewScrollview;

        private TextView timecardReviewHeaderEmployeeLabel;
        private TextView timecardReviewHeaderHoursLabel;
        private TextView timecardReviewWeeklyOrDailyLabel;
        private TextView collapseAll;
        private TextView totalLabel;
        private TextView totalHoursLabel;
        private TextView disclaimerLabel;

        // Statements
        private RelativeLayout statementOneLayout;
        private RelativeLayout statementTwoLayout;
        private RelativeLayout statementThreeLayout;

        private TextView txtStatementOne;
        private CheckBox chkYesStatementOne;
        private CheckBox chkNoStatementOne;

        private TextView txtStatementTwo;
        private CheckBox chkYesStatementTwo;
        private CheckBox chkNoStatementTwo;

        private TextView txtStatementThree;
        private CheckBox chkYesStatementThree;
        private CheckBox chkNoStatementThree;

        private Button submitButton;
        private Switch declineSigning;

        /// <summary>
        /// Point arrays exactly as returned by the pad. They are passed back to the pad when it is
        /// reopened, kept across rotation as JSON, and cleared on submit or decline.
        /// </summary>
        private System.Drawing.PointF[][] _strokes { get; set; }

        /// <summary>
        /// Screen-wide wait overlay, made visible for the duration of a submit.
        /// </summary>
        private LinearLayout sigReviewLinearLayoutBackground;

        // Fragment Parameters
        public static SignaturesTimecardReviewFragment NewInstance(List<PayPeriod> payPeriodList, QueueEmployee queueEmployee)
        {
            // RetainInstance keeps this instance and its loaded fields across configuration
            // changes, so OnCreate is not run again on rotation.
            var fragment = new SignaturesTimecardReviewFragment {RetainInstance = true};

            var args = new Bundle();
            // Both objects travel as JSON strings because the bundle holds only simple values.
            // OnCreate deserializes them under the same enum-name keys.
            args.PutString(IntentExtra.SelectedPayPeriods.ToString(), JsonConvert.SerializeObject(payPeriodList));
            args.PutString(IntentExtra.QueueEmployee.ToString(), JsonConvert.SerializeObject(queueEmployee));

            fragment.Arguments = args;

            return fragment;
        }

        // Lifecycle Events
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // The lists start empty and are filled only when the arguments carry a non-empty JSON
            // string.
            _payPeriodList = new List<PayPeriod>();
            _statementList = new List<Statement>();
            _signedTimecardObject = new SignedTimecard();

            // load intent extras
            if (!string.IsNullOrEmpty(Arguments.GetString(IntentExtra.SelectedPayPeriods.ToString())))
            {
                _payPeriodList.Clear();
                _payPeriodList.AddRange(JsonConvert.DeserializeObject<List<PayPeriod>>(Arguments.GetString(IntentExtra.SelectedPayPeriods.ToString())));
                // The first selected pay period is the one reviewed first.
                _currentPayPeriod = _payPeriodList[0];
            }

            if (!string.IsNullOrEmpty(Arguments.GetString(IntentExtra.QueueEmployee.ToString())))
            {
                _queueEmployee = JsonConvert.DeserializeObject<QueueEmployee>(Arguments.GetString(IntentExtra.QueueEmployee.ToString()));
            }
        }

        /// <summary>
        /// The inflated SignaturePadTimecard layout is passed through BaseFragment's
        /// CreateViewSwitcher rather than returned directly.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.SignaturePadTimecard, container, false));
        }

        /// <summary>
        /// The view lookups must come first, because the restore branch and every Init/Set call
        /// below write to those views. The awaits let page data arrive before labels, list and
        /// statements are built.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Page data is loaded on a fresh start, or on restore when the process was recreated
            // and the settings are missing. Because the fragment sets RetainInstance, the settings
            // fields loaded earlier are still on the instance after a rotation and are not fetched
            // again.
            if (savedInstanceState == null)
            {
                await LoadPageData();
            }
            else
            {
                if (_companySetting == null)
                {
                    await LoadPageData();
                }

                // Three entries saved from _checkboxStatementFlags, each either null or a yes/no
                // string.
                var statementFlags = savedInstanceState.GetStringArray(IntentExtra.CheckboxArray.ToString());
                // Starts at 1 to line up with STATEMENT_ONE_POSITION, so array index 0 maps to
                // statement one.
                int position = 1;

                // Serializing null strokes stores "null", which deserializes back to null, so a
                // page with no drawing restores as no drawing.
                _strokes = JsonConvert.DeserializeObject<System.Drawing.PointF[][]>(savedInstanceState.GetString(IntentExtra.Strokes.ToString()));

                // Null when nothing was signed. SetSignatureImage then leaves the placeholder in
                // place.
                _signatureByteArray = savedInstanceState.GetByteArray(IntentExtra.ByteArray.ToString());

                //load scribble data
                await SetSignatureImage();


                // load statement data
                foreach (var statementFlag in statementFlags)
                {
                    // Re-applies both the DTO flag and the yes/no checkbox states for this
                    // statement.
                    SetStatementFlag(position, statementFlag);
                    position++;
                }

            }

            // load screen data
            InitLabels();
            // Handlers are attached once per created view. RefreshFragmentOnSubmit reuses the same
            // views and does not call this again.
            InitEvents();
            FillListView();
            SetDisclaimer();
            // Runs after SetDisclaimer so the disclaimer loaded above is copied into the DTO.
            // SetStatements then adds the statement verbiage to the same object.
            SetSignedTimecardObjectWithCurrentPayPeriodInformation();
            SetStatements();
        }

        // Event Handlers
        public override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only the pad request is handled here. The keys for the returned extras come from
            // SignaturesSignaturePadFragment.IntentExtra.
            base.OnActivityResult(requestCode, resultCode, data);

            // Only Result.Ok counts; any other result, such as a cancelled pad, leaves the
            // current signature, strokes and image untouched.
            if (resultCode == Result.Ok && requestCode == (int)RequestCode.PadStrokes)
            {
                // Compressed bitmap bytes of the drawn signature, later decoded for display and
                // Base64-encoded into the DTO.
                _signatureByteArray = data.GetByteArrayExtra(SignaturesSignaturePadFragment.IntentExtra.Bitmap.ToString());
                _strokes = JsonConvert.DeserializeObject<System.Drawing.PointF[][]>(data.GetStringExtra(SignaturesSignaturePadFragment.IntentExtra.Strokes.ToString()));

                // Shows the new bitmap and stores it in the DTO, which lets submit proceed.
                await SetSignatureImage();
            }
        }

        /// <summary>
        /// Saves everything the restore path in OnViewCreated reads: strokes, signature bytes and
        /// statement flags. The SignedTimecard itself is not saved and is rebuilt from these
        /// values.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // data
            outState.PutString(IntentExtra.SelectedPayPeriods.ToString(), JsonConvert.SerializeObject(_payPeriodList));
            outState.PutString(IntentExtra.QueueEmployee.ToString(), JsonConvert.SerializeObject(_queueEmployee));
            outState.PutString(IntentExtra.Strokes.ToString(), JsonConvert.SerializeObject(_strokes));
            outState.PutByteArray(IntentExtra.ByteArray.ToString(), _signatureByteArray);
            outState.PutString(IntentExtra.CurrentPayPeriod.ToString(), JsonConvert.SerializeObject(_currentPayPeriod));
            outState.PutStringArray(IntentExtra.CheckboxArray.ToString(), _checkboxStatementFlags);
        }

        // Worker Methods
        private async Task SetSignatureImage()
        {
            // set image on list and in CRUD object
            if (_signatureByteArray != null)
            {
                // Decodes the stored bytes off the UI thread and shows them in the signature image
                // view.
                signaturePadImageView.SetImageBitmap(await BitmapFactory.DecodeByteArrayAsync(_signatureByteArray, 0, _signatureByteArray.Length));
                // EmployeeSignatureImage being non-null is the condition SubmitSignature_Click
                // checks before sending.
                _signedTimecardObject.EmployeeSignatureImage = Convert.ToBase64String(_signatureByteArray);
                // Hides the tap-to-sign placeholder so the image is what the user sees.
                signaturePadTextView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Must run before any method that touches these controls. Each statement layout contains
        /// children with the same ids, so the text and checkboxes are looked up inside their own
        /// layout.
        /// </summary>
        private void SetViews(View view)
        {
            // base views
            timecardReviewScrollview = view.FindViewById<ScrollView>(Resource.Id.signature_review_scroll_view);

            timecardReviewHeaderEmployeeLabel = view.FindViewById<TextView>(Resource.Id.signature_review_header_employee_label);
            timecardReviewHeaderHoursLabel = view.FindViewById<TextView>(Resource.Id.signature_review_header_hours_label);
            timecardReviewWeeklyOrDailyLabel = view.FindViewById<TextView>(Resource.Id.signature_review_header_weekly_or_daily_label);
            totalLabel = view.FindViewById<TextView>(Resource.Id.timecard_review_footer_total_label);
            collapseAll = view.FindViewById<TextView>(Resource.Id.signature_review_header_collapse_all);
            TimecardReviewListView = view.FindViewById<ListView>(Resource.Id.signature_review_list_view);
            totalHoursLabel = view.FindViewById<TextView>(Resource.Id.timecard_review_footer_total_label_value);

            // Statements
            statementOneLayout = view.FindViewById<RelativeLayout>(Resource.Id.signature_review_statement_one_layout);
            txtStatementOne = statementOneLayout.FindViewById<TextView>(Resource.Id.signature_review_statement_text);
            chkYesStatementOne = statementOneLayout.FindViewById<CheckBox>(Resource.Id.signature_review_statement_yes_checkbox);
            chkNoStatementOne = statementOneLayout.FindViewById<CheckBox>(Resource.Id.signature_review_statement_no_checkbox);
            // The position tag lets the shared Yes/No handlers know which statement a click
            // belongs to.
            chkYesStatementOne.SetTag(Resource.Id.statement, STATEMENT_ONE_POSITION);
            chkNoStatementOne.SetTag(Resource.Id.statement, STATEMENT_ONE_POSITION);

            statementTwoLayout = view.FindViewById<RelativeLayout>(Resource.Id.signature_review_statement_two_layout);
            txtStatementTwo = statementTwoLayout.FindViewById<TextView>(Resource.Id.signature_review_statement_text);
            chkYesStatementTwo = statementTwoLayout.FindViewById<CheckBox>(Resource.Id.signature_review_statement_yes_checkbox);
            chkNoStatementTwo = statementTwoLayout.FindViewById<CheckBox>(Resource.Id.signature_review_statement_no_checkbox);
            chkYesStatementTwo.SetTag(Resource.Id.statement, STATEMENT_TWO_POSITION);
            chkNoStatementTwo.SetTag(Resource.Id.statement, STATEMENT_TWO_POSITION);

            statementThreeLayout = view.FindViewById<RelativeLayout>(Resource.Id.signature_review_statement_three_layout);
            txtStatementThree = statementThreeLayout.FindViewById<TextView>(Resource.Id.signature_review_statement_text);
            chkYesStatementThree = statementThreeLayout.FindViewById<CheckBox>(Resource.Id.signature_review_statement_yes_checkbox);
            chkNoStatementThree = statementThreeLayout.FindViewById<CheckBox>(Resource.Id.signature_review_statement_no_checkbox);
            chkYesStatementThree.SetTag(Resource.Id.statement, STATEMENT_THREE_POSITION);
            chkNoStatementThree.SetTag(Resource.Id.statement, STATEMENT_THREE_POSITION);

            disclaimerLabel = view.FindViewById<TextView>(Resource.Id.signature_review_footer_disclaimer_text);

            // signature
            signaturePadTextView = view.FindViewById<TextView>(Resource.Id.signature_review_signature_textview);
            signaturePadImageView = view.FindViewById<ImageView>(Resource.Id.signature_review_signature_image);

            submitButton = view.FindViewById<Button>(Resource.Id.signature_review_submit_button);
            declineSigning = view.FindViewById<Switch>(Resource.Id.signature_review_decline_signing);

            // screen-wide wait view
            sigReviewLinearLayoutBackground = view.FindViewById<LinearLayout>(Resource.Id.sigReviewLinearLayoutBackground);
        }

        /// <summary>
        /// Fills the statement list, disclaimer and company setting. A null or empty statement
        /// result leaves _statementList empty, which later hides all three statement rows.
        /// </summary>
        private async Task LoadPageData()
        {
            // statement
            _statementList.Clear();

            // The null-conditional calls turn a null service result into a null list instead of an
            // exception.
            var activeStatements = ( await _settingsService.GetActiveStatementsAsync() )?.ToList();
            if ( activeStatements?.Any() == true )
            {
                _statementList.AddRange(activeStatements);
            }

            // May be null. SetDisclaimer then hides the label, and the DTO gets a null
            // DisclaimerText.
            _disclaimer = await _settingsService.GetActiveDisclaimerAsync();

            // company setting
            _companySetting = await _settingsService.GetCompanySettingsAsync();
        }

        /// <summary>
        /// Fills the header and footer from the current pay period and picks daily or weekly mode.
        /// It runs on first show and again for each following pay period.
        /// </summary>
        private void InitLabels()
        {
            // schedule header labels
            timecardReviewHeaderEmployeeLabel.Text = _queueEmployee.EmployeeNo + " - " + _queueEmployee.FirstName + " " + _queueEmployee.LastName + " "
                                                     + _queueEmployee.Suffix;
            // Hours are formatted with two decimals, e.g. 38.5 becomes "38.50 hrs". A null pay
            // period formats as " hrs".
            timecardReviewHeaderHoursLabel.Text = $"{_currentPayPeriod?.Hours:0.00} hrs";

            //if null company setting default will be weekly
            if (_companySetting != null && _companySetting.TimecardSignatureMethod == (byte)TimecardSignatureMethod.Daily)
            {
                IsDaily = true;
                timecardReviewWeeklyOrDailyLabel.Text = GetString(Resource.String.DailyRowHeader);
                totalLabel.Text = GetString(Resource.String.DailyTotalLabel);
            }
            else
            {
                IsDaily = false;
                timecardReviewWeeklyOrDailyLabel.Text = GetString(Resource.String.WeeklyRowHeader);
                totalLabel.Text = GetString(Resource.String.WeeklyLabel);
            }

            // schedule footer label
            totalHoursLabel.Text = $"{_currentPayPeriod?.Hours:0.00} hrs";
            // The prefix is always set. When the disclaimer is null, SetDisclaimer hides the whole
            // label.
            disclaimerLabel.Text = $"DISCLAIMER: {_disclaimer?.Verbiage}";
        }

        /// <summary>
        /// Statement checkboxes use Click rather than CheckedChange, so setting Checked from code
        /// in SetStatementFlag or ResetStatementFlags does not re-enter the handlers.
        /// </summary>
        private void InitEvents()
        {
            // buttons
            submitButton.Click += SubmitSignature_Click;
            declineSigning.CheckedChange += DeclineSigning_CheckedChange;
            collapseAll.Click += CollapseAll_Click;
            signaturePadTextView.Click += SignaturePadTextView_Click;
            // Both the placeholder and the signature image open the signature pad.
            signaturePadImageView.Click += SignaturePadTextView_Click;

            // checkboxes
            chkYesStatementOne.Click += Yes_CheckedChange;
            chkNoStatementOne.Click += No_CheckedChange;
            chkYesStatementTwo.Click += Yes_CheckedChange;
            chkNoStatementTwo.Click += No_CheckedChange;
            chkYesStatementThree.Click += Yes_CheckedChange;
            chkNoStatementThree.Click += No_CheckedChange;
        }

        /// <summary>
        /// Groups the current pay period's entries by calendar day. Entries are ordered by date,
        /// job, phase, cost code, time-in type and time-in.
        /// </summary>
        private Dictionary<string, List<UnsignedTimecard>> SortCurrentPayPeriodIntoDictionaryByDate()
        {
            // Sorts the current pay period into a dictionary organized by timecard key: date, value: list of timecard entries
            var query = _currentPayPeriod.UnsignedTimecards.OrderBy(td => td.TimecardDate)
                                            .ThenBy(j => j.JobNo)
                                            .ThenBy(p => p.PhaseNo)
                                            .ThenBy(c => c.CostCodeNo)
                                            .ThenBy(t => t.TimeInType)
                                            .ThenBy(ti => ti.TimeIn);

            // Keys are short date strings in insertion order. For example, entries on two days
            // give two keys, each list keeping the sorted order above because Where preserves the
            // query order.
            Dictionary<string, List<UnsignedTimecard>> timecardEntryDictionary = new Dictionary<string, List<UnsignedTimecard>>();
            // Distinct on the Date part gives one key per calendar day, however many entries or
            // times that day holds.
            foreach (var timecardDate in query.Select(x => x.TimecardDate.Date).Distinct())
            {
                timecardEntryDictionary.Add(timecardDate.ToShortDateString(),
                    query.Where(x => x.TimecardDate.ToShortDateString() == timecardDate.ToShortDateString()).ToList());
            }
            return timecardEntryDictionary;
        }

        // UX
        private void FillListView()
        {
            // delete Divider lines, groups in an expandable list view don't utilize the divider lines as list items do
            TimecardReviewListView.SetFooterDividersEnabled(false);
            // Runs on first show and again for each new pay period, replacing the adapter and its
            // grouped data each time.
            TimecardReviewListView.SetHeaderDividersEnabled(false);
            TimecardReviewListView.Divider = null;
            TimecardReviewListView.DividerHeight = 0;

            // order up the current pay period
            CurrentPayPeriodDictionarySortedByTimecardDate = SortCurrentPayPeriodIntoDictionaryByDate();

            // build the view adapter
            SignaturesTimecardReviewAdapter = new SignaturesTimecardReviewListAdapter(Activity, TimecardReviewListView, CurrentPayPeriodDictionarySortedByTimecardDate, IsDaily, _companySetting, expanded => { HasExpandedItem = expanded; });
            TimecardReviewListView.Adapter = SignaturesTimecardReviewAdapter;

            // Try to get Listview to size itself to contents.
            ListUtils.setListViewHeightBasedOnChildren(TimecardReviewListView);
        }

        /// <summary>
        /// Writes each statement's verbiage both to its text view and to the matching Statement1..3
        /// field of the DTO. The number of statements decides which rows are hidden.
        /// </summary>
        private void SetStatements()
        {
            // Set statements
            if (_statementList?.Count > 0)
            {
                // set statement 1
                _signedTimecardObject.Statement1 = _statementList[0].Verbiage;
                txtStatementOne.Text = _statementList[0].Verbiage;

                // switch through additional statements
                switch (_statementList.Count)
                {
                    // With one statement, rows two and three are hidden and their DTO fields stay
                    // unset.
                    case 1:
                        statementTwoLayout.Visibility = ViewStates.Gone;
                        statementThreeLayout.Visibility = ViewStates.Gone;

                        break;

                    case 2:
                        statementThreeLayout.Visibility = ViewStates.Gone;

                        // set statement 2
                        _signedTimecardObject.Statement2 = _statementList[1].Verbiage;
                        txtStatementTwo.Text = _statementList[1].Verbiage;

                        break;

                    // With exactly three statements, all rows stay visible and all three DTO
                    // fields are filled.
                    case 3:
                        // set statement 2
                        _signedTimecardObject.Statement2 = _statementList[1].Verbiage;
                        _signedTimecardObject.Statement3 = _statementList[2].Verbiage;

                        // set statement 2
                        // set statement 3
                        txtStatementTwo.Text = _statementList[1].Verbiage;
                        txtStatementThree.Text = _statementList[2].Verbiage;

                        break;
                }
            }
            else
            {
                // No active statements: all three rows are hidden and no statement or flag fields
                // are set.
                statementOneLayout.Visibility = ViewStates.Gone;
                statementTwoLayout.Visibility = ViewStates.Gone;
                statementThreeLayout.Visibility = ViewStates.Gone;
            }
        }

        private void SetDisclaimer()
        {
            // InitLabels has already written the label text. Hiding it here avoids showing a bare
            // prefix.
            if (_disclaimer == null)
            {
                disclaimerLabel.Visibility = ViewStates.Gone;
            }
        }

        // Button Events
        private void Yes_CheckedChange(object sender, EventArgs e)
        {
            // Tag values are the STATEMENT_*_POSITION constants set in SetViews.
            var checkBox = sender as CheckBox;
            int position = (int)checkBox.GetTag(Resource.Id.statement);
            var statementFlag = checkBox.Checked ? GetString(Resource.String.yes) : null; // null removes the check from the server flag

            // SetStatementFlag also unchecks the No box. For example, clicking Yes while No is
            // checked gives flag "yes" with only Yes checked, and clicking Yes again gives null
            // with both unchecked.
            SetStatementFlag(position, statementFlag);
        }

        /// <summary>
        /// Shared by the click handlers and the restore path. It stores the flag in the DTO and in
        /// the saved array, then derives both checkbox states from the flag, which keeps Yes and No
        /// exclusive. Positions other than 1 to 3 are ignored.
        /// </summary>
        private void SetStatementFlag(int position, string statementFlag)
        {
            switch (position)
            {
                case STATEMENT_ONE_POSITION:
                    _signedTimecardObject.StatementFlag1 = statementFlag;
                    _checkboxStatementFlags[0] = statementFlag;
                    chkYesStatementOne.Checked = (statementFlag == GetString(Resource.String.yes)) ? true : false;
                    chkNoStatementOne.Checked = (statementFlag == GetString(Resource.String.no)) ? true : false;
                    return;

                case STATEMENT_TWO_POSITION:
                    _signedTimecardObject.StatementFlag2 = statementFlag;
                    _checkboxStatementFlags[1] = statementFlag;
                    chkYesStatementTwo.Checked = (statementFlag == GetString(Resource.String.yes)) ? true : false;
                    chkNoStatementTwo.Checked = (statementFlag == GetString(Resource.String.no)) ? true : false;
                    return;

                case STATEMENT_THREE_POSITION:
                    _signedTimecardObject.StatementFlag3 = statementFlag;
                    _checkboxStatementFlags[2] = statementFlag;
                    chkYesStatementThree.Checked = (statementFlag == GetString(Resource.String.yes)) ? true : false;
                    chkNoStatementThree.Checked = (statementFlag == GetString(Resource.String.no)) ? true : false;
                    return;
            }
        }

        /// <summary>
        /// Mirror of the Yes handler. A checked No box stores the no resource string, and
        /// unchecking it stores null.
        /// </summary>
        private void No_CheckedChange(object sender, EventArgs e)
        {
            var checkBox = sender as CheckBox;
            int position = (int)checkBox.GetTag(Resource.Id.statement);
            var statementFlag = checkBox.Checked ? GetString(Resource.String.no) : null;
            // null removes the check from the server flag

            SetStatementFlag(position, statementFlag);
        }

        /// <summary>
        /// Opens the pad activity with the current pay period, the employee and any existing
        /// strokes, so the pad can redraw a previous signature. The result comes back in
        /// OnActivityResult under RequestCode.PadStrokes.
        /// </summary>
        private void SignaturePadTextView_Click(object sender, EventArgs e)
        {
            //package up strokes, employee and pay period for sig pad activity to manage
            string serializedPayPeriod = JsonConvert.SerializeObject(_currentPayPeriod);
            string serializedEmployee = JsonConvert.SerializeObject(_queueEmployee);
            string serializedStrokes = JsonConvert.SerializeObject(_strokes);

            Intent intent = new Intent(Context, typeof(SignaturesSignaturePadActivity)); //pass strokes and info for employee and today's date from today's timecard
            intent.PutExtra(SignaturesSignaturePadActivity.IntentExtra.CurrentPayPeriod.ToString(), serializedPayPeriod);
            intent.PutExtra(SignaturesSignaturePadActivity.IntentExtra.QueueEmployee.ToString(), serializedEmployee);        
            intent.PutExtra(SignaturesSignaturePadActivity.IntentExtra.Strokes.ToString(), serializedStrokes);
            StartActivityForResult(intent, (int)RequestCode.PadStrokes);
        }

        /// <summary>
        /// Submit needs a signature image in the DTO, which comes either from a pad result or from
        /// the decline switch's blank bitmap. Otherwise only an error toast is shown.
        /// </summary>
        private async void SubmitSignature_Click(object sender, EventArgs e)
        {
            if (_signedTimecardObject != null && _signedTimecardObject.EmployeeSignatureImage != null)
            {
                sigReviewLinearLayoutBackground.Visibility = ViewStates.Visible;

                // Stays true unless the service call throws. On failure nothing is reset, so the
                // same pay period, signature and flags remain for another try.
                var submitted = true;

                try
                {
                    //  submit signature through the signature service
                    await _signatureService.SubmitSignatureAsync(_signedTimecardObject);
                }
                catch (Exception)
                {
                    submitted = false;
                }
                finally
                {
                    if (submitted)
                    {
                        // remove pay period, clear the dto and reset strokes
                        _payPeriodList.RemoveAt(0);
                        // A new DTO and null signature data mean the next pay period starts
                        // unsigned.
                        _signedTimecardObject = new SignedTimecard();
                        _strokes = null;
                        _signatureByteArray = null;

                        // reset fragment if there are more to do, otherwise return to queue list
                        if (_payPeriodList.Count > 0)
                        {
                            // Rebuilds the page for the new head of the list. Reaching zero closes
                            // the activity instead.
                            RefreshFragmentOnSubmit();
                        }
                        else
                        {
                            Activity.Finish();
                        }
                    }

                    // In finally, so the wait overlay is hidden after both success and failure.
                    sigReviewLinearLayoutBackground.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.SignaturePadError, ToastLength.Short).Show();
            }
        }

        // Switch & Check Box Events
        void DeclineSigning_CheckedChange(object sender, EventArgs e)
        {
            // cast object
            var declineSwitch = sender as Switch;

            // clear drawables
            signaturePadTextView.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);

            // clear signature views and objects
            signaturePadImageView.SetImageBitmap(null);
            // Each toggle of the decline switch clears the image view and strokes and first resets
            // the decline flag to no.
            _strokes = null;
            _signedTimecardObject.EmployeeSignatureDeclineFlag = GetString(Resource.String.no);

            if (declineSwitch.Checked)
            {
                // notify user, pad will be disabled
                signaturePadTextView.Text = GetString(Resource.String.Employee_Signature_Declined_Disclaimer);
                // Centered red text and a non-clickable placeholder show the decline notice and
                // block opening the pad from the text view.
                signaturePadTextView.Gravity = GravityFlags.Center;
                signaturePadTextView.SetTextColor(Color.Red);
                signaturePadTextView.Clickable = false;

                // set CASRetriever flag 
                _signedTimecardObject.EmployeeSignatureDeclineFlag = GetString(Resource.String.yes);

                // clear sigpad by creating an empty bitmap
                var bmp = Bitmap.CreateBitmap(signaturePadTextView.Width, signaturePadTextView.Height, Bitmap.Config.Argb8888);

                // A blank bitmap the size of the placeholder is JPEG-encoded at quality 0 and
                // stored as the signature image. This non-null image is what lets a declined
                // signature pass the submit check.
                using (var stream = new MemoryStream())
                {
                    bmp.Compress(Bitmap.CompressFormat.Jpeg, 0, stream);
                    _signedTimecardObject.EmployeeSignatureImage = Convert.ToBase64String(stream.ToArray());
                }
            }
            else
            {
                // Turning the switch off clears the stored image, so the employee must sign again
                // before submitting.
                SetDeclinedOff();
            }

            // redraw sig view
            signaturePadTextView.Visibility = ViewStates.Visible;
        }


        /// <summary>
        /// Prepares the page for the next pay period. _currentPayPeriod must be updated first,
        /// because the labels, header, list and DTO setup that follow all read it.
        /// </summary>
        private void RefreshFragmentOnSubmit()
        {
            // get next pay period
            _currentPayPeriod = _payPeriodList.First();

            // clear drawables
            signaturePadTextView.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);

            // clear signature views and objects
            signaturePadImageView.SetImageBitmap(null);

            // clear sigpad & reset text view
            SetDeclinedOff();

            // reset decine switch
            declineSigning.Checked = false;

            // redraw sig view
            signaturePadTextView.Visibility = ViewStates.Visible;

            InitLabels();

            // reset header info present in scroll body
            ResetPageHeader();

            FillListView();

            // Fills the new DTO with the next pay period's dates, entries and disclaimer, then
            // SetStatements adds the statement verbiage to it.
            SetSignedTimecardObjectWithCurrentPayPeriodInformation();

            SetStatements();

            // reset statement flags
            ResetStatementFlags();

            // reset the scroll view
            timecardReviewScrollview.ScrollTo(0, 0);
        }

        /// <summary>
        /// EmployeeSignatureDate is taken when the page is set up for this pay period, not at
        /// submit time. The decline flag is reset to no here.
        /// </summary>
        private void SetSignedTimecardObjectWithCurrentPayPeriodInformation()
        {
            _signedTimecardObject.TimecardPeriodStartDate = _currentPayPeriod.PayPeriodDate;
            _signedTimecardObject.TimecardPeriodEndDate = _currentPayPeriod.PayPeriodEndDate;
            _signedTimecardObject.EmployeeSignatureDeclineFlag = GetString(Resource.String.no);
            _signedTimecardObject.EmployeeSignatureDate = DateTime.Now;

            // timecard data
            _signedTimecardObject.UnsignedTimecardData = _currentPayPeriod.UnsignedTimecards.ToList();

            // disclaimer
            _signedTimecardObject.DisclaimerText = _disclaimer?.Verbiage;
        }

        /// <summary>
        /// Puts the placeholder back into signing mode and removes any signature image from the
        /// DTO. Submit then stays blocked until a new signature arrives.
        /// </summary>
        private void SetDeclinedOff()
        {
            // reset sigpad
            signaturePadTextView.Text = "";
            signaturePadTextView.Gravity = GravityFlags.NoGravity;
            signaturePadTextView.Clickable = true;
            signaturePadTextView.Hint = GetString(Resource.String.Employee_Signature_Instructions);

            // clear object pointer
            _signedTimecardObject.EmployeeSignatureImage = null;
        }

        /// <summary>
        /// A fresh array means a later save stores three nulls, and the checkboxes are unchecked to
        /// match.
        /// </summary>
        private void ResetStatementFlags()
        {
            _checkboxStatementFlags = new string[3];
            chkYesStatementOne.Checked = false;
            chkNoStatementOne.Checked = false;
            chkYesStatementTwo.Checked = false;
            chkNoStatementTwo.Checked = false;
            chkYesStatementThree.Checked = false;
            chkNoStatementThree.Checked = false;
        }

        /// <summary>
        /// The title is "start" when there is no end date, or "start - end " otherwise. It is only
        /// called when moving to the next pay period.
        /// </summary>
        private void ResetPageHeader()
        {
            // display tool bar action bar
            var title = _currentPayPeriod.PayPeriodEndDate == null ? $"{_currentPayPeriod.PayPeriodDate.ToShortDateString()}" 
                                                                    : 
                                                                    $"{_currentPayPeriod.PayPeriodDate.ToShortDateString()} - {_currentPayPeriod.PayPeriodEndDate?.ToShortDateString()} ";

            ((AppCompatActivity) Activity).SupportActionBar.Title = title;
        }

        private void CollapseAll_Click(object sender, EventArgs e)
        {
            // Asks the adapter for the opposite of the current state. The adapter reports back
            // through the FillListView callback, which updates ExpandedItemState and the button
            // text.
            SignaturesTimecardReviewAdapter.ToggleExpansion(!ExpandedItemState);
        }

        #region Intent Extras

        /// <summary>
        /// Enum names, via ToString, are used as the bundle keys for fragment arguments and saved
        /// instance state.
        /// </summary>
        public enum IntentExtra
        {
            SelectedPayPeriods,
            CurrentPayPeriod,
            QueueEmployee,
            Strokes,
            ByteArray,
            CheckboxArray
        }

        /// <summary>
        /// PadStrokes has value 0 and is the only request code checked in OnActivityResult.
        /// </summary>
        private enum RequestCode
        {
            PadStrokes,
        }

        #endregion

        /// <summary>
        /// Positions tag the checkboxes and select the DTO flag. Position minus one is the index
        /// into _checkboxStatementFlags.
        /// </summary>
        private const int STATEMENT_ONE_POSITION = 1;
        private const int STATEMENT_TWO_POSITION = 2;
        private const int STATEMENT_THREE_POSITION = 3;

        /// <summary>
        /// Compressed signature bitmap from the pad, saved and restored across recreation. Null
        /// means no drawn signature is on hand.
        /// </summary>
        private byte[] _signatureByteArray;
    }
}
