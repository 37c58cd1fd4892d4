/*
 * Hosts WeatherForecastFragment in the shared fragment-container layout, under a toolbar titled
 * with the activity label. OnCreate sets the layout before SetViews looks up the container and
 * toolbar. ShowFragment adds a new fragment only when none exists under its tag, so recreation
 * does not stack a second copy.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.Weather;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Weather
{
    /// <summary>
    /// The weather forecast for the current location.
    /// </summary>
    [Activity(Label = "Weather Forecast")]
    public class WeatherForecastActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private WeatherForecastFragment _fragment;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            SetViews();
            SetToolbar(_toolbar, Title);
            ShowFragment();
        }

        #endregion

        #region Private Methods

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(WeatherForecastFragment)) as WeatherForecastFragment;

            if (_fragment == null)
            {
                _fragment = WeatherForecastFragment.NewInstance();
                // The tag here must match the name used in the lookup above.
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(WeatherForecastFragment)).Commit();
            }
        }

        #endregion
    }
}
