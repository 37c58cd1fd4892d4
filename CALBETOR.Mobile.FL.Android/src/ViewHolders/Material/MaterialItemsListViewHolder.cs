/*
 * Row of a materials list with an item name, a quantity field, a unit-of-measure spinner and a
 * delete button. Quantity edits, spinner picks and delete taps go to their callbacks with the
 * row's adapter position. A spinner pick is sent as unit text, looked up in the list passed to
 * SetAdapter. SetAdapter therefore has to run before SetSelection and before the spinner fires a
 * selection, since both read that list.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Shared.InputFilters.TimeCards;
using CALBETOR.Mobile.FL.Android.Views.Common;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Material
{
    public class MaterialItemsListViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// The same list the spinner adapter shows, so a spinner index maps straight to its unit
        /// text and back.
        /// </summary>
        private List<string> _adapterList;

        public ImageButton DeleteButton { get; set; }
        public TextView ItemNameTextView { get; set; }
        public FormFieldEditText ItemQuantityEditText { get; set; }
        public Spinner UnitsOfMeasureSpinner { get; set; }

        /// <summary>
        /// Sets the required std adapter for the "spinner" to work.
        /// </summary>
        /// <param name="adapterList"></param>
        /// <param name="context"></param>
        public void SetAdapter(List<string> adapterList, Context context)
        {
            // The closed spinner uses the platform's simple item layout, and the open list uses
            // the app's dropdown layout.
            var arrayAdapter = new ArrayAdapter<string>(context, global::Android.Resource.Layout.SimpleSpinnerItem, adapterList);
            arrayAdapter.SetDropDownViewResource(Resource.Layout.ListItemDropdown);
            UnitsOfMeasureSpinner.Adapter = arrayAdapter;
            _adapterList = adapterList;
        }

        public MaterialItemsListViewHolder(Action<int, string> spinnerListener, Action<int> buttonListener, 
            Action<int, string> textListener, View convertView) : base(convertView)
        {
            ItemNameTextView = convertView.FindViewById<TextView>(Resource.Id.text_item_name);
            ItemQuantityEditText = convertView.FindViewById<FormFieldEditText>(Resource.Id.edit_text_quantity);
            UnitsOfMeasureSpinner = convertView.FindViewById<Spinner>(Resource.Id.spinner_units_of_measure);
            DeleteButton = convertView.FindViewById<ImageButton>(Resource.Id.button_delete_material);

            // QuantityInputFilter limits what can be typed; the input type brings up a numeric
            // keyboard allowing decimals and a minus sign.
            ItemQuantityEditText.SetInputFilter(new QuantityInputFilter());
            ItemQuantityEditText.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal | global::Android.Text.InputTypes.NumberFlagSigned;

            DeleteButton.Click += delegate
            {
                buttonListener.Invoke(AdapterPosition);
            };

            ItemQuantityEditText.TextChanged += delegate(object sender, global::Android.Text.TextChangedEventArgs args)
            {
                textListener.Invoke(AdapterPosition, args.Text.ToString());
            };
            
            // Spinners also raise ItemSelected for selections made in code, including through
            // SetSelection, so binding-time choices reach the listener too.
            UnitsOfMeasureSpinner.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs args)
            {
                spinnerListener.Invoke(AdapterPosition, _adapterList[args.Position]);
            };
        }

        public void SetSelection(string unitDescription)
        {
            // IndexOf is an exact, case-sensitive match. For example, with ["Each", "Box"], "Box"
            // selects index 1, while "box" gives -1 and leaves the spinner unchanged.
            var desiredItemPosition = _adapterList.IndexOf(unitDescription);

            if (desiredItemPosition > -1)
            {
                UnitsOfMeasureSpinner.SetSelection(desiredItemPosition);
            }
        }
    }
}
