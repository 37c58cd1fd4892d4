/*
 * Shows purchase order headers from ViewPurchaseOrderViewModel in an ExpandableListView and leaves
 * grouping, sorting and all row text to the view model. Every getter reads
 * _viewModel.SortedPOItems by group and child position. NotifyDataSetChanged asks the view model
 * to PerformSort before it raises OnDataSetChanged and refreshes the list. In editing mode rows
 * show checkboxes and a delete button, and checkbox changes and child clicks set IsSelected on a
 * single header, or on a whole group through SelectedGroup, then regroup. Outside editing mode a
 * child click raises OnPOItemClick, and the delete button raises OnPOItemDelete for the host to
 * act on.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.ViewHolders.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders;
using System;
using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Adapters.PurchaseOrders
{
    /// <summary>
    /// Serves both as the adapter and as the child-click listener, so OnChildClick runs only if the
    /// host also registers the adapter in that second role.
    /// </summary>
    public class ViewPurchaseOrderExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {

        Context _context;

        /// <summary>
        /// The view model owns the grouped data and the adapter keeps no copy, so counts and rows
        /// reflect SortedPOItems as the view model holds it at each call.
        /// </summary>
        ViewPurchaseOrderViewModel _viewModel;

        public bool IsEditing { get; set; } = false;
        public bool IsExpanded { get; set; } = false;

        public event EventHandler<PurchaseOrderHeader> OnPOItemClick;
        public event EventHandler<PurchaseOrderHeader> OnPOItemDelete;
        public event EventHandler OnDataSetChanged;

        public ViewPurchaseOrderExpandableAdapter(Context context, ViewPurchaseOrderViewModel viewModel)
        {
            _viewModel = viewModel;
            _context = context;
        }

        public override void NotifyDataSetChanged()
        {
            // The view model re-sorts before the base notify so the list view re-reads GroupCount
            // and rows against the new grouping, and OnDataSetChanged handlers see the sorted
            // state.
            _viewModel.PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            // Edit mode toggles the header's selection and regroups so the child and group
            // checkboxes redraw together, and returning true in both branches marks the click as
            // handled.
            PurchaseOrderHeader item = _viewModel.SortedPOItems[groupPosition].ToList()[childPosition];
            if (IsEditing)
            {
                item.IsSelected = !item.IsSelected;
                NotifyDataSetChanged();
            }
            else
            {
                OnPOItemClick?.Invoke(this, item);
            }
            return true;
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper<PurchaseOrderHeader>
            {
                Obj = _viewModel.SortedPOItems[groupPosition].ToList()[childPosition]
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
            return _viewModel.SortedPOItems[groupPosition].ToList().Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewPurchaseOrderListChildViewHolder();
            // A recycled row already carries its holder in Tag, so only a new row is inflated and
            // has its views looked up.
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.view_purchase_order_child, parent, false);
                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.checkbox_child_body);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.po_child_job_text);
                viewHolder.AmountTextView = convertView.FindViewById<TextView>(Resource.Id.po_child_amount_text);
                viewHolder.DetailOneTextView = convertView.FindViewById<TextView>(Resource.Id.po_child_detail_one_text);
                viewHolder.DetailTwoTextView = convertView.FindViewById<TextView>(Resource.Id.po_child_detail_two_text);
                viewHolder.ItemTextView = convertView.FindViewById<TextView>(Resource.Id.po_child_item_label_text);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.delete_item);
                convertView.Tag = viewHolder;
            }
            viewHolder = convertView.Tag as ViewPurchaseOrderListChildViewHolder;
            // The view model formats all five text fields from the same pair of positions.
            viewHolder.TitleTextView.Text = _viewModel.GetTitleText(groupPosition, childPosition);
            viewHolder.AmountTextView.Text = _viewModel.GetAmountText(groupPosition, childPosition);
            viewHolder.DetailOneTextView.Text = _viewModel.GetDetailOneText(groupPosition, childPosition);
            viewHolder.DetailTwoTextView.Text = _viewModel.GetDetailTwoText(groupPosition, childPosition);
            viewHolder.ItemTextView.Text = _viewModel.GetItemLabelText(groupPosition, childPosition);
            // Hides the item label when the header has no line items; a header with zero
            // PurchaseOrderItems shows only its title, amount and two detail lines.
            viewHolder.ItemTextView.Visibility = _viewModel.SortedPOItems[groupPosition].ToList()[childPosition].PurchaseOrderItems.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // The listener is detached before Checked is restored, so rebinding a recycled row
            // does not fire an earlier binding's handler and trigger a regroup.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = _viewModel.SortedPOItems[groupPosition].ToList()[childPosition].IsSelected;
            // When it fires, this handler looks the header up again through the positions captured
            // at bind time instead of holding the header object.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                _viewModel.SortedPOItems[groupPosition].ToList()[childPosition].IsSelected = viewHolder.ChildCheckbox.Checked;
                NotifyDataSetChanged();
            }));
            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                // The adapter only reports the header and does not remove it from the view model
                // itself.
                OnPOItemDelete?.Invoke(this, _viewModel.SortedPOItems[groupPosition].ToList()[childPosition]);
            }));
            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>
            {
                Obj = _viewModel.SortedPOItems[groupPosition].Key
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            // The position serves as the id, consistent with HasStableIds being false.
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewPurchaseOrderListGroupViewHolder();
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.view_purchase_order_group, parent, false);
                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.checkbox_group_body);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.po_group_job_text);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.toggle_purchase_order_image);

                convertView.Tag = viewHolder;
            }

            viewHolder = convertView.Tag as ViewPurchaseOrderListGroupViewHolder;
            viewHolder.TitleTextView.Text = _viewModel.GetGroupHeaderText(groupPosition);

            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            // Checked only when the view model reports no unselected header in this group.
            viewHolder.GroupCheckBox.Checked = !_viewModel.HasUnselectedInGroup(groupPosition);
            // SelectedGroup receives the new checkbox state for the whole group, and the regroup
            // that follows redraws both the header and its children.
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                _viewModel.SelectedGroup(groupPosition, viewHolder.GroupCheckBox.Checked);
                NotifyDataSetChanged();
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

        public override int GroupCount
        {
            // The group count comes from the view model's GetGroupCount, while every other getter
            // indexes SortedPOItems directly.
            get { return _viewModel.GetGroupCount; }
        }

        public override bool HasStableIds
        {
            // False because group and child ids are positions, and positions shift whenever the
            // view model re-sorts.
            get { return false; }
        }
    }
}
