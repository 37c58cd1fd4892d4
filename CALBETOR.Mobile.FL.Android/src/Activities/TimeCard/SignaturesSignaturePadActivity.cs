/*
 * Hosts the signature pad fragment with a modal toolbar for one pay period and one queue employee,
 * and can seed it with earlier strokes. All three inputs arrive as JSON extras under this class's
 * keys. When the fragment reports Done, the activity returns the signature image bytes and the
 * strokes, serialized again as JSON, with Ok. No cancel event is handled here, and leaving any
 * other way sets no result, which Android delivers as canceled.
 */
using System.Drawing;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.CustomEventArguments;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.TimeCard
{
    /// <summary>
    /// The signature pad; returns the signature image and its strokes to the time card review.
    /// </summary>
    [Activity(Label = "Signature")]
    public class SignaturesSignaturePadActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private SignaturesSignaturePadFragment _fragment;
        private PayPeriod _currentPayPeriod;
        private QueueEmployee _queueEmployee;
        /// <summary>
        /// One point array per stroke. For example, two strokes of 3 and 5 points give an outer
        /// array of length 2 holding arrays of length 3 and 5.
        /// </summary>
        private PointF[][] _strokes;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            ShowFragment();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            var currentPayPeriod = Intent.GetStringExtra(IntentExtra.CurrentPayPeriod.ToString());
            var queueEmployee = Intent.GetStringExtra(IntentExtra.QueueEmployee.ToString());
            var strokes = Intent.GetStringExtra(IntentExtra.Strokes.ToString());

            if (!string.IsNullOrEmpty(currentPayPeriod))
            {
                _currentPayPeriod = JsonConvert.DeserializeObject<PayPeriod>(currentPayPeriod);
            }

            if (!string.IsNullOrEmpty(queueEmployee))
            {
                _queueEmployee = JsonConvert.DeserializeObject<QueueEmployee>(queueEmployee);
            }

            // With no earlier strokes this is null and the pad starts empty.
            if (!string.IsNullOrEmpty(strokes))
            {
                // Expects JSON in the shape that the Done handler writes out, so the strokes can
                // round-trip through this screen.
                _strokes = JsonConvert.DeserializeObject<PointF[][]>(strokes);
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(SignaturesSignaturePadFragment)) as SignaturesSignaturePadFragment;

            if (_fragment == null)
            {
                // A null period or employee, from a missing extra, is passed through unchanged.
                _fragment = SignaturesSignaturePadFragment.NewInstance(_currentPayPeriod, _queueEmployee, _strokes);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(SignaturesSignaturePadFragment)).Commit();
            }

            // Attached outside the null check, so a restored fragment's Done still reaches this
            // activity.
            _fragment.OnDoneClick += delegate (object sender, SignaturePadEventArgs args)
            {
                // The review reads both back under the pad fragment's keys.
                var intent = new Intent();
                // A raw byte array, not JSON, so the image goes into the intent unchanged.
                intent.PutExtra(SignaturesSignaturePadFragment.IntentExtra.Bitmap.ToString(), args.SignatureByteArray);
                // Serialized to a string extra, the same form in which this activity reads Strokes
                // in.
                intent.PutExtra(SignaturesSignaturePadFragment.IntentExtra.Strokes.ToString(), JsonConvert.SerializeObject(args.SignatureStrokes));
                SetResult(Result.Ok, intent);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            CurrentPayPeriod,
            QueueEmployee,
            Strokes
        }

        #endregion
    }
}
