/*
 * Binds material view models to rows that show a quantity, a description and a unit-of-measure
 * spinner, and writes the user's edits back into those same models. The item list and the units
 * list are read in parallel by position, so row i offers the units in list i. Each view holder
 * made in OnCreateViewHolder gets three callbacks: spinner changes update UnitNo, text changes
 * update Quantity and IsValid, and delete taps raise OnDeleteClick. The lists are the ones passed
 * to the constructor, so whoever passed them sees these edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.ViewHolders.Material;
using CALBETOR.Mobile.FL.Android.ViewModels.Materials;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.Android.Adapters.Materials
{
    public class MaterialItemValidationAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Row models by position; the callbacks below change these objects in place.
        /// </summary>
        List<MaterialItemListViewModel> _selectedItemsList;
        /// <summary>
        /// Unit choices per row, matched to _selectedItemsList by index; the constructor replaces
        /// this initial empty list.
        /// </summary>
        List<List<UnitsOfMeasure>> _unitsOfMeasureList = new List<List<UnitsOfMeasure>>();

        public event EventHandler<int> OnDeleteClick;
        private Context _context;

        public MaterialItemValidationAdapter(Context context, List<MaterialItemListViewModel> items, List<List<UnitsOfMeasure>> listOfUnits) 
        {
            _selectedItemsList = items;
            _context = context;
            _unitsOfMeasureList = listOfUnits;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _selectedItemsList[position];

            var itemHolder = holder as MaterialItemsListViewHolder;

            itemHolder.ItemQuantityEditText.Text = item.Quantity.ToString();
            itemHolder.ItemQuantityEditText.Value = item.Quantity.ToString();
            itemHolder.ItemNameTextView.Text = item.FullDescription;

            // ElementAtOrDefault gives null when the units list is shorter than the item list, and
            // such rows get no spinner setup and no error update.
            var unitsOfMeasure = _unitsOfMeasureList.ElementAtOrDefault(position);

            if (unitsOfMeasure != null)
            {
                List<string> unitsToAdapter = new List<string>();

                // Description of the unit whose unit_no equals the model's UnitNo, or null when
                // none matches.
                var selectedValue = unitsOfMeasure.Where(x => x.unit_no == item.UnitNo).Select(c => c.unit_of_measure_full_description).FirstOrDefault();

                // With no match a blank entry is put first so the spinner has an empty choice; for
                // units [Box, Each] and no match the spinner shows ["", Box, Each].
                if (String.IsNullOrEmpty(selectedValue))
                {
                    unitsToAdapter.Add("");
                }

                foreach (var u in unitsOfMeasure)
                {
                    unitsToAdapter.Add(u.unit_of_measure_full_description);
                }

                itemHolder.SetAdapter(unitsToAdapter, itemHolder.ItemView.Context);
                itemHolder.SetSelection(selectedValue);



                // When IsValid is null neither HideError nor ShowError is called.
                if (item.IsValid.HasValue)
                {
                    if (item.IsValid.Value)
                    {
                        itemHolder.ItemQuantityEditText.HideError();

                    }
                    else
                    {
                        itemHolder.ItemQuantityEditText.ShowError();
                    }
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.MaterialItemsListView, parent, false);

            return new MaterialItemsListViewHolder(SpinnerSelected, DeleteClick, TextChanged, itemView);
        }

        public override int ItemCount => _selectedItemsList.Count;
        /// <summary>
        /// Turns the chosen description back into a unit_no; the blank entry matches no unit, so
        /// UnitNo becomes the default value of unit_no's type.
        /// </summary>
        public void SpinnerSelected(int position, string value)
        {
            var unitsOfMeasure = _unitsOfMeasureList[position];
            var viewModel = _selectedItemsList[position];

            viewModel.UnitNo = unitsOfMeasure.Where(x => x.unit_of_measure_full_description == value).Select(c => c.unit_no).FirstOrDefault();
        }

        /// <summary>
        /// Parses the typed text as a decimal in the current culture: "2.5" sets Quantity to 2.5
        /// and IsValid to true, while "" or "abc" calls ResetQuantity instead.
        /// </summary>
        private void TextChanged(int position, string value)
        {
            var viewModel = _selectedItemsList[position];

            if (decimal.TryParse(value.ToString(), out decimal itemAmount))
            {
                viewModel.IsValid = true;
                viewModel.Quantity = itemAmount;
            }
            else
            {
                viewModel.ResetQuantity();
            }
        }

        /// <summary>
        /// Only reports the position; removing the item and refreshing the list is left to
        /// OnDeleteClick subscribers.
        /// </summary>
        private void DeleteClick(int position)
        {
            this.OnDeleteClick?.Invoke(this, position);
        }
    }
}
