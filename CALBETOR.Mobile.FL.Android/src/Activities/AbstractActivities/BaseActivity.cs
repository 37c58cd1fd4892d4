/*
 * Shared base for the app's activities; dependency injection runs when an instance is constructed.
 * Process death is detected by saving the process ID in OnSaveInstanceState and comparing it in
 * OnCreate, and a mismatch restarts the app at SplashActivity in a fresh task. Back and up
 * navigation both go through OnBackPressed, which asks for confirmation when the root view reports
 * unsubmitted fields. Subclasses get helpers for transition animations, which must follow
 * StartActivity or Finish, and for toolbars and menus tinted with the primary colour.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Support.V7.Content.Res;
using Android.Support.V7.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Login;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.IoC;
using System;

namespace CALBETOR.Mobile.FL.Android.Activities.AbstractActivities
{
    public class BaseActivity : AppCompatActivity
    {
        #region Constructors

        /// <summary>
        /// Injection runs here in the constructor, so it has already happened before any lifecycle
        /// callback such as OnCreate.
        /// </summary>
        public BaseActivity()
        {
            this.InjectServiceDependencies();
        }

        #endregion

        #region Private Enums

        /// <summary>
        /// Each member's ToString name is used as the bundle key, so renaming a member makes state
        /// saved under the old name unreadable.
        /// </summary>
        private enum SavedInstanceState
        {
            ProcessId
        }

        #endregion

        #region Overridden Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (savedInstanceState != null)
            {
                // A missing key yields -1, which no real process ID equals. For example, a saved
                // 4120 against a current 7391 relaunches the app. A fresh launch has a null bundle
                // and skips this check.
                if (savedInstanceState.GetInt(SavedInstanceState.ProcessId.ToString(),-1) != Process.MyPid())
                {
                    var reLaunchIntent = new Intent(this, typeof(SplashActivity));
                    // ClearTask together with NewTask empties the existing task, so the splash
                    // screen starts as its only activity.
                    reLaunchIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                    StartActivity(reLaunchIntent);
                }
            }
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed(); // Using base causes a duplicate instance of the previous Activity to launch.
            return true;
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt(SavedInstanceState.ProcessId.ToString(), Process.MyPid());
        }

        public override void OnBackPressed()
        {
            var contentView = Window?.DecorView?.RootView;
            // The cast assumes the decor view's root is a ViewGroup. When no unsubmitted fields
            // are reported, back behaves as normal.
            if (contentView != null && ((global::Android.Views.ViewGroup)contentView).HasUnsubmittedFields())
            {
                var dialogFragment = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.dialog_positive_finishactivity),
                    Resources.GetString(Resource.String.dialog_message_settings_not_saved),
                    Resources.GetString(Resource.String.dialog_title_enter_field_value),
                    Resources.GetString(Resource.String.dialog_positive_cancel),
                    null);

                dialogFragment.OnPositiveButtonClick += (sender, args) =>
                {
                    // Finish is virtual, so a subclass override, such as one that adds an exit
                    // animation, still runs when the user confirms in the dialog.
                    Finish();
                };

                dialogFragment.Show(SupportFragmentManager, "UnsubmittedFieldsDialogFragment");
            }
            else
            {
                base.OnBackPressed();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// OverridePendingTransition applies to the transition that was just requested, so call
        /// this right after StartActivity. A value without a case does nothing.
        /// </summary>
        protected void StartActivityWithAnimation(StartActivityAnimation animation)
        {
            switch (animation)
            {
                case StartActivityAnimation.SlideInBottom:
                    OverridePendingTransition(Resource.Animation.slide_in_bottom, Resource.Animation.fade_out);
                    break;

                case StartActivityAnimation.FadeIn:
                    OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
                    break;
            }
        }

        /// <summary>
        /// Call this right after Finish, as the subclasses' Finish overrides do. SlideOutBottom
        /// fades the next screen in while this one slides out at the bottom.
        /// </summary>
        protected void FinishActivityWithAnimation(FinishActivityAnimation animation)
        {
            switch (animation)
            {
                case FinishActivityAnimation.SlideOutBottom:
                    OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.slide_out_bottom);
                    break;

                case FinishActivityAnimation.FadeOut:
                    OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
                    break;
            }
        }

        /// <summary>
        /// SupportActionBar exists only after SetSupportActionBar, hence this order. Push keeps the
        /// default up icon, while Modal replaces it with a tinted arrow.
        /// </summary>
        protected void SetToolbar(Toolbar toolbar, string title, ToolbarPresentation presentation = ToolbarPresentation.Push)
        {
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = title;

            if (presentation == ToolbarPresentation.Modal)
            {
                using (Drawable upArrow = AppCompatResources.GetDrawable(this, Resource.Drawable.ic_up_arrow_dark_24dp))
                {
                    // Mutate gives this drawable its own state, so the tint leaves other uses of
                    // the same resource unchanged.
                    upArrow.Mutate();
                    DrawableCompat.SetTint(upArrow, ContextCompat.GetColor(this, Resource.Color.colorPrimary));
                    SupportActionBar.SetHomeAsUpIndicator(upArrow);
                }
            }
        }

        /// <summary>
        /// Inflates the menu resource into the given menu, then tints each item's icon with the
        /// primary colour. Items without an icon are skipped.
        /// </summary>
        protected void SetMenu(int menuResourceID, global::Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(menuResourceID, menu);

            for (int i = 0; i < menu.Size(); i++)
            {
                using (Drawable icon = menu.GetItem(i).Icon)
                {
                    if (icon != null)
                    {
                        icon.Mutate();
                        DrawableCompat.SetTint(icon, ContextCompat.GetColor(this, Resource.Color.colorPrimary));
                    }
                }   
            }
        }
        #endregion
    }
}
