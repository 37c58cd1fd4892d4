/*
 * Shows timecards in an ExpandableListView, grouped by job, date or employee according to SortBy.
 * Each group header shows the group's total hours, and each child row shows one timecard's
 * details. The grouped list is rebuilt only inside NotifyDataSetChanged, so GroupCount is 0 until
 * that has been called once, and every position lookup goes through that grouped list. In edit
 * mode, group and child checkboxes and a delete button appear; toggling a checkbox writes
 * IsSelected on the timecards and calls NotifyDataSetChanged to re-group and raise
 * OnDataSetChanged. Outside edit mode, a child click raises OnItemClicked instead.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    public class ViewTimeCardExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        #region Private variables

        /// <summary>
        /// The source timecards. Checkbox handlers and child clicks change their IsSelected flags
        /// in place.
        /// </summary>
        private List<Timecard> _timeCards;
        /// <summary>
        /// Built by PerformSort. Group and child positions from the list view index into this list,
        /// not into _timeCards.
        /// </summary>
        private List<IGrouping<string, Timecard>> _sortedTimeCards = new List<IGrouping<string, Timecard>>();

        private readonly Context _context;

        #endregion Private variables

        #region Properties

        /// <summary>
        /// Controls checkbox and delete-button visibility and switches OnChildClick between
        /// toggling selection and raising OnItemClicked. Rows show a change only when they are next
        /// redrawn.
        /// </summary>
        public bool IsEditing { get; set; }
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Chooses both the grouping in PerformSort and the child title format in GetChildView.
        /// </summary>
        public SortBy SortBy { get; set; } = SortBy.Job;

        #endregion Properties

        #region Events

        public event EventHandler<Timecard> OnItemDeleted;
        public event EventHandler<Timecard> OnItemClicked;
        public event EventHandler OnDataSetChanged;
       
        #endregion Events

        #region Constructor

        public ViewTimeCardExpandableAdapter(Context context, List<Timecard> timeCards)
        {
            _timeCards = timeCards;
            _context = context;
        }

        #endregion Constructor

        #region Methods
        /// <summary>
        /// Sorts the cards first because GroupBy keeps source order inside each group, then orders
        /// the groups by key with a custom comparer. Job and Employee groups list their children by
        /// date. Date groups use the "MM/dd/yyyy - ddd" string as the key and list children by
        /// employee. Every timecard needs a TimecardDate, since reading .Value on an empty nullable
        /// throws.
        /// </summary>
        void PerformSort()
        {
            switch (this.SortBy)
            {
                case SortBy.Job:
                    _sortedTimeCards = _timeCards.OrderBy(x => x.TimecardDate.Value).GroupBy(x => x.job_full_description).Select(x=>x).OrderBy(x=>x.Key, new DescriptionIdComparer()).ToList();
                    break;
                case SortBy.Date:
                    _sortedTimeCards = _timeCards.OrderBy(x => x.employee_full_description).GroupBy(x => x.TimecardDate.Value.ToString("MM/dd/yyyy - ddd")).Select(x => x).OrderBy(x => x.Key, new DateTimeCompare()).ToList();
                    break;
                case SortBy.Employee:
                    _sortedTimeCards = _timeCards.OrderBy(x => x.TimecardDate.Value).GroupBy(x => x.employee_full_description).Select(x => x).OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;

            }
        }

        public override int GroupCount
        {
            get
            {
                return _sortedTimeCards.Count;
            }
        }

        public override bool HasStableIds => false;
        /// <summary>
        /// Re-groups before notifying so the redraw reads fresh groups. OnDataSetChanged fires
        /// before the base notification.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();

        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // The result is wrapped because this API must return a Java.Lang.Object. The group is
            // materialized with ToList so it can be indexed.
            return new JavaObjectWrapper<Timecard>() { Obj = _sortedTimeCards[groupPosition].ToList()[childPosition] };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // The id is built from the group and child positions, so it changes whenever
            // re-sorting moves items, which fits HasStableIds being false.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _sortedTimeCards[groupPosition].ToList().Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // A new holder is created on every call but is replaced by the tagged one when a
            // recycled view is reused.
            ViewTimeCardListChildViewHolder viewHolder = new ViewTimeCardListChildViewHolder();
            if (convertView == null)
            {

                var layoutInflater = LayoutInflater.From(parent.Context);
                convertView = layoutInflater.Inflate(Resource.Layout.ViewTimeCardListChild, parent, false);

                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.ChildCheckBox);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.DeleteImageButton);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.TitleTextView);
                viewHolder.DetailTextView = convertView.FindViewById<TextView>(Resource.Id.DetailTextView);
                viewHolder.HoursTextView = convertView.FindViewById<TextView>(Resource.Id.HoursTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewTimeCardListChildViewHolder;
            }

            Timecard timeCard = _sortedTimeCards[groupPosition].ToList()[childPosition];

            // The title leaves out what the group header already shows. Job groups show date and
            // employee, Employee groups show date and job, and Date groups show employee and job.
            switch(SortBy)
            {
                case SortBy.Job:
                    viewHolder.TitleTextView.Text = $"{timeCard.TimecardDate.Value.ToString("MM/dd/yyyy - ddd")} {timeCard.employee_full_description}";
                    break;
                case SortBy.Employee:
                   viewHolder.TitleTextView.Text = $"{timeCard.TimecardDate.Value.ToString("MM/dd/yyyy - ddd")} {timeCard.job_full_description}";
                    break;
                case SortBy.Date:
                    viewHolder.TitleTextView.Text = $"{timeCard.employee_full_description} {timeCard.job_full_description}";
                    break;
                default:
                    break;
            }

            // The phase is prefixed with " / " only when present. For example, phase "P1", cost
            // code "C1" and earn code "E1" give "P1 / C1 - E1"; without a phase the text is "C1 -
            // E1".
            var phase_desc = !string.IsNullOrEmpty(timeCard?.phase_full_description) ? timeCard?.phase_full_description + " / " : "";

            viewHolder.DetailTextView.Text = phase_desc + timeCard?.cost_code_full_description + " - " + timeCard?.earn_code_full_description;
            // A non-zero Amount is shown as currency. Otherwise the row shows start and stop times
            // if both are set, or else hours to two decimals, so 7.5 shows as "7.50 hrs".
            if (timeCard.Amount != 0)
            {
                viewHolder.HoursTextView.Text = timeCard.Amount.ToString("C2") ?? "";
            }
            else
            {
                if (timeCard.StartTime.HasValue && timeCard.StopTime.HasValue)
                {
                    viewHolder.HoursTextView.Text = timeCard.StartTime.Value.ToShortTimeString() + " - " + timeCard.StopTime.Value.ToShortTimeString();
                }
                else
                {
                    viewHolder.HoursTextView.Text = timeCard.Hours.ToString("F2") + " hrs";
                }
            }
            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // The listener is cleared before setting Checked so that restoring a recycled view's
            // state does not fire the previous timecard's handler.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = timeCard.IsSelected;
            // The handler captures this row's timecard and calls NotifyDataSetChanged, which
            // redraws the group checkbox to match.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                timeCard.IsSelected = viewHolder.ChildCheckbox.Checked;
                this.NotifyDataSetChanged();
            }));
            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                OnItemDeleted?.Invoke(this, timeCard);
            }));

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>() { Obj = _sortedTimeCards[groupPosition].Key };
        }

        public override long GetGroupId(int groupPosition)
        {
            // Group ids are plain positions, so they shift when re-sorting reorders groups.
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ViewTimeCardListGroupViewHolder viewHolder = new ViewTimeCardListGroupViewHolder();

            if (convertView == null)
            {
                var layoutInflater = LayoutInflater.From(parent.Context);
                convertView = layoutInflater.Inflate(Resource.Layout.ViewTimeCardListGroup, parent, false);

                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.GroupCheckBox);
                viewHolder.HoursTextView = convertView.FindViewById<TextView>(Resource.Id.HoursTextView);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.TitleTextView);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.ToggleImageView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewTimeCardListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = _sortedTimeCards[groupPosition].Key;
            // Sums Hours over all children, including cards displayed by Amount, so children with
            // 8 and 4.5 hours give "12.50 hrs".
            viewHolder.HoursTextView.Text = _sortedTimeCards[groupPosition].ToList().Sum(x => x.Hours).ToString("F2") + " hrs";
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // Checked only when every child is selected; a single unselected child leaves it
            // unchecked.
            viewHolder.GroupCheckBox.Checked = !_sortedTimeCards[groupPosition].ToList().Any(x => x.IsSelected == false);
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                // Applies the box's new state to every card in the group captured at bind time,
                // then re-groups and redraws.
                _sortedTimeCards[groupPosition].ToList().ForEach(x=> x.IsSelected = viewHolder.GroupCheckBox.Checked);
                this.NotifyDataSetChanged();
            }));
            // The parent must be an ExpandableListView for this cast. The arrow image follows the
            // group's current expansion state.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.open_arrow);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.closed_arrow);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var timeCard = _sortedTimeCards[groupPosition].ToList()[childPosition];

            // In edit mode a tap toggles the card's selection instead of opening it. Returning
            // true marks the click as handled in both modes.
            if (IsEditing)
            {
                timeCard.IsSelected = !timeCard.IsSelected;
                NotifyDataSetChanged();
            } 
            else
            {
                OnItemClicked?.Invoke(this, timeCard);
            }
            return true;
        }

        #endregion Methods
    }
}
