/*
 * Shows a flat list of notes in an ExpandableListView as groups, keyed either by a formatted date
 * or by the job description, depending on SortBy. PerformSort groups the caller's list into
 * _sortedNotes, and every position-based getter and view binder reads from that grouping, so there
 * are no groups until NotifyDataSetChanged is first called. In editing mode rows show checkboxes
 * and a delete button, and checkbox changes and child clicks write IsSelected straight onto the
 * Note objects before calling NotifyDataSetChanged. NotifyDataSetChanged regroups, raises
 * OnDataSetChanged and refreshes the list. Outside editing mode a child click raises
 * OnItemClicked, and the delete button raises OnItemDeleted for the host to handle.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Note;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.Notes
{
    /// <summary>
    /// Serves both as the adapter and as the child-click listener, so OnChildClick runs only if the
    /// host also registers the adapter in that second role.
    /// </summary>
    class ViewNoteExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        /// <summary>
        /// Holds the caller's list reference rather than a copy, so notes the caller adds or
        /// removes show up only after the next NotifyDataSetChanged regroups them.
        /// </summary>
        List<Note> _notes;
        /// <summary>
        /// Rebuilt only by PerformSort; the index of a group in this list is the group position the
        /// list view passes to every getter below.
        /// </summary>
        List<IGrouping<string, Note>> _sortedNotes;
        readonly Context _context;

        public bool IsEditing { get; set; } = false;
        public bool IsExpanded { get; set; } = false;

        /// <summary>
        /// Changing this alone does not regroup; the new grouping waits for the next
        /// NotifyDataSetChanged.
        /// </summary>
        public SortBy SortBy { get; set; } = SortBy.Job;

        public event EventHandler<Note> OnItemDeleted;
        public event EventHandler<Note> OnItemClicked;
        public event EventHandler OnDataSetChanged;

        public ViewNoteExpandableAdapter(Context context, List<Note> notes)
        {
            // Stays empty until the first NotifyDataSetChanged, so GroupCount is 0 at first even
            // when notes is non-empty.
            _sortedNotes = new List<IGrouping<string, Note>>();
            _notes = notes;
            _context = context;
        }

        /// <summary>
        /// GroupBy keeps source order inside each group, so the first OrderBy sets the child order
        /// and the last one sets the group order. For example, by Date, notes for one day are
        /// listed by job description. By Job, a job's notes are listed by NoteDate.
        /// Any other SortBy value leaves the previous grouping in place.
        /// </summary>
        private void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Date:
                    // Grouping on the formatted date string puts all notes from one calendar day
                    // in one group, and NoteDate.Value means every note needs a date in this mode.
                    _sortedNotes = _notes.OrderBy(x => x.job_full_description).GroupBy(x => x.NoteDate.Value.ToString("MM/dd/yyyy - ddd")).Select(x => x).OrderBy(x => x.Key, new DateTimeCompare()).ToList();
                    break;
                case SortBy.Job:
                    _sortedNotes = _notes.OrderBy(x => x.NoteDate).GroupBy(x => x.job_full_description).Select(x => x).OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;
            }
        }

        public override int GroupCount
        {
            get { return _sortedNotes.Count; }
        }

        public override bool HasStableIds
        {
            // False because group and child ids are positions, and positions shift whenever a
            // regroup reorders the notes.
            get { return false; }
        }

        public override void NotifyDataSetChanged()
        {
            // The regroup runs before the base notify so the list view re-queries counts and views
            // against the new grouping, and OnDataSetChanged handlers already see the rebuilt
            // _sortedNotes.
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper<Note>
            {
                Obj = _sortedNotes[groupPosition].ToList()[childPosition]
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Builds the id from the two positions through the base helper, matching HasStableIds
            // being false.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Each call enumerates the group afresh, and a group produced by GroupBy always holds
            // at least one note.
            return _sortedNotes[groupPosition].ToList().Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewNoteListChildViewHolder();
            // A recycled row already carries its holder in Tag, so only a new row is inflated and
            // has its views looked up.
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.view_note_child, parent, false);

                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.note_checkbox_child_body);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.delete_item);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.note_child_title_text);
                viewHolder.DetailTextView = convertView.FindViewById<TextView>(Resource.Id.note_child_detail_text);
                viewHolder.HoursTextView = convertView.FindViewById<TextView>(Resource.Id.note_child_hours_text);

                convertView.Tag = viewHolder;
            }

            // Reads the holder back from Tag on both paths, so the holder created above is
            // discarded when the row is recycled.
            viewHolder = convertView.Tag as ViewNoteListChildViewHolder;
            var note = _sortedNotes[groupPosition].ToList()[childPosition];

            switch (SortBy)
            {
                case SortBy.Date:
                    // In date mode the group header already holds the date, so the child title
                    // repeats it and the detail carries the job, subject and text.
                    viewHolder.TitleTextView.Text = note.NoteDate.Value.ToString("MM/dd/yyyy - ddd") ?? "";
                    viewHolder.DetailTextView.Text = note.job_full_description + " \n" + note.Subject + ": " + note.NoteText;
                    break;
                case SortBy.Job:
                    viewHolder.TitleTextView.Text = note.job_full_description ?? "";
                    // The null-conditional turns a missing date into null, which concatenates as
                    // empty, so a dateless note's detail starts with the space and line break
                    // followed by "Subject: text".
                    viewHolder.DetailTextView.Text = note.NoteDate?.ToString("MM/dd/yyyy - ddd") + " \n" + note.Subject + ": " + note.NoteText;
                    break;
            }

            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // The old listener must come off before Checked is set, or restoring a recycled row's
            // state would fire the previous note's handler, changing that note and triggering a
            // regroup.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = note.IsSelected;
          
            // The lambda captures the note bound now, so replacing the listener on every bind
            // keeps a recycled checkbox writing to its current note.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                note.IsSelected = viewHolder.ChildCheckbox.Checked;
                NotifyDataSetChanged(); // We need to do this since we are changing the underlying data!
            }));

            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                // The adapter only reports the note and does not remove it from _notes itself.
                OnItemDeleted?.Invoke(this, note);
            }));

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>
            {
                Obj = _sortedNotes[groupPosition].Key
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            // The position serves as the id, consistent with HasStableIds being false.
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewNoteListGroupViewHolder();
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.view_note_group, parent, false);
                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.note_checkbox_group_body);
                viewHolder.HoursTextView = convertView.FindViewById<TextView>(Resource.Id.note_group_hours_text);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.note_group_title_text);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.toggle_note_image);

                convertView.Tag = viewHolder;
            }

            viewHolder = convertView.Tag as ViewNoteListGroupViewHolder;
            viewHolder.TitleTextView.Text = _sortedNotes[groupPosition].Key;
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // Checked only when no note in the group is unselected; for example, a group of three
            // notes with two selected shows unchecked.
            viewHolder.GroupCheckBox.Checked = !_sortedNotes[groupPosition].ToList().Any(x => !x.IsSelected);
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                // Ticking or unticking the header applies that single state to every note in the
                // group, so a partly selected group becomes fully selected when ticked.
                _sortedNotes[groupPosition].ToList().ForEach(x =>
                {
                    x.IsSelected = viewHolder.GroupCheckBox.Checked;
                });
                NotifyDataSetChanged(); // We need to do this to refresh the data!
            }));
           
            // The cast ties this adapter to an ExpandableListView parent, and the arrow icon
            // follows the list's own expanded state for the group.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_expand_less_black_24dp);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_expand_more_black_24dp);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            // Edit mode toggles selection and regroups so the child checkbox and the group header
            // checkbox redraw together, and returning true in both branches marks the click as
            // handled.
            Note item = _sortedNotes[groupPosition].ToList()[childPosition];
            if (IsEditing)
            {
                item.IsSelected = !item.IsSelected;
                NotifyDataSetChanged();
            }
            else
            {
                OnItemClicked?.Invoke(this, item);
            }
            return true;
        }
    }
}
