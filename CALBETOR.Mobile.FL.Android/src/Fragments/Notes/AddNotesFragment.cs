/*
 * Provides the form for adding a new note or editing an existing one. When the view is first
 * created, it fills the fields from stored user defaults. Job, category and priority are picked
 * from a list activity, whose result comes back through OnActivityResult, and the date comes from
 * a picker dialog. Each field has a display Text and a separate Value. Saving builds a note from
 * the Values, reusing the note loaded by SetEditedNoteAsync if there is one, raises OnSaveClick
 * and then resets the form. The options menu saves the current field values as user defaults for
 * the Notes function, or deletes them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Services.Notes;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;
using FormNote = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Note;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Fragments.Notes
{
    /// <summary>
    /// Single-note entry form; its events let a host fragment react to saves and link it with other
    /// screens.
    /// </summary>
    public class AddNotesFragment : BaseFragment
    {
        /// <summary>
        /// Each field shows a readable Text but carries a Value (job number, category number, short
        /// date string or typed text), and only Value is read when building a note or saving
        /// defaults.
        /// </summary>
        FormFieldEditText jobFormField,
            dateFormField,
            subjectFormField,
            categoryFormField,
            priorityFormField,
            noteFormField;

        TextView optionsTextView;
        Button saveButton, cancelButton;

        [ServiceDependency]
        IMaintenanceService maintenanceService;
        [ServiceDependency]
        IUserDefaultsService userDefaultsService;
        [ServiceDependency]
        INoteService noteService;

        /// <summary>
        /// The note being edited. While it is non-null, CreateNoteFromFields writes into this
        /// object instead of a new one. ResetEditedNote sets it back to null.
        /// </summary>
        FormNote editNote;

        /// <summary>
        /// Key under which this form's user defaults are created, saved and deleted.
        /// </summary>
        private const UIFunction UI_FUNCTION_LOCAL = UIFunction.Notes;
        /// <summary>
        /// Bundle key for the save button label, so the label for new notes or for changes survives
        /// the view being recreated.
        /// </summary>
        private enum SavedInstanceState { SaveButtonText };

        /// <summary>
        /// Codes cast to int and passed with list-activity launches; OnActivityResult matches
        /// JobField, CategoryField and PriorityField against them to know which field a returned
        /// selection fills.
        /// </summary>
        private enum RequestCode
        {
            JobField,
            DateField,
            SubjectField,
            CategoryField,
            PriorityField,
            NoteField
        }



        /// <summary>
        /// RetainInstance keeps this instance across configuration changes; the arguments bundle is
        /// left empty.
        /// </summary>
        public static AddNotesFragment NewInstance()
        {
            AddNotesFragment addNotesFragment = new AddNotesFragment { RetainInstance = true };
            Bundle args = new Bundle();
            addNotesFragment.Arguments = args;
            return addNotesFragment;
        }



        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Defaults are fetched only on a fresh creation. On restore, only the button label is read
        /// back from the bundle, so restored input is not overwritten by defaults.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadUserDefaultsAsync();
                });
            }
            else
            {
                // Falls back to an empty label if the bundle has no stored value under this key.
                saveButton.Text = savedInstanceState.GetString(SavedInstanceState.SaveButtonText.ToString(), string.Empty);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutString(SavedInstanceState.SaveButtonText.ToString(), saveButton.Text);
        }

        /// <summary>
        /// The inflated layout is wrapped by CreateViewSwitcher, and the wrapper, not the layout
        /// itself, becomes the fragment's view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.Fragment_AddNotes, container, false);

            return CreateViewSwitcher(view);
        }



        #region Setup and Control Binding

        /// <summary>
        /// Binds the views and attaches all handlers; every other method touches these fields, so
        /// this has to run first in OnViewCreated.
        /// </summary>
        private void SetViews(View view)
        {
            optionsTextView = view.FindViewById<TextView>(Resource.Id.optionsTextView);
            saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
            cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);

            jobFormField = view.FindViewById<FormFieldEditText>(Resource.Id.jobField);
            dateFormField = view.FindViewById<FormFieldEditText>(Resource.Id.dateField);
            subjectFormField = view.FindViewById<FormFieldEditText>(Resource.Id.subjectField);
            categoryFormField = view.FindViewById<FormFieldEditText>(Resource.Id.categoryField);
            priorityFormField = view.FindViewById<FormFieldEditText>(Resource.Id.priorityField);
            noteFormField = view.FindViewById<FormFieldEditText>(Resource.Id.noteField);

            // Subject text input setup
            subjectFormField.TextChanged += FormFieldEditText_TextChanged;
            // Subject and note are the only free-typed fields: the TextChanged handler copies
            // their typed text into Value. The other fields get a Value only from a picker, a list
            // result or code.
            subjectFormField.InputType = InputTypes.ClassText;
            subjectFormField.ScrollHorizontally = false;
            // No horizontal scrolling plus a high line limit lets long text wrap onto many lines.
            subjectFormField.MaxLines = 100;

            // Note text input setup
            noteFormField.TextChanged += FormFieldEditText_TextChanged;
            noteFormField.InputType = InputTypes.ClassText;
            noteFormField.ScrollHorizontally = false;
            noteFormField.MaxLines = 100;

            optionsTextView.Click += Options_Click;
            saveButton.Click += Save_Click;
            cancelButton.Click += Cancel_Click;

            dateFormField.Click += Date_Click;
            jobFormField.Click += Job_Click;
            categoryFormField.Click += Category_Click;
            priorityFormField.Click += Priority_Click;
        }

        #endregion

        #region Control & Field Actions

        /// <summary>
        /// Asks the service for a note pre-filled with defaults; if the result is not a FormNote
        /// (for example null), the fields stay as they are. It sets Text and UserDefault, not
        /// Value. A null NoteDate gives a null date text through the ?. operator.
        /// </summary>
        private async Task ReloadUserDefaultsAsync()
        {
            if (await userDefaultsService.GetInitialNoteWithUserDefaults() is FormNote userDefaultNote)
            {
                jobFormField.Text = userDefaultNote.job_full_description;
                jobFormField.UserDefault = userDefaultNote.JobNo;

                // The date shows in long form but is kept as a default in short form, matching the
                // short string the date picker stores in Value.
                dateFormField.Text = userDefaultNote.NoteDate?.ToLongDateString();
                dateFormField.UserDefault = userDefaultNote.NoteDate?.ToShortDateString();

                subjectFormField.Text = userDefaultNote.Subject;
                subjectFormField.UserDefault = userDefaultNote.Subject;

                categoryFormField.Text = userDefaultNote.note_category_full_description;
                categoryFormField.UserDefault = userDefaultNote.CategoryNo;

                priorityFormField.Text = userDefaultNote.note_priority_full_description;
                priorityFormField.UserDefault = userDefaultNote.PriorityNo;

                noteFormField.Text = userDefaultNote.NoteText;
                noteFormField.UserDefault = userDefaultNote.NoteText;
            }
        }

        private void Job_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.JobField, MaintenanceItemType.Job);
        }

        private void Category_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.CategoryField, MaintenanceItemType.NoteCategory);
        }

        private void Priority_Click(object sender, EventArgs e)
        {
            StartItemListActivity((int)RequestCode.PriorityField, MaintenanceItemType.NotePriority);
        }

        /// <summary>
        /// Only Ok results are handled. The list activity returns the chosen item as JSON in the
        /// SelectedItem extra; it is deserialized into ItemListViewModel, its FullDescription
        /// becomes the Text and its No the Value. Unmatched request codes are ignored.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.JobField:
                        ItemListViewModel jobItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        jobFormField.Text = jobItem.FullDescription;
                        jobFormField.Value = jobItem.No;
                        break;

                    case (int)RequestCode.CategoryField:
                        ItemListViewModel categoryItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        categoryFormField.Text = categoryItem.FullDescription;
                        categoryFormField.Value = categoryItem.No;
                        break;

                    case (int)RequestCode.PriorityField:
                        ItemListViewModel priorityItem = JsonConvert.DeserializeObject<ItemListViewModel>(data.GetStringExtra(MaintenanceItemListActivity.IntentExtra.SelectedItem.ToString()));
                        priorityFormField.Text = priorityItem.FullDescription;
                        priorityFormField.Value = priorityItem.No;
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the picker at the current Value. A chosen date puts a long date in Text and a
        /// short date in Value, and CreateNoteFromFields later parses that Value with
        /// DateTime.TryParse.
        /// </summary>
        private void Date_Click(object sender, EventArgs e)
        {
            DatePickerDialogFragment datePickerDialogFragment = DatePickerDialogFragment.NewInstance(dateFormField.Value);
            datePickerDialogFragment.OnDateSelected += (s, args) =>
            {
                dateFormField.Text = args.ToLongDateString();
                dateFormField.Value = args.ToShortDateString();
            };
            datePickerDialogFragment.Show(FragmentManager, DatePickerDialogFragment.TAG);
        }

        #endregion



        #region Logic

        /// <summary>
        /// Reloads the note from the service by the given note's ID rather than using the passed
        /// object. If it is found, every field's Text and Value are filled and the button switches
        /// to the save-changes label. If it is not found, editNote becomes null and the fields are
        /// left alone.
        /// </summary>
        public async Task SetEditedNoteAsync(FormNote noteModel)
        {
            editNote = await noteService.GetNoteByIdAsync(noteModel.ID);
            if (editNote != null)
            {
                jobFormField.Text = editNote.job_full_description;
                jobFormField.Value = editNote.JobNo;

                if (editNote.NoteDate.HasValue)
                {
                    // Unlike the picker, edit mode shows the date in short form in Text as well as
                    // in Value.
                    dateFormField.Text = editNote.NoteDate.Value.ToShortDateString();
                    dateFormField.Value = editNote.NoteDate.Value.ToShortDateString();
                }
                else
                {
                    dateFormField.Text = string.Empty;
                    dateFormField.Value = string.Empty;
                }

                subjectFormField.Text = editNote.Subject;
                subjectFormField.Value = editNote.Subject;

                categoryFormField.Text = editNote.note_category_full_description;
                categoryFormField.Value = editNote.CategoryNo;

                priorityFormField.Text = editNote.note_priority_full_description;
                priorityFormField.Value = editNote.PriorityNo;

                noteFormField.Text = editNote.NoteText;
                noteFormField.Value = editNote.NoteText;

                saveButton.SetText(Resource.String.Note_SaveChanges_Button);
            }
        }

        /// <summary>
        /// OnReviewAndSubmitClick fires only from the snackbar action after a successful save;
        /// OnSaveClick fires right after each successful save.
        /// </summary>
        public event EventHandler OnReviewAndSubmitClick;
        public event EventHandler OnSaveClick;
        /// <summary>
        /// Validates every field under the root view first. It then saves a one-note list and, on
        /// success, raises OnSaveClick and shows a snackbar before resetting the form. If the
        /// fragment has no view by then, only a toast is shown and no reset happens.
        /// </summary>
        private async void Save_Click(Object sender, EventArgs e)
        {
            if (!HasInvalidFields((ViewGroup)View))
            {
                await LoadAsync(async () =>
                {
                    List<FormNote> notes = new List<FormNote> { CreateNoteFromFields() };
                    if (notes != null && notes.Count > 0)
                    {
                        bool success = await noteService.SaveNotesAsync(notes, true);
                        if (success)
                        {
                            OnSaveClick?.Invoke(this, EventArgs.Empty);

                            if (View != null)
                            {
                                Snackbar.Make(View, Resource.String.Notes_Added_Notification, Snackbar.LengthLong)
                                    .SetAction(Resource.String.Notes_Added_Notification_Action, (args) =>
                                    {
                                        OnReviewAndSubmitClick?.Invoke(this, EventArgs.Empty);
                                    })
                                    .Show();
                                // Resetting clears editNote, so the next save creates a new note
                                // instead of updating the one just saved.
                                await ResetFormAsync();
                            }
                            else
                            {
                                Toast.MakeText(Application.Context, Resource.String.Notes_Added_Notification, ToastLength.Long).Show();
                            }
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.Error_UnSubmittedNotes, ToastLength.Long).Show();
                        }
                    }
                });
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.Error_InvalidNoteFields, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// When editing, this changes editNote in place. Empty strings become null for subject,
        /// category, priority and text, while the job Value is copied as it is. The date is set
        /// only if the Value parses, so an empty or unparseable date keeps whatever NoteDate the
        /// object already had.
        /// </summary>
        private FormNote CreateNoteFromFields()
        {
            FormNote formNote = editNote ?? new FormNote();

            formNote.JobNo = jobFormField?.Value;

            if (DateTime.TryParse(dateFormField.Value, out DateTime noteDate))
            {
                formNote.NoteDate = noteDate;
            }

            formNote.Subject = !string.IsNullOrEmpty(subjectFormField.Value) ? subjectFormField.Value : null;
            formNote.CategoryNo = !string.IsNullOrEmpty(categoryFormField.Value) ? categoryFormField.Value : null;
            formNote.PriorityNo = !string.IsNullOrEmpty(priorityFormField.Value) ? priorityFormField.Value : null;
            formNote.NoteText = !string.IsNullOrEmpty(noteFormField.Value) ? noteFormField.Value : null;

            return formNote;
        }

        /// <summary>
        /// Drops any edit in progress and puts the form back to its defaults.
        /// </summary>
        private async void Cancel_Click(object sender, EventArgs e)
        {
            await LoadAsync(async () =>
            {
                await ResetFormAsync();
            });
        }

        /// <summary>
        /// The order matters: edit state and fields are cleared before the defaults are loaded, so
        /// the defaults end up as the visible values.
        /// </summary>
        private async Task ResetFormAsync()
        {
            ResetEditedNote();
            ClearFields((ViewGroup)View);
            await ReloadUserDefaultsAsync();
        }

        private void ResetEditedNote()
        {
            editNote = null;
            saveButton.SetText(Resource.String.Note_SaveNew_Button);
        }

        /// <summary>
        /// Keeps Value in step with every keystroke in the subject and note fields.
        /// </summary>
        private void FormFieldEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((FormFieldEditText)sender).Value = e.Text.ToString();
        }

        #endregion

        #region User Defaults

        /// <summary>
        /// Builds a new popup anchored to the tapped view each time, with this fragment handling
        /// its item clicks.
        /// </summary>
        private void Options_Click(object sender, EventArgs e)
        {
            View view = sender as View;
            PopupMenu popupMenu = new PopupMenu(Activity, view);
            popupMenu.MenuInflater.Inflate(Resource.Menu.UserDefaultsOptionsPopupMenu, popupMenu.Menu);
            popupMenu.MenuItemClick += OptionsPopupMenu_MenuItemClick;
            popupMenu.Show();
        }

        /// <summary>
        /// Dispatches by menu item ID; any other item does nothing.
        /// </summary>
        private async void OptionsPopupMenu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.deleteUserDefaults:
                    await DeleteUserDefaultsAsync();
                    break;

                case Resource.Id.saveUserDefaults:
                    await SaveUserDefaultAsync();
                    break;
            }
        }

        /// <summary>
        /// Walks every form field under the root view and makes a user default from its FieldTag
        /// and Value for each visible field with a non-empty Value. The list is sent to the service
        /// even when it is empty. A toast reports the outcome.
        /// </summary>
        private async Task SaveUserDefaultAsync()
        {
            await LoadAsync(async () =>
            {
                List<UserDefault> newUserDefaults = new List<UserDefault>();
                LoopFields((ViewGroup)View, formField =>
                {
                    if (formField.IsVisible && !String.IsNullOrEmpty(formField.Value))
                    {
                        newUserDefaults.Add(
                                userDefaultsService.CreateUserDefault(UI_FUNCTION_LOCAL, formField.FieldTag, formField.Value)
                            );
                    }
                });

                bool saveSuccess = await userDefaultsService.SaveUserDefaultsAsync(newUserDefaults);

                if (saveSuccess)
                {
                    Toast.MakeText(Application.Context, Resource.String.UserDefaults_Saved, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.Error_UserDefaults_Save, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Deletes every stored default for the Notes function. The values currently on screen are
        /// not cleared or reloaded.
        /// </summary>
        private async Task DeleteUserDefaultsAsync()
        {
            await LoadAsync(async () =>
            {
                bool deleteSuccess = await userDefaultsService.DeleteUserDefaultsByUIFunctionAsync(UI_FUNCTION_LOCAL);

                if (deleteSuccess)
                {
                    Toast.MakeText(Application.Context, Resource.String.UserDefaults_Refreshed, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.Error_UserDefaults_Delete, ToastLength.Long).Show();
                }
            });
        }

        #endregion
    }
}
