/*
 * Dialog for viewing, setting, saving or clearing the user's default job and default date, all
 * stored under the SetDefaultJobDate UI function. On first view creation it reads the saved
 * defaults and fills the two form fields. The job is picked in an item-list activity that returns
 * a JSON item, and the date is picked in a date-picker fragment. Each field shows a readable Text
 * and holds a stored Value. Save turns every visible field with a non-empty Value into a user
 * default, and Clear deletes all defaults for the UI function. Both close the dialog only on
 * success and show a toast either way.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.Navigation
{
    public class SetDefaultJobDateDialogFragment : BaseDialogFragment
    {
        private FormFieldEditText _jobFormField;
        private FormFieldEditText _dateFormField;
        private TextView _clearTextView;
        private TextView _cancelTextView;
        private TextView _saveTextView;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;

        /// <summary>
        /// Load, save, create and delete all use this key, so the defaults written here are scoped
        /// to this one UI function.
        /// </summary>
        private const UIFunction UI_FUNCTION = UIFunction.SetDefaultJobDate;

        public static SetDefaultJobDateDialogFragment NewInstance()
        {
            // Cancelable is set here and again on the dialog in OnCreateDialog, so back presses
            // and outside touches do not close it. Within this class, Dismiss is called only by
            // Cancel and by a successful save or clear.
            var fragment = new SetDefaultJobDateDialogFragment
            {
                Cancelable = false
            };

            var bundle = new Bundle();

            fragment.Arguments = bundle;

            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            dialog.SetCancelable(false);

            return dialog;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The style is set in OnCreate so that it is in place before OnCreateDialog builds the
            // dialog.
            SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.DialogFragmentStyle);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.dialog_fragment_set_default_job_date, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Defaults are read only when there is no saved state; a recreated dialog does not
            // reload them here.
            if (savedInstanceState == null)
                await LoadAsync(async () =>
                {
                    // Initial load data
                    await ReloadUserDefaultsAsync();
                });
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only Ok results are handled. The returned extra is the chosen item as JSON under the
            // SelectedItem key; the field shows FullDescription and stores No.
            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.JobField:

                        var itemListViewModel = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        _jobFormField.Text = itemListViewModel.FullDescription;
                        _jobFormField.Value = itemListViewModel.No;

                        break;
                }
            }
        }

        private void SetViews(View view)
        {
            _jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.frag_set_default_job_date_jf);
            _dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.frag_set_default_job_date_df);
            _clearTextView = view.FindViewById<TextView>(Resource.Id.frag_set_default_job_date_clear_tv);
            _saveTextView = view.FindViewById<TextView>(Resource.Id.frag_set_default_job_date_save_tv);
            _cancelTextView = view.FindViewById<TextView>(Resource.Id.frag_set_default_job_date_cancel_tv);

            _jobFormField.Click += JobFormField_Click;
            _dateFormField.Click += DateFormField_Click;
            _cancelTextView.Click += (sender, args) =>
            {
                Dismiss();
            };
            _clearTextView.Click += async (sender, args) =>
            {
                await LoadAsync(async () =>
                {
                    await DeleteUserDefaultsAsync();
                });
            };
            _saveTextView.Click += async (sender, args) =>
            {
                await LoadAsync(async () =>
                {
                    await SaveUserDefaultsAsync();
                });
            };
        }

        private void DateFormField_Click(object sender, EventArgs e)
        {
            // The picker opens at the field's current Value. A selection writes the long date form
            // to Text and the short form to Value, both formatted with the current culture.
            var fragment = DatePickerDialogFragment.NewInstance(_dateFormField.Value);
            fragment.OnDateSelected += (s, args) =>
            {
                _dateFormField.Text = args.ToLongDateString();
                _dateFormField.Value = args.ToShortDateString();
            };
            fragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        private void JobFormField_Click(object sender, EventArgs e)
        {
            // The chosen job comes back through OnActivityResult under the JobField request code.
            StartItemListActivity(
                requestCode: (int)RequestCode.JobField,
                itemType: MaintenanceItemType.Job);
        }

        /// <summary>
        /// Each saved default is matched by the field's FieldTag. If no job exists for the stored
        /// number, job is null and both Text and UserDefault become null. A stored date that
        /// DateTime.TryParse cannot read leaves the date field untouched.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            var savedUserDefaults = await _userDefaultsService.GetUserDefaultsByUIFunctionAsync(UI_FUNCTION);

            if (savedUserDefaults.FindUserDefault(_jobFormField.FieldTag, out string jobNo))
            {
                var job = await _maintenanceService.GetJobByNoAsync(jobNo);
                _jobFormField.Text = job?.job_full_description;
                _jobFormField.UserDefault = job?.job_no;
            }

            if (savedUserDefaults.FindUserDefault(_dateFormField.FieldTag, out string rawDate))
            {
                if (DateTime.TryParse(rawDate, out DateTime date))
                {
                    _dateFormField.Text = date.ToLongDateString();
                    _dateFormField.UserDefault = date.ToShortDateString();
                }
            }
        }

        private async Task SaveUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                // Create the user defaults list from viable fields
                var newUserDefaults = new List<UserDefault>();
                // Every form field that LoopFields reports under the root view is considered, and
                // hidden fields and fields without a Value are skipped. For example, if only a job
                // was picked, the list holds one default for the job's tag.
                LoopFields((ViewGroup)View, (IFormField formField) =>
                {
                    if (formField.IsVisible && !string.IsNullOrEmpty(formField.Value))
                    {
                        newUserDefaults.Add(_userDefaultsService.CreateUserDefault(UI_FUNCTION, formField.FieldTag, formField.Value));
                    }
                });

                var success = await _userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                // On success the dialog closes first and the toast then uses the application
                // context. On failure it stays open so the user can retry.
                if (success)
                {
                    Dismiss();
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.user_defaults_save_success, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.user_defaults_save_fail, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Removes every default stored for this UI function, whatever the fields currently show.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                var success = await _userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION);

                if (success)
                {
                    Dismiss();
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.user_defaults_clear_success, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.user_defaults_clear_fail, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// JobField has the value 0 and is passed to StartItemListActivity, then matched again in
        /// OnActivityResult.
        /// </summary>
        private enum RequestCode
        {
            JobField
        }
    }
}
