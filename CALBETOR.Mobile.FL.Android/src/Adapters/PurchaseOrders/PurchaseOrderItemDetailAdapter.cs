/*
 * Shows the selected purchase-order items in a RecyclerView, one row per entry in the view model's
 * SelectedPOItems. Each row shows the item's description, quantity and unit of measure, and also
 * its unit cost when the view model enables PO unit cost. The view holder reports user actions
 * back through callbacks supplied here. Delete and unit-of-measure taps are re-raised as
 * position-carrying events, and edits to amount and unit cost are passed straight to the view
 * model.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.ViewHolders.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;

namespace CALBETOR.Mobile.FL.Android.Adapters.PurchaseOrders
{
    internal class PurchaseOrderItemDetailAdapter : RecyclerView.Adapter
    {
        #region Globals
        
        private Context _context;

        /// <summary>
        /// Supplies both the rows (SelectedPOItems) and the row count (GetItemCount), so the two
        /// must agree or OnBindViewHolder indexes past the list.
        /// </summary>
        private PurchaseOrderItemDetailViewModel _viewModel;

        #endregion Globals

        #region Constructor

        public PurchaseOrderItemDetailAdapter(Context context, PurchaseOrderItemDetailViewModel viewModel)
        {
            _context = context;
            _viewModel = viewModel;
        }

        #endregion Constructor

        #region Events 
        
        /// <summary>
        /// Both events carry only the row position; the adapter does nothing else with these taps,
        /// so subscribers decide what a delete or a unit-of-measure tap does.
        /// </summary>
        public event EventHandler<int> OnDeleteClick;
        public event EventHandler<int> OnUoMClick;

        #endregion Events

        #region RecyclerView Overridden Methods

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewModel = _viewModel.SelectedPOItems[position];

            // The cast relies on OnCreateViewHolder, which creates only this holder type.
            var viewHolder = holder as PurchaseOrderItemDetailAdapterViewHolder;

            viewHolder.POItemNameTextView.Text = viewModel.FullDescription;
            viewHolder.AmountEditText.Text = viewModel.Quantity.ToString();
            // Text and Value both receive the quantity, so the shown text and the stored value
            // start out equal on every bind.
            viewHolder.AmountEditText.Value = viewModel.Quantity.ToString();
            viewHolder.UnitOfMeasureText.Text = viewModel.UnitOfMeasureFullDescription?.ToString();
            // When UnitNo is null, Value becomes null rather than an empty string.
            viewHolder.UnitOfMeasureText.Value = viewModel.UnitNo?.ToString();

            // Recycled rows are reset in both branches, so a row bound with unit cost on never
            // keeps its cost fields visible after the setting turns off.
            if (_viewModel.IsPOUnitCostEnabled)
            {
                viewHolder.UnitCostEditText.IsVisible = true;
                viewHolder.ExtendedCostEditText.IsVisible = true;
                viewHolder.UnitCostEditText.Text = viewModel.UnitCost.ToString();
                viewHolder.UnitCostEditText.Value = viewModel.UnitCost.ToString();
            }
            else
            {
                viewHolder.UnitCostEditText.IsVisible = false;
                viewHolder.ExtendedCostEditText.IsVisible = false;
            }
            
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.FromContext(parent.Context)
                .Inflate(Resource.Layout.purchaseorder_itemdetail_recyclerview_row, parent, false);

            // The holder gets four callbacks in this order: delete, amount change, unit-cost
            // change and unit-of-measure tap; amount and unit-cost edits reach the view model with
            // the row position and the raw text.
            return new PurchaseOrderItemDetailAdapterViewHolder(DeleteClick, AmountTextChanged, UnitCostTextChanged, UnitOfMeasureClick, itemView); 
        }
        
        #endregion RecyclerView Overridden Methods

        #region Methods

        private void UnitOfMeasureClick(int position)
        {
            OnUoMClick?.Invoke(this, position);
        }
        public override int ItemCount => _viewModel.GetItemCount;

        public void DeleteClick(int position)
        {
            OnDeleteClick?.Invoke(this, position);
        }

        public void AmountTextChanged(int position, string value)
        {
            _viewModel.UpdateItemAmount(position, value);
        }

        public void UnitCostTextChanged(int position, string value)
        {
            _viewModel.UpdateItemUnitCost(position, value);
        }

        #endregion Methods
    }
}
