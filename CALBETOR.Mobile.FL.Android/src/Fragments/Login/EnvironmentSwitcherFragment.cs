using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.Activities;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Authentication;
using CALBETOR.Mobile.FL.Android.Services.Configuration;
using CALBETOR.Mobile.FL.Android.Services.Materials;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;
using CALBETOR.Mobile.FL.Android.Views.Common;

namespace CALBETOR.Mobile.FL.Android.Fragments.Login
{
    /// <summary>
    /// Fragment for selecting and editing the API environment.
    /// </summary>
    public class EnvironmentSwitcherFragment : BaseFragment
    {
        /// <summary>
        /// Service dependency for configuration service.
        /// </summary>
        [ServiceDependency]
        private IConfigurationService _configurationService;
        /// <summary>
        /// Service dependency for preference service.
        /// </summary>
        [ServiceDependency]
        private IPreferenceService _preferenceService;
        /// <summary>
        /// Spinner for Api environments
        /// </summary>
        private Spinner _apiEnvironmentSpinner;
        private FormFieldEditText _authApiFormField;
        private FormFieldEditText _fieldLogApiFormField;
        private FormFieldEditText _fieldLogWebFormField;
        private FormFieldEditText _helpApiFormField;
        private Button _saveButton;
        private Button _cancelButton;
        private List<ApiEnvironmentViewModel> _apiEnvironmentList;
        private ApiEnvironmentViewModel _selectedApiEnvironment;

        /// <summary>
        /// Event handler called when the cancel button is clicked.
        /// </summary>
        public event EventHandler OnCancelClick;
        /// <summary>
        /// Event handler called when the save button is clicked.
        /// </summary>
        public event EventHandler OnSaveClick;

        /// <summary>
        /// Returns a new instance of the fragment.
        /// </summary>
        /// <returns>New instance of the fragment.</returns>
        public static EnvironmentSwitcherFragment NewInstance()
        {
            // RetainInstance keeps the loaded environment list and current selection across
            // configuration changes.
            var fragment = new EnvironmentSwitcherFragment { RetainInstance = true };
            var bundle = new Bundle();


            fragment.Arguments = bundle;

            return fragment;
        }

        /// <summary>
        /// Called to do initial creation of the fragment.
        /// </summary>
        /// <param name="savedInstanceState">State bundle containing fragment data.</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The environment list and the saved selection are read once per fragment instance;
            // SetViews builds the spinner from this list, so it must be loaded first.
            _apiEnvironmentList = _configurationService.GetApiEnvironments();
            _selectedApiEnvironment = _preferenceService.GetApiEnvironment();
        }

        /// <summary>
        /// Returns a new view to draw the fragment.
        /// </summary>
        /// <param name="inflater">Layout inflater to inflate view with.</param>
        /// <param name="container">Container view group.</param>
        /// <param name="savedInstanceState">State bundle containing fragment data.</param>
        /// <returns>View to draw the fragment.</returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_environment_switcher, container, false);
        }

        /// <summary>
        /// Called immediately after <c>OnCreateView</c> has returned but before any saved state has been restored into the view.
        /// </summary>
        /// <param name="view">View that was returned from <c>OnCreateView</c>.</param>
        /// <param name="savedInstanceState">State bundle containing fragment data.</param>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // After a rebuild the form fields are left as they are so that unsaved edits are kept.
            if (savedInstanceState == null)
            {
                ReloadApiEnvironment(true);
            }
        }

        private void SetViews(View view)
        {
            _authApiFormField = view.FindViewById<FormFieldEditText>(Resource.Id.environment_switcher_auth_edit_text);
            _fieldLogApiFormField = view.FindViewById<FormFieldEditText>(Resource.Id.environment_switcher_fieldlog_edit_text);
            _fieldLogWebFormField = view.FindViewById<FormFieldEditText>(Resource.Id.environment_switcher_fieldlog_web_edit_text);
            _helpApiFormField = view.FindViewById<FormFieldEditText>(Resource.Id.environment_switcher_help_edit_text);

            _apiEnvironmentSpinner = view.FindViewById<Spinner>(Resource.Id.environment_spinner);
            _saveButton = view.FindViewById<Button>(Resource.Id.buttonEnvironmentSwitcherSave);
            _cancelButton = view.FindViewById<Button>(Resource.Id.buttonEnvironmentSwitcherCancel);

            // Each address field wraps onto up to 100 lines instead of scrolling sideways, so long
            // URIs stay fully visible.
            _authApiFormField.InputType = InputTypes.ClassText | InputTypes.TextVariationUri;
            _authApiFormField.ScrollHorizontally = false;
            _authApiFormField.MaxLines = 100;

            _fieldLogApiFormField.InputType = InputTypes.ClassText | InputTypes.TextVariationUri;
            _fieldLogApiFormField.ScrollHorizontally = false;
            _fieldLogApiFormField.MaxLines = 100;

            _fieldLogWebFormField.InputType = InputTypes.ClassText | InputTypes.TextVariationUri;
            _fieldLogWebFormField.ScrollHorizontally = false;
            _fieldLogWebFormField.MaxLines = 100;

            _helpApiFormField.InputType = InputTypes.ClassText | InputTypes.TextVariationUri;
            _helpApiFormField.ScrollHorizontally = false;
            _helpApiFormField.MaxLines = 100;

            _saveButton.Click += SaveButton_Click;
            _cancelButton.Click += (sender, args) => OnCancelClick?.Invoke(sender, args);
            _apiEnvironmentSpinner.ItemSelected += ApiEnvironmentSpinner_ItemSelected;

            // Spinner positions match indices in _apiEnvironmentList, which
            // ApiEnvironmentSpinner_ItemSelected relies on.
            var spinnerAdapter = new ArrayAdapter<string>(this.Context, global::Android.Resource.Layout.SimpleSpinnerItem, _apiEnvironmentList.Select(x => x.Title).ToList());
            spinnerAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            _apiEnvironmentSpinner.Adapter = spinnerAdapter;
        }

        private void ReloadApiEnvironment(bool setSelected)
        {
            _authApiFormField.Text = _selectedApiEnvironment.AuthApi;
            _fieldLogApiFormField.Text = _selectedApiEnvironment.FieldLogApi;
            _fieldLogWebFormField.Text = _selectedApiEnvironment.FieldLogWeb;
            _helpApiFormField.Text = _selectedApiEnvironment.FieldLogHelpApi;

            if (setSelected)
            {
                // The environment ID is used as the spinner position, so IDs must equal list
                // indices for the right entry to show.
                _apiEnvironmentSpinner.SetSelection(_selectedApiEnvironment.ID, true);
            }
        }

        private void ApiEnvironmentSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The spinner reports the selection set in code later, and the entry already shown
            // keeps its addresses (the saved ones).
            if (e.Position == _selectedApiEnvironment.ID)
            {
                return;
            }

            // Switching environments drops any unsaved text in the fields and shows the stored
            // addresses of the chosen entry.
            _selectedApiEnvironment = _apiEnvironmentList[e.Position];
            ReloadApiEnvironment(false);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Nothing is written unless every form field in the view passes validation.
            if (HasInvalidFields((ViewGroup)View) == false)
            {
                // The edited text is written straight into the selected environment object in the
                // list, so the new addresses stay in this list even if the save fails partway.
                _selectedApiEnvironment.AuthApi = _authApiFormField.Text;
                _selectedApiEnvironment.FieldLogApi = _fieldLogApiFormField.Text;
                _selectedApiEnvironment.FieldLogWeb = _fieldLogWebFormField.Text;
                _selectedApiEnvironment.FieldLogHelpApi = _helpApiFormField.Text;

                // Stored both in preferences and in the configuration service so that the two stay
                // in step.
                _preferenceService.SetApiEnvironment(_selectedApiEnvironment);
                _configurationService.SetApiEnvironment(_selectedApiEnvironment);

                OnSaveClick?.Invoke(sender, e);
            }
        }
    }
}
