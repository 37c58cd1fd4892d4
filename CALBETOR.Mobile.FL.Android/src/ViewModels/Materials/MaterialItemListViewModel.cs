/*
 * List item whose quantity uses decimal.MaxValue as a "not entered" marker. ValidateQuantity sets
 * IsValid true only once a real quantity replaces that marker, and IsValid stays null until
 * ValidateQuantity runs.
 */
using System;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;

namespace CALBETOR.Mobile.FL.Android.ViewModels.Materials
{
    public class MaterialItemListViewModel : ItemListViewModel
    {
        public decimal Quantity { get; set; }

        public string UnitNo { get; set; }

        public bool? IsValid { get; set; }

        public MaterialItemListViewModel()
        {
            Quantity = DEFAULT_QUANTITY;
        }

        public void ResetQuantity()
        {
            Quantity = DEFAULT_QUANTITY;
        }

        public void ValidateQuantity()
        {
            IsValid = Quantity != DEFAULT_QUANTITY;
        }

        private const decimal DEFAULT_QUANTITY = Decimal.MaxValue;
    }
}
