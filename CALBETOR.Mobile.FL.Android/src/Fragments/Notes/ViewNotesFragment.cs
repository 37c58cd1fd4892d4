/*
 * Shows the stored notes in an expandable list where the user can review, select, submit, delete,
 * sort and refresh them. OnCreate builds the note list and adapter once, SetViews binds the views,
 * and ReloadNotesAsync fills the list from the injected note service, usually wrapped in
 * LoadAsync. SetIsEditing and SetIsExpanded keep the editing and expanded modes the same on the
 * list view and the adapter, and OnSaveInstanceState saves those modes to the bundle. _notes is
 * handed to the adapter when it is built and is then only changed in place, never reassigned. Each
 * change to it is followed by NotifyDataSetChanged, whose OnDataSetChanged callback refreshes the
 * review count and the select-all checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Notes;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Adapters.Notes;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using Object = Java.Lang.Object;

namespace CALBETOR.Mobile.FL.Android.Fragments.Notes
{
    public class ViewNotesFragment : BaseFragment
    {
        private ExpandableCustomOptionsListView _expandableListView;
        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;

        /// <summary>
        /// Created once in OnCreate and changed only with Clear, AddRange and Remove, so the
        /// reference given to the adapter stays the list being edited.
        /// </summary>
        private List<CrossPlatform.Library.DomainModel.CloudStorage.Note> _notes;
        private ViewNoteExpandableAdapter _expandableListAdapter;
        /// <summary>
        /// Labels for the sort spinner, read from a string array resource; the ?. leaves this null
        /// if the array is null.
        /// </summary>
        private List<string> _noteSortTypes;

        [ServiceDependency]
        private INoteService _noteService;

        /// <summary>
        /// Only used through ToString as a key in Arguments, so the key string is the member name.
        /// </summary>
        private enum ArgumentKeys
        {
            IsEditing
        }

        /// <summary>
        /// Keys for the bundle written in OnSaveInstanceState; they are separate from ArgumentKeys
        /// because they go into a different bundle.
        /// </summary>
        private enum SavedInstanceState
        {
            IsEditing,
            IsExpanded
        }

        /// <summary>
        /// Raised with the adapter's sender and note whenever the adapter reports an item click.
        /// </summary>
        public event EventHandler<CrossPlatform.Library.DomainModel.CloudStorage.Note> OnNoteEditClick;

        public static ViewNotesFragment NewInstance(bool isEditing = false)
        {
            // RetainInstance keeps this instance across configuration changes, so OnCreate does
            // not run again and the notes and adapter it built are still held when the view is
            // recreated.
            var fragment = new ViewNotesFragment()
            {
                RetainInstance = true
            };

            var args = new Bundle();
            args.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _notes = new List<CrossPlatform.Library.DomainModel.CloudStorage.Note>();
            _noteSortTypes = Resources.GetStringArray(Resource.Array.note_sortby_spinner_values)?.ToList();

            // Handlers are attached here, not in SetViews, so that a retained fragment whose view
            // is rebuilt does not subscribe them twice.
            _expandableListAdapter = new ViewNoteExpandableAdapter(Context.ApplicationContext, _notes);
            _expandableListAdapter.OnItemClicked += ExpandableListAdapter_OnItemClicked;
            _expandableListAdapter.OnItemDeleted += ExpandableListAdapter_OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += ExpandableListAdapter_OnDataSetChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.selectable_notes_layout, container, attachToRoot: false);

            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // A fresh creation loads notes. On restore, the modes come from the bundle
            // written in OnSaveInstanceState and notes reload only when none are held.
            if (savedInstanceState == null)
            {
                // Notes are loaded before the modes are set, so SetIsEditing acts on the loaded
                // notes. With NewInstance(true), ReloadNotesAsync leaves every note unselected
                // because the adapter is not yet editing, then SetIsEditing(true) sees the adapter
                // differ and selects them all.
                await LoadAsync(async () =>
                {
                    await ReloadNotesAsync();

                    SetIsExpanded(true);
                    SetIsEditing(Arguments.GetBoolean(ArgumentKeys.IsEditing.ToString(), defaultValue: false));
                });
            }
            else
            {
                // Restore the state from saved instance
                SetIsEditing(savedInstanceState.GetBoolean(SavedInstanceState.IsEditing.ToString()));
                SetIsExpanded(savedInstanceState.GetBoolean(SavedInstanceState.IsExpanded.ToString()));

                if (_notes.Count == 0)
                {
                    await LoadAsync(async () => await ReloadNotesAsync());
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Read from the list view, which SetIsEditing and SetIsExpanded keep equal to the
            // adapter's modes.
            outState.PutBoolean(SavedInstanceState.IsEditing.ToString(), _expandableListView.IsEditing);
            outState.PutBoolean(SavedInstanceState.IsExpanded.ToString(), _expandableListView.IsExpanded);
        }

        private void SetViews(View view)
        {
            // Every button and the list view used by SetIsEditing, SetIsExpanded and the handlers
            // are assigned here, so this must run before them.
            _expandableListView = view.FindViewById<ExpandableCustomOptionsListView>(Resource.Id.expandable_list_view);
            _submitButton = view.FindViewById<Button>(Resource.Id.button_submit);
            _cancelButton = view.FindViewById<Button>(Resource.Id.button_cancel);
            _reviewButton = view.FindViewById<Button>(Resource.Id.review_note_button);

            // Setup listeners
            _reviewButton.Click += (sender, args) => SetIsEditing(true);
            _cancelButton.Click += (sender, args) => SetIsEditing(false);
            _submitButton.Click += SubmitButton_Click;

            // Setup list
            TextView emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.empty_listview_display);
            emptyView.Text = GetString(Resource.String.no_notes_filter_results);
            _expandableListView.SetAdapter(_expandableListAdapter);
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
            _expandableListView.SetSpinnerSortTypes(_noteSortTypes); // Needs to be before the handler is attached below
            _expandableListView.OnRefresh += ExpandableListView_Refresh;
            _expandableListView.OnSelectAll_CheckedChange += ExpandableListView_SelectAll_CheckedChange;
            _expandableListView.OnSortTypeSpinner_ItemSelected += ExpandableListView_SortTypeSpinner_ItemSelected;
        }

        /// <summary>
        /// Public, so a host can force a reload. GetNotesAsync is started on the thread pool
        /// through Task.Run, and the loaded notes then replace the contents of _notes in place.
        /// </summary>
        public async Task ReloadNotesAsync()
        {
            // Load notes
            var loadedNotes = await Task.Run(async () => await _noteService.GetNotesAsync());

            _notes.Clear();
            _notes.AddRange(loadedNotes);

            // Set notes as selected to enable editing
            _notes.ForEach(x => x.IsSelected = _expandableListAdapter.IsEditing);

            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // get the checked notes selected
            var selectedNotes = _notes.Where(x => x.IsSelected)?.ToList();

            // check to make sure there is at least one checked note
            if (selectedNotes != null && selectedNotes.Any())
            {
                var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.ViewNotes_Submit_SubmitNotes_Title),
                                                               Resources.GetString(Resource.String.ViewNotes_Submit_SubmitNotes_Description),
                                                               Resources.GetString(Resource.String.ViewNotes_Submit_SubmitNotes_Positive),
                                                               Resources.GetString(Resource.String.ViewNotes_Dialog_Negative),
                                                               null);
                // Runs only on confirmation; the negative button leaves the notes unchanged.
                dialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        var isSuccessful = await _noteService.SubmitNotesAsync(selectedNotes);

                        if (isSuccessful)
                        {
                            // Notes leave the local list only after the service reports success;
                            // on failure they stay in place and only a toast is shown.
                            selectedNotes.ForEach(x => _notes.Remove(x));
                            _expandableListAdapter.NotifyDataSetChanged();
                            Toast.MakeText(Application.Context, Resource.String.ViewNotes_Submit_Toast_Success, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.ViewNotes_Submit_Toast_Failure, ToastLength.Long).Show();
                        }
                    });
                };
                dialog.Show(FragmentManager, GetString(Resource.String.ViewNotes_Submit_SubmitNote_Tag));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.ViewNotes_Submit_Toast_NothingSelected, ToastLength.Long)?.Show();
            }
        }

        /// <summary>
        /// Runs after each NotifyDataSetChanged call in this class. With three notes of which two
        /// are selected, All returns false and the checkbox is cleared; with no notes, All returns
        /// true and the checkbox is checked.
        /// </summary>
        private void ExpandableListAdapter_OnDataSetChanged(object sender, EventArgs e)
        {
            // The moment a child note is expanded this resets the visibility because 
            // the list view is being measured and placed again, reset it.
            if (!_expandableListView.IsEditing)
            {
                SetIsExpanded(_expandableListView.IsExpanded);
            }

            // Update the count on the review button
            UpdateSavedNoteCount();

            // Update the select all checkbox
            _expandableListView.UpdateAllSelected(_notes.All(x => x.IsSelected));
        }

        /// <summary>
        /// Asks for confirmation, then deletes the note through the service and removes it locally
        /// only if the service succeeds.
        /// </summary>
        private void ExpandableListAdapter_OnItemDeleted(object sender, CrossPlatform.Library.DomainModel.CloudStorage.Note e)
        {
            var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.ViewNotes_Submit_DeleteNote_Title),
                                                           Resources.GetString(Resource.String.ViewNotes_Submit_DeleteNote_Description),
                                                           Resources.GetString(Resource.String.ViewNotes_Submit_DeleteNote_Positive),
                                                           Resources.GetString(Resource.String.ViewNotes_Dialog_Negative),
                                                           null);
            dialog.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    var isSuccessful = await _noteService.DeleteNoteAsync(e);

                    if (isSuccessful)
                    {
                        _notes.Remove(e);
                        _expandableListAdapter.NotifyDataSetChanged();
                        Toast.MakeText(Application.Context, Resource.String.ViewNotes_Submit_DeleteToast_Success, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.ViewNotes_Submit_DeleteToast_Failure, ToastLength.Long).Show();
                    }
                });
            };
            dialog.Show(FragmentManager, GetString(Resource.String.delete_note_dialog_tag));
        }

        private void ExpandableListAdapter_OnItemClicked(object sender, CrossPlatform.Library.DomainModel.CloudStorage.Note e)
        {
            // Editing a note is left to whoever subscribes to OnNoteEditClick; with no subscriber
            // nothing happens.
            OnNoteEditClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Needs SetViews to have run, since it sets the button visibility directly. In editing
        /// mode Cancel and Submit are shown and Review is hidden, and the reverse outside it.
        /// </summary>
        public void SetIsEditing(bool isEditing)
        {
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _expandableListView.IsEditing = isEditing;

            // Selection is reset only when the mode actually changes. Calling it again with the
            // same value, for example on restore of a retained fragment already in editing mode,
            // keeps the user's current selection.
            if (_expandableListAdapter.IsEditing != isEditing)
            {
                _notes.ForEach(x => x.IsSelected = isEditing);

                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Sets the same flag on both the list view and the adapter so they stay in step, and so
        /// OnSaveInstanceState can read it back from the list view.
        /// </summary>
        private void SetIsExpanded(bool isExpanded)
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        private void UpdateSavedNoteCount()
        {
            // The count is the total number of notes held, not the number selected: the
            // Notes_Review string, a space, then _notes.Count.
            _reviewButton.Text = _reviewButton.Context.GetString(Resource.String.Notes_Review) + " " + _notes.Count;
        }

        /// <summary>
        /// Unlike the other loads, this one is not wrapped in LoadAsync; the list view's refresh
        /// indicator is stopped only after the reload has finished.
        /// </summary>
        private async void ExpandableListView_Refresh(object sender, EventArgs e)
        {
            await ReloadNotesAsync();
            _expandableListView.StopRefreshing();
        }

        private void ExpandableListView_SelectAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Check or un check all notes in order to enable multiple select
            _notes.ForEach(x => x.IsSelected = e.IsChecked);

            // Redraws every row and also triggers OnDataSetChanged, which sets the select-all
            // checkbox again from the new selection.
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void ExpandableListView_SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            switch (e.Position)
            {
                // Positions follow the order of note_sortby_spinner_values: 0 sorts by date and 1 by
                // job. Any other position leaves SortBy unchanged but still refreshes the list.
                case 0:
                    _expandableListAdapter.SortBy = Android.Enumerations.SortBy.Date;
                    break;
                case 1:
                    _expandableListAdapter.SortBy = Android.Enumerations.SortBy.Job;
                    break;
            }
            // Called for every position, so the list is redrawn and OnDataSetChanged runs even
            // when SortBy was left unchanged.
            _expandableListAdapter.NotifyDataSetChanged();
        }
    }
}
