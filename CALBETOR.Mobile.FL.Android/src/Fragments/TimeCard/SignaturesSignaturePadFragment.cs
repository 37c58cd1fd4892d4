/*
 * Shows a timecard signature screen for one queued employee, with labels for the employee, the
 * pay-period dates and the hours, above a signature pad. NewInstance stores the pay period, the
 * employee and any earlier strokes as JSON strings in the fragment arguments, and OnCreate turns
 * them back into fields. OnViewCreated fills the labels and reloads the strokes, using the saved
 * instance state instead of the arguments when the fragment is recreated. The submit button is
 * enabled once a stroke is finished and disabled again when the pad is cleared. Submitting renders
 * the pad to PNG bytes and raises OnDoneClick with those bytes and the current strokes.
 */
using System;
using System.Drawing;
using System.IO;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.CustomEventArguments;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using Newtonsoft.Json;
using Stream = System.IO.Stream;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class SignaturesSignaturePadFragment : BaseFragment
    {
        /// <summary>
        /// Each member name, through ToString, is the key in both the arguments bundle and the
        /// saved-state bundle, so renaming a member changes the stored key.
        /// </summary>
        public enum IntentExtra
        {
            CurrentPayPeriod,
            QueueEmployee,
            Bitmap,
            Strokes
        }
        private TextView signaturePadEmployeeText;
        private TextView signaturePadTimecardPeriodText;
        private TextView signaturePadHoursText;
        private Xamarin.Controls.SignaturePadView signaturePadView;
        private Button signatureSubmitBtn;
        private PayPeriod _currentPayPeriod;
        private QueueEmployee _queueEmployee;
        /// <summary>
        /// Strokes in the shape that SignaturePadView.LoadStrokes takes; they come from the
        /// arguments or the saved state and are set to null when the pad is cleared.
        /// </summary>
        private PointF[][] _strokes;
        private SignaturePadEventArgs signatureArgs;
        public event EventHandler<SignaturePadEventArgs> OnDoneClick;

        public static SignaturesSignaturePadFragment NewInstance(PayPeriod currentPayPeriod, QueueEmployee queueEmployee, PointF[][] strokes)
        {
            // RetainInstance keeps this fragment object across configuration changes such as
            // rotation.
            SignaturesSignaturePadFragment fragment = new SignaturesSignaturePadFragment() { RetainInstance = true };

            Bundle bundle = new Bundle();
            bundle.PutString(IntentExtra.CurrentPayPeriod.ToString(), JsonConvert.SerializeObject(currentPayPeriod));
            bundle.PutString(IntentExtra.QueueEmployee.ToString(), JsonConvert.SerializeObject(queueEmployee));
            // When strokes is null the key is left out, so OnCreate finds no string and _strokes
            // stays null.
            if (strokes != null) {
                bundle.PutString(IntentExtra.Strokes.ToString(), JsonConvert.SerializeObject(strokes));
            }
            fragment.Arguments = bundle;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A field is filled only when its key has a non-empty string; SetView reads
            // _queueEmployee and _currentPayPeriod without a null check, so both must be passed to
            // NewInstance.
            if (!string.IsNullOrEmpty(Arguments.GetString(IntentExtra.CurrentPayPeriod.ToString()))) {
                _currentPayPeriod = JsonConvert.DeserializeObject<PayPeriod>(Arguments.GetString(IntentExtra.CurrentPayPeriod.ToString()));
            }
 
            if (!string.IsNullOrEmpty(Arguments.GetString(IntentExtra.QueueEmployee.ToString())))
            {
                _queueEmployee = JsonConvert.DeserializeObject<QueueEmployee>(Arguments.GetString(IntentExtra.QueueEmployee.ToString()));
            }
            if (!string.IsNullOrEmpty(Arguments.GetString(IntentExtra.Strokes.ToString())))
            {
                _strokes = JsonConvert.DeserializeObject<PointF[][]>(Arguments.GetString(IntentExtra.Strokes.ToString()));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View rootView = inflater.Inflate(Resource.Layout.signature_pad_modified, container, false);
            return CreateViewSwitcher(rootView);
        }

		public override async void OnViewCreated(View view, Bundle savedInstanceState)
		{
            base.OnViewCreated(view, savedInstanceState);

            // SetView runs before the saved state is read, so the labels show the values that
            // OnCreate loaded; the state read below mainly brings back the strokes.
            SetView(view);

            // A non-null bundle means the fragment is being recreated, and the values written by
            // OnSaveInstanceState replace those from the arguments.
            if (savedInstanceState != null)
            {
                _currentPayPeriod = JsonConvert.DeserializeObject<PayPeriod>(savedInstanceState.GetString(IntentExtra.CurrentPayPeriod.ToString()));
                _queueEmployee = JsonConvert.DeserializeObject<QueueEmployee>(savedInstanceState.GetString(IntentExtra.QueueEmployee.ToString()));
                _strokes = JsonConvert.DeserializeObject<PointF[][]>(savedInstanceState.GetString(IntentExtra.Strokes.ToString()));
            }

            // Must come after SetView, which is where signaturePadView is assigned.
            LoadStrokes();
        }

        private void LoadStrokes()
        {
            if (_strokes != null)
            {
                signaturePadView.LoadStrokes(_strokes);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // The strokes are read from the live pad rather than _strokes, so drawing that was
            // never submitted survives recreation.
            outState.PutString(IntentExtra.Strokes.ToString(), JsonConvert.SerializeObject(signaturePadView.Strokes));
            outState.PutString(IntentExtra.CurrentPayPeriod.ToString(), JsonConvert.SerializeObject(_currentPayPeriod));
            outState.PutString(IntentExtra.QueueEmployee.ToString(), JsonConvert.SerializeObject(_queueEmployee));
        }

        private void SetView(View view)
		{
            signaturePadEmployeeText = view.FindViewById<TextView>(Resource.Id.signaturePadEmployeeText);
            signaturePadEmployeeText.Text = _queueEmployee.EmployeeNo + " - " + _queueEmployee.FirstName + " " + _queueEmployee.LastName;

            signaturePadTimecardPeriodText = view.FindViewById<TextView>(Resource.Id.signaturePadTimecardPeriodText);

            // PayPeriodEndDate is nullable; with an end date the label reads "start - end" in
            // short-date form, and without one it shows only the start date.
            if (_currentPayPeriod.PayPeriodEndDate != null)
            {
                signaturePadTimecardPeriodText.Text = _currentPayPeriod.PayPeriodDate.ToShortDateString() 
                                                      + " - " 
                                                      + _currentPayPeriod.PayPeriodEndDate.Value.ToShortDateString();
            }
            else
            {
                signaturePadTimecardPeriodText.Text = _currentPayPeriod.PayPeriodDate.ToShortDateString();
            }
            signaturePadHoursText = view.FindViewById<TextView>(Resource.Id.signaturePadHoursText);
            // For example, Hours of 40 gives the label "40 hrs".
            signaturePadHoursText.Text = _currentPayPeriod?.Hours + " hrs";

            signatureSubmitBtn = view.FindViewById<Button>(Resource.Id.signature_submit);
            // Stays disabled until the pad reports a completed stroke, so an empty pad cannot be
            // submitted.
            signatureSubmitBtn.Enabled = false;

            signaturePadView = view.FindViewById<Xamarin.Controls.SignaturePadView>(Resource.Id.signaturePadView);
            signaturePadView.StrokeCompleted += StrokesCompleted_Handler;
            signaturePadView.Cleared += StrokesCleared_Handler;

            signatureSubmitBtn.Click += SignatureSubmit_Click;
        }

        private async void SignatureSubmit_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                byte[] img;
                // The pad image is copied into a MemoryStream because ToArray is what turns the
                // image into a byte array.
                using (Stream stream = await signaturePadView.GetImageStreamAsync(Xamarin.Controls.SignatureImageFormat.Png, true, true))
                {
                    using (var signatureMemoryStream = new MemoryStream())
                    {
                        await stream.CopyToAsync(signatureMemoryStream);
                        img = signatureMemoryStream.ToArray();
                    }
                }
                // The strokes are passed along with the image, so a caller can later hand them
                // back to NewInstance to show the same signature again.
                signatureArgs = new SignaturePadEventArgs(img, signaturePadView.Strokes);
                OnDoneClick?.Invoke(this, signatureArgs);
            });
        }
        private void StrokesCompleted_Handler(object sender, EventArgs e)
        {
            signatureSubmitBtn.Enabled = true;
        }
        private void StrokesCleared_Handler(object sender, EventArgs e)
        {
            // Clearing drops the strokes that were loaded at start and disables submit, since the
            // pad is now empty.
            _strokes = null;
            signatureSubmitBtn.Enabled = false;
        }
    }
}
