/*
 * Collects a username and password, runs the sign-in sequence, and reports each outcome to the
 * host through events. A sign-in validates the fields, checks whether an app update is required,
 * authenticates, runs a data migration check and a sync, and initialises navigation. Only then
 * does it raise OnLoginSuccess, first showing any app message from the server. A ViewSwitcher
 * swaps the sign-in button for a progress bar while this runs. The progress state is saved so that
 * a recreated view shows it again. Seven taps on the logo raise OnLogoClick.
 */
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using System;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.AppPlatform;
using CALBETOR.Mobile.FL.Android.Services.Authentication;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Services.Navigation;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Authentication;

namespace CALBETOR.Mobile.FL.Android.Fragments.Login
{
    public class LoginFragment : BaseFragment
    {
        #region Private Enumerations
        /// <summary>
        /// The member name, through ToString, is the key under which the progress state is saved.
        /// </summary>
        private enum SavedInstanceState
        {
            IsShowingProgressBar
        }
        #endregion

        #region Private Fields
        private ImageView _logoImageView;
        private Button _signInButton;
        private ProgressBar _signInProgressBar;
        private ViewSwitcher _signInViewSwitcher;
        private TextInputLayout _usernameTextInputLayout;
        private TextInputLayout _passwordTextInputLayout;
        private EditText _usernameEditText;
        private EditText _passwordEditText;
        private TextView _forgotLoginTextView;

        [ServiceDependency]
        private IAppPlatformService _appPlatformService;
        [ServiceDependency]
        private IAuthenticationService _authenticationService;
        [ServiceDependency]
        private IPreferenceService _preferenceService;
        [ServiceDependency]
        private ISyncService _syncService;
        [ServiceDependency]
        private INavigationService _navigationService;

        /// <summary>
        /// Counts logo taps. It is reset in OnCreate and each time it reaches seven.
        /// </summary>
        private int _logoClickCounter;
        /// <summary>
        /// Mirrors whether the switcher shows the progress bar. It is saved in OnSaveInstanceState
        /// and exposed as IsLoading.
        /// </summary>
        private bool _isShowingProgressBar;
        #endregion

        #region Public Properties
        public bool IsLoading => _isShowingProgressBar;
        #endregion

        #region Public Events
        public event EventHandler OnLogoClick;
        public event EventHandler<string> OnForgotLoginClick;
        public event EventHandler OnLoginSuccess;
        public event EventHandler OnUpdateRequired;
        #endregion

        #region Public Methods
        public static LoginFragment NewInstance()
        {
            return new LoginFragment
            {
                RetainInstance = true,
                Arguments = new Bundle(),
            };
        }
        #endregion

        #region Public Override Methods
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The fragment is retained, so this reset happens once per instance and not on each
            // configuration change.
            _logoClickCounter = 0;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_login, container, false);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Only a restored view can start with the progress bar showing. A fresh view always
            // starts with the button.
            if (savedInstanceState != null)
            {
                _isShowingProgressBar = savedInstanceState.GetBoolean(SavedInstanceState.IsShowingProgressBar.ToString());

                if (_isShowingProgressBar)
                {
                    ShowProgressBar();
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutBoolean(SavedInstanceState.IsShowingProgressBar.ToString(), _isShowingProgressBar);
        }
        #endregion

        #region Private Methods
        private void SetViews(View view)
        {
            _logoImageView = view.FindViewById<ImageView>(Resource.Id.imageViewLogo);
            _signInButton = view.FindViewById<Button>(Resource.Id.buttonSignIn);
            _signInProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBarSignIn);
            _signInViewSwitcher = view.FindViewById<ViewSwitcher>(Resource.Id.viewSwitcherSignIn);
            _usernameTextInputLayout = view.FindViewById<TextInputLayout>(Resource.Id.textInputLayoutUsername);
            _passwordTextInputLayout = view.FindViewById<TextInputLayout>(Resource.Id.textInputLayoutPassword);
            _usernameEditText = view.FindViewById<EditText>(Resource.Id.editTextUsername);
            _passwordEditText = view.FindViewById<EditText>(Resource.Id.editTextPassword);
            _forgotLoginTextView = view.FindViewById<TextView>(Resource.Id.textViewForgotLogin);

            _signInButton.Click += SignInButton_Click;
            _logoImageView.Click += LogoImageView_Click;
            _forgotLoginTextView.Click += ForgotLoginTextView_Click;
            // The Done key on the password field submits through PerformClick, so it takes the
            // same path as tapping the button.
            _passwordEditText.EditorAction += (sender, args) =>
            {
                if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    _signInButton.PerformClick();
                }
            };
        }

        private void ForgotLoginTextView_Click(object sender, EventArgs e)
        {
            ForgotLoginDialogFragment fragment = ForgotLoginDialogFragment.NewInstance();
            // Forwards the chosen display string. The sender is the forgot-login view that was
            // clicked, not the dialog.
            fragment.OnOptionClick += (s, args) => { OnForgotLoginClick?.Invoke(sender, args); };

            fragment.Show(FragmentManager, GetString(Resource.String.fragment_tag_forgot_login_dialog));
        }

        private void LogoImageView_Click(object sender, EventArgs e)
        {
            _logoClickCounter++;
            // Taps one to six do nothing. The seventh raises the event and resets the count to 0,
            // so the next seven taps raise it again.
            if (_logoClickCounter >= 7)
            {
                _logoClickCounter = 0;
                OnLogoClick?.Invoke(sender, e);
            }
        }

        private async void SignInButton_Click(object sender, EventArgs e)
        {
            // Shown before validation, so even invalid input briefly shows progress. The finally
            // block hides it on every path, including the early return for an update and any
            // exception.
            ShowProgressBar();

            try
            {
                if (IsValidInput())
                {
                    // The update check runs before any credentials are sent. When an update is
                    // required, OnUpdateRequired is raised and sign-in stops.
                    var isUpdateRequired = await _appPlatformService.IsUpdateRequiredAsync();
                    if (isUpdateRequired)
                    {
                        OnUpdateRequired?.Invoke(sender, e);
                        return;
                    }

                    AuthenticationResponseViewModel authResponse = await _authenticationService.AuthenticateUserAsync(_usernameEditText.Text, _passwordEditText.Text);
                    if (authResponse.IsAuthenticated)
                    {
                        // A false result stops sign-in and shows a dialog whose OK button deletes
                        // the local database. Sync runs only after a true result.
                        var dataMigrationResult = await _syncService.PerformDataMigrationBeforeUpdateIfRequired();
                        if (dataMigrationResult)
                        {
                            SyncRequestEventArgs syncEventArgs = await _syncService.RequestSyncAsync(true, false);
                            if (syncEventArgs.IsSuccessfulSync)
                            {
                                // Navigation is initialised only after a successful sync and
                                // before success is reported.
                                await _navigationService.InitializeAsync();
                                if (string.IsNullOrWhiteSpace(authResponse.AppMessage))
                                {
                                    OnLoginSuccess?.Invoke(sender, e);
                                }
                                else
                                {
                                    // When the server sends an app message, OnLoginSuccess is
                                    // raised only after that dialog is dismissed.
                                    ShowLoginMessageDialog(authResponse.AppMessage, e);
                                }
                            }
                            else
                            {
                                ShowFailedLoginDialog(syncEventArgs.ErrorMessage);
                            }
                        }
                        else
                        {
                            ShowFailedDataMigrationDialog();
                        }
                    }
                    else
                    {
                        ShowFailedLoginDialog(authResponse.ErrorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // GetBaseException gives the innermost exception, whose message is what the user
                // sees.
                ShowFailedLoginDialog(ex.GetBaseException().Message);
            }
            finally
            {
                HideProgressBar();
            }
        }

        private void ShowFailedLoginDialog(string errorMessage)
        {
            GenericDialogFragment loginFailedDialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.login_failed_dialog_title),
                errorMessage,
                Resources.GetString(Resource.String.ok_button_text));

            loginFailedDialog.Show(FragmentManager, GetString(Resource.String.fragment_tag_generic_dialog));
        }

        private void ShowFailedDataMigrationDialog()
        {
            GenericDialogFragment reinstallDialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.login_failed_dialog_title),
                Resources.GetString(Resource.String.app_data_migration_required_message),
                Resources.GetString(Resource.String.ok_button_text),
                Resources.GetString(Resource.String.cancel_button_text),
                null);
            // The dialog cannot be dismissed by tapping outside it, so the user must choose. OK
            // deletes the database through the sync service. Cancel does nothing, and the user
            // stays on the login screen.
            reinstallDialog.Cancelable = false;
            reinstallDialog.OnPositiveButtonClick += (sender, args) => { _syncService.DeleteDatabase(); };
            reinstallDialog.OnNegativeButtonClick += (sender, args) => { };

            reinstallDialog.Show(FragmentManager, GetString(Resource.String.fragment_tag_generic_dialog));
        }

        private void ShowLoginMessageDialog(string loginMessage, EventArgs e)
        {
            GenericDialogFragment loginMessageDialog = GenericDialogFragment.NewInstance(null,
                loginMessage,
                Resources.GetString(Resource.String.ok_button_text));
            loginMessageDialog.Cancelable = false;
            // Either button completes the login, passing on the original click's EventArgs.
            loginMessageDialog.OnPositiveButtonClick += (sender, args) => { OnLoginSuccess?.Invoke(sender, e); };
            loginMessageDialog.OnNegativeButtonClick += (sender, args) => { OnLoginSuccess?.Invoke(sender, e); };

            loginMessageDialog.Show(FragmentManager, GetString(Resource.String.fragment_tag_generic_dialog));
        }

        private void ShowProgressBar()
        {
            // ShowNext toggles between the switcher's two children. This check, and the one in
            // HideProgressBar, stop a repeated call from flipping back and keep
            // _isShowingProgressBar in step with what is on screen.
            if (_signInViewSwitcher.CurrentView != _signInProgressBar)
            {
                _isShowingProgressBar = true;
                _passwordTextInputLayout.Enabled = false;
                _usernameTextInputLayout.Enabled = false;
                _signInViewSwitcher.ShowNext();
            }
        }

        private void HideProgressBar()
        {
            if (_signInViewSwitcher.CurrentView == _signInProgressBar)
            {
                _isShowingProgressBar = false;
                _passwordTextInputLayout.Enabled = true;
                _usernameTextInputLayout.Enabled = true;
                _signInViewSwitcher.ShowNext();
            }
        }

        private bool IsValidInput()
        {
            bool isValid = true;

            // Old errors are cleared first, so a corrected field loses its message. Both fields
            // are always checked, so both errors can show at once. Trim makes whitespace-only
            // input count as empty.
            _usernameTextInputLayout.Error = string.Empty;
            _passwordTextInputLayout.Error = string.Empty;

            if (string.IsNullOrEmpty(_usernameEditText.Text.Trim()))
            {
                _usernameTextInputLayout.Error = GetString(Resource.String.login_validation_username);
                isValid = false;
            }

            if (string.IsNullOrEmpty(_passwordEditText.Text.Trim()))
            {
                _passwordTextInputLayout.Error = GetString(Resource.String.login_validation_password);
                isValid = false;
            }

            return isValid;
        }
        #endregion
    }
}
