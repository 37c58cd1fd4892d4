/*
 * A plain data holder that pairs a maintenance item type with a list of item view models; it does
 * not derive from EventArgs.
 */
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;

namespace CALBETOR.Mobile.FL.Android.EventArguments
{
    class MultiSelectEventArg
    {
        public MaintenanceItemType ItemType { get; set; }
        public List<ItemListViewModel> ItemList { get; set; }
    }
}
