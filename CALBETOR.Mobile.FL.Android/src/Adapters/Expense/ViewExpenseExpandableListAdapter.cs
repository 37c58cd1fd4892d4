/*
 * Shows a list of timecard expenses as collapsible groups, keyed by job, expense category, date or
 * employee according to SortBy. PerformSort rebuilds the grouped list from the raw timecards, and
 * the overridden NotifyDataSetChanged runs it before every redraw, so the view always reads
 * freshly grouped data. Group and child views are bound from that grouped list by position, with
 * checkboxes for bulk selection while IsEditing is set. Checkbox changes and child clicks write
 * IsSelected back onto the timecards and trigger another notify, while deletes and non-editing
 * clicks are raised as events for the owner to handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
    class ViewExpenseExpandableListAdapter : BaseExpandableListAdapter, global::Android.Widget.ExpandableListView.IOnChildClickListener
    {
        /// <summary>
        /// Decides both the grouping key in PerformSort and which two fields each child row shows
        /// as details in GetChildView.
        /// </summary>
        public SortBy SortBy { get; set; } = SortBy.Employee;
        /// <summary>
        /// While true, rows show checkboxes and delete buttons, and a child click toggles selection
        /// instead of raising OnItemClicked.
        /// </summary>
        public bool IsEditing { get; set; }
        public bool IsExpanded { get; set; }
        public event EventHandler<Timecard> OnItemDeleted;
        public event EventHandler<Timecard> OnItemClicked;
        public event EventHandler OnDataSetChanged;

        private readonly Context _context;
        /// <summary>
        /// Holds the caller's list reference, so timecards added to or removed from that list
        /// appear after the next NotifyDataSetChanged.
        /// </summary>
        private List<Timecard> _expenseList;
        /// <summary>
        /// Built only by PerformSort; every position argument the list view passes in indexes this
        /// list, so it must be rebuilt whenever _expenseList changes.
        /// </summary>
        private List<IGrouping<string, Timecard>> _sortedExpenses;
        private List<ExpenseCategory> _expenseCategoryList;

        private ViewExpenseViewModel _viewModel;

        public ViewExpenseExpandableListAdapter(
            Context context,
            List<Timecard> expenseList,
            List<ExpenseCategory> expenseCategoryList)
        {
            _context = context;
            _expenseList = expenseList;
            _expenseCategoryList = expenseCategoryList;
        }

        /// <summary>
        /// Reports zero groups until PerformSort has run at least once, since the constructor does
        /// not sort.
        /// </summary>
        public override int GroupCount =>_sortedExpenses?.Count() ?? 0;

        /// <summary>
        /// Timecards are first ordered by date and then grouped, and grouping keeps that order, so
        /// children inside each group run oldest first while the groups themselves are ordered by
        /// key through the named comparer.
        /// </summary>
        public void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Job:
                    _sortedExpenses =
                        (from timecard in _expenseList
                            orderby timecard.TimecardDate
                            group timecard by timecard.job_full_description
                            into grp
                            select grp).OrderBy(grp => grp.Key, new DescriptionIdComparer()).ToList();
                    break;
                case SortBy.ExpenseCategory:
                     // A timecard whose category ID matches no entry, or any timecard when the
                     // category list is null, is grouped under a null key.
                     _sortedExpenses =
                        (from timecard in _expenseList
                            orderby timecard.TimecardDate
                            group timecard by _expenseCategoryList?.Find(e =>
                                e.ExpenseCategoryID == timecard.ExpenseCategoryID)?.Name
                            into grp
                            select grp).OrderBy(grp => grp.Key, new DescriptionIdComparer()).ToList();
                    break;
                case SortBy.Date:
                    // Requires every timecard to have a TimecardDate; the key is the date as
                    // month/day/year followed by the abbreviated weekday, ordered through
                    // DateTimeCompare.
                    _sortedExpenses =
                        (from timecard in _expenseList
                            orderby timecard.TimecardDate
                            group timecard by timecard.TimecardDate.Value.ToString("MM/dd/yyyy - ddd")
                            into grp
                            select grp).OrderBy(grp => grp.Key, new DateTimeCompare()).ToList();
                    break;
                case SortBy.Employee:
                    _sortedExpenses =
                        (from timecard in _expenseList
                            orderby timecard.TimecardDate
                            group timecard by timecard.employee_full_description
                            into grp
                            select grp).OrderBy(grp => grp.Key, new DescriptionIdComparer()).ToList();
                    break;
            }
        }

        /// <summary>
        /// Ids below are derived from positions, which change whenever a re-sort moves groups or
        /// children.
        /// </summary>
        public override bool HasStableIds => false;

        /// <summary>
        /// Sorting comes before the base call so the list view, when it asks for counts and views
        /// again, already sees the regrouped data.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // The list view needs a Java object, so the timecard is wrapped rather than returned
            // directly.
            return new JavaObjectWrapper<Timecard>()
            {
                Obj = _sortedExpenses[groupPosition].ToList()[childPosition]
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _sortedExpenses[groupPosition].ToList().Count();
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // The view holder keeps the looked-up child controls in the row's Tag, so a recycled
            // row skips the layout inflation and the FindViewById calls.
            ViewExpenseListChildViewHolder viewHolder = new ViewExpenseListChildViewHolder();

            if (convertView == null)
            {
                LayoutInflater inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.view_expense_child_list_item, parent, false);

                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.chkExpenseChildCheckbox);
                viewHolder.SubHeading = convertView.FindViewById<TextView>(Resource.Id.txtExpenseChildSubHeading);
                viewHolder.DetailOneText = convertView.FindViewById<TextView>(Resource.Id.txtExpenseChildDetailText);
                viewHolder.DetailTwoText = convertView.FindViewById<TextView>(Resource.Id.txtExpenseChildDetailTwoText);
                viewHolder.DetailOneTextLabel = convertView.FindViewById<TextView>(Resource.Id.txtExpenseChildDetailTextLabel);
                viewHolder.DetailTwoTextLabel = convertView.FindViewById<TextView>(Resource.Id.txtExpenseChildDetailTwoTextLabel);
                viewHolder.Amount = convertView.FindViewById<TextView>(Resource.Id.txtExpenseChildAmount);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.btnExpenseChildListDelete);
                viewHolder.AttachmentImage = convertView.FindViewById<ImageView>(Resource.Id.imgExpenseChildAttachment);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewExpenseListChildViewHolder;
            }

            var expense = _sortedExpenses[groupPosition].ToList()[childPosition];
            // Each mode shows the attributes that are not the group key; for example, under
            // Employee grouping the row shows the date as subheading with job and category as
            // details.
            switch (SortBy)
            {
                case SortBy.Date:
                    viewHolder.SubHeading.Text = expense.job_full_description;
                    viewHolder.DetailOneText.Text = expense.employee_full_description;
                    // Needs a non-null ExpenseCategoryID; an ID with no matching category leaves
                    // the text null.
                    viewHolder.DetailTwoText.Text = _expenseCategoryList.Find(e => e.ExpenseCategoryID == expense.ExpenseCategoryID.Value)
                        ?.Name;
                    viewHolder.DetailOneTextLabel.Text = _context.Resources.GetString(Resource.String.Person);
                    viewHolder.DetailTwoTextLabel.Text = _context.Resources.GetString(Resource.String.Category);
                    break;
                case SortBy.Job:
                    viewHolder.SubHeading.Text = expense.TimecardDate.Value.ToString("MM/dd/yyyy - ddd");
                    viewHolder.DetailOneText.Text = expense.employee_full_description;
                    viewHolder.DetailTwoText.Text = _expenseCategoryList.Find(e => e.ExpenseCategoryID == expense.ExpenseCategoryID.Value)
                        ?.Name;
                    viewHolder.DetailOneTextLabel.Text = _context.Resources.GetString(Resource.String.Person);
                    viewHolder.DetailTwoTextLabel.Text = _context.Resources.GetString(Resource.String.Category);
                    break;
                case SortBy.ExpenseCategory:
                    viewHolder.SubHeading.Text = expense.TimecardDate.Value.ToString("MM/dd/yyyy - ddd");
                    viewHolder.DetailOneText.Text = expense.job_full_description;
                    viewHolder.DetailTwoText.Text = expense.employee_full_description;
                    viewHolder.DetailOneTextLabel.Text = _context.Resources.GetString(Resource.String.Job);
                    viewHolder.DetailTwoTextLabel.Text = _context.Resources.GetString(Resource.String.Person);
                    break;
                case SortBy.Employee:
                    viewHolder.SubHeading.Text = expense.TimecardDate.Value.ToString("MM/dd/yyyy - ddd");
                    viewHolder.DetailOneText.Text = expense.job_full_description;
                    viewHolder.DetailTwoText.Text = _expenseCategoryList.Find(e => e.ExpenseCategoryID == expense.ExpenseCategoryID.Value)
                        ?.Name;
                    viewHolder.DetailOneTextLabel.Text = _context.Resources.GetString(Resource.String.Job);
                    viewHolder.DetailTwoTextLabel.Text = _context.Resources.GetString(Resource.String.Category);
                    break;
            }
            // Formats as currency with two decimals using the current culture.
            viewHolder.Amount.Text = expense.Amount.ToString("C2");
            // Invisible keeps the icon's space so rows line up, while the edit controls below use
            // Gone and collapse entirely.
            viewHolder.AttachmentImage.Visibility = expense.TimecardImageCount == 0 ? ViewStates.Invisible : ViewStates.Visible;
            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone; 
            
            // The row may be recycled from another timecard, so the old listener is removed before
            // Checked is set; otherwise setting it would fire that listener and write the state
            // onto the wrong timecard.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = expense.IsSelected;
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                expense.IsSelected = viewHolder.ChildCheckbox.Checked;
                // Re-notifying redraws the group header so its checkbox reflects whether every
                // child is now selected.
                NotifyDataSetChanged();
            }));

            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                // The adapter does not remove the timecard itself; the handler must change the
                // list and call NotifyDataSetChanged.
                OnItemDeleted?.Invoke(this, expense);
            }));

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // Wraps the group key string, which can be null when grouping by category.
            return new JavaObjectWrapper<string>()
            {
                Obj = _sortedExpenses[groupPosition].Key
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ViewExpenseListGroupViewHolder viewHolder = new ViewExpenseListGroupViewHolder();

            if (convertView == null)
            {
                LayoutInflater inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.view_expense_group_list_item, parent, false);

                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.chkExpenseGroupCheckbox);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.txtExpenseGroupTitle);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.imgExpenseGroupToggle);
                viewHolder.AmountSubTotalTextView = convertView.FindViewById<TextView>(Resource.Id.txtExpenseGroupSubTotal);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewExpenseListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = _sortedExpenses[groupPosition].Key;
            // Sums the Amount of every timecard in the group; for amounts 10.00, 5.50 and 4.50 the
            // header shows a subtotal of 20.00 in the current currency format.
            viewHolder.AmountSubTotalTextView.Text = _sortedExpenses[groupPosition].Select(x => x.Amount).Sum().ToString("C2");

            // Detached first for the same recycling reason as the child checkbox, so binding the
            // state does not run the bulk-select handler.
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // Checked only when no child is unselected; with three children of which two are
            // selected the box shows unchecked.
            viewHolder.GroupCheckBox.Checked = !_sortedExpenses[groupPosition].ToList().Any(x => x.IsSelected == false);
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                // Applies the header's new state to every child, so checking selects all of them
                // and unchecking clears all of them.
                _sortedExpenses[groupPosition].ToList().ForEach(x =>
                {
                    x.IsSelected = viewHolder.GroupCheckBox.Checked;
                });
                NotifyDataSetChanged();
            }));

            // Reads the expansion state from the parent, which therefore has to be an
            // ExpandableListView, and picks the minus or plus icon accordingly.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_minus);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_plus);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Fires only if this adapter is also registered as the list's child click listener.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var expense = _sortedExpenses[groupPosition].ToList()[childPosition];
            if (IsEditing)
            {
                expense.IsSelected = !expense.IsSelected;
                // Redraws so the row checkbox and the group header checkbox show the toggled
                // selection.
                NotifyDataSetChanged();
            }
            else
            {
                OnItemClicked?.Invoke(this, expense);
            }
            
            // Returning true marks the click as handled in both modes.
            return true;
        }
    }
}
