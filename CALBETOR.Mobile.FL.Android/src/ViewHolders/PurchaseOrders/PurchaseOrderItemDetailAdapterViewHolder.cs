/*
 * Editable purchase-order line with an item name, delete button, amount and unit cost fields, a
 * unit-of-measure field that acts as a tap target, and an extended cost field. Each amount or unit
 * cost edit is first reported to its callback with the row's adapter position. It then recomputes
 * extended cost as amount times unit cost and writes it back as currency text. The unit-of-measure
 * field only reports taps; its text is set from outside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Views.Common;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.PurchaseOrders
{
    public class PurchaseOrderItemDetailAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView POItemNameTextView;
        public ImageButton DeleteButton;
        public FormFieldEditText AmountEditText;
        public FormFieldEditText UnitCostEditText;
        public FormFieldEditText UnitOfMeasureText;
        public FormFieldEditText ExtendedCostEditText;

        private List<string> _adapterList;

        [SuppressMessage("ReSharper", "HeapView.BoxingAllocation")]
        public PurchaseOrderItemDetailAdapterViewHolder(Action<int> deleteListener, Action<int, string> amountListener, 
            Action<int, string> unitCostListener, Action<int> uomListener, View convertView) : base(convertView)
        {
            POItemNameTextView = convertView.FindViewById<TextView>(Resource.Id.text_purchase_order_item_name);

            DeleteButton = convertView.FindViewById<ImageButton>(Resource.Id.button_delete_purchase_order_item);
            DeleteButton.Click += delegate
            {
                deleteListener.Invoke(AdapterPosition);
            };

            AmountEditText = convertView.FindViewById<FormFieldEditText>(Resource.Id.edit_text_amount);
            // The input filter limits what can be typed; the input type brings up a numeric
            // keyboard allowing decimals and a minus sign.
            AmountEditText.SetInputFilter(new PurchaseOrderQuantityInputFilter());
            AmountEditText.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal | global::Android.Text.InputTypes.NumberFlagSigned;
            // Runs on every change, including text set during binding, so extended cost always
            // reflects what both fields hold.
            AmountEditText.TextChanged += delegate(object sender, TextChangedEventArgs args)
            {
                amountListener.Invoke(AdapterPosition, args.Text.ToString());
                // Runs after the callback, so the total shown always matches the field text.
                RecalculateExtendedCost();
            };

            UnitCostEditText = convertView.FindViewById<FormFieldEditText>(Resource.Id.edit_text_unit_cost);
            UnitCostEditText.SetInputFilter(new PurchaseOrderUnitCostInputFilter());
            UnitCostEditText.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal | global::Android.Text.InputTypes.NumberFlagSigned;
            UnitCostEditText.TextChanged += delegate(object sender, TextChangedEventArgs args)
            {
                unitCostListener.Invoke(AdapterPosition, args.Text.ToString());
                RecalculateExtendedCost();
            };
            
            UnitOfMeasureText = convertView.FindViewById<FormFieldEditText>(Resource.Id.edit_text_unit_of_measure);
            // A tap reports only the position; this holder never writes a chosen unit back into
            // the field.
            UnitOfMeasureText.Click += delegate
            {
                uomListener.Invoke(AdapterPosition);
            };

            ExtendedCostEditText = convertView.FindViewById<FormFieldEditText>(Resource.Id.edit_text_extended_cost);
        }

        public void SetAdapter(List<string> adapterList, Context context)
        {
            var arrayAdapter = new ArrayAdapter<string>(context, global::Android.Resource.Layout.SimpleSpinnerItem, adapterList);
            arrayAdapter.SetDropDownViewResource(Resource.Layout.ListItemDropdown);
            _adapterList = adapterList;
        }

        /// <summary>
        /// Either field failing to parse, such as empty or "-", yields zero. Amount "2.5" with unit
        /// cost "4" gives 10.0, shown as $10.00 under a US culture.
        /// </summary>
        private void RecalculateExtendedCost()
        {
            var extendedCost = 0.00M;

            // decimal.TryParse uses the current culture, so the decimal separator must match the
            // device's locale.
            if (decimal.TryParse(AmountEditText.Text, out var amount) && decimal.TryParse(UnitCostEditText.Text, out var unitCost))
            {
                extendedCost = amount * unitCost;
            }
            
            // Format "C" uses the current culture's currency symbol, digit count and
            // negative-amount style.
            ExtendedCostEditText.Text = extendedCost.ToString("C");
        }

        enum RequestCode
        {
            UoMField
        }
    }
}
