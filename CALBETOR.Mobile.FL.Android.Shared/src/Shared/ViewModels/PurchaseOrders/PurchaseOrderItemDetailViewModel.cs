/*
 * Holds the purchase order item lines being edited, with UnitList keeping one list of units of
 * measure for each line at the same index. InitializeDataAsync loads role settings first, then
 * copies the given items and fetches units for each one. _roleSetting stays null until that call,
 * so reading IsPOUnitCostEnabled earlier throws. AddCustomItem and DeleteItem change both lists
 * together to keep the indexes aligned. The update methods parse text into the quantity or unit
 * cost of the item at a position.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.AppConfigurationFL;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders
{
    public class PurchaseOrderItemDetailViewModel : ViewModel
    {
        #region Private Variables

        private IPurchaseOrderService _purchaseOrderService;

        private IMaintenanceService _maintenanceService;

        private ISettingsService _settingsService;

        private RoleSetting _roleSetting; 
        #endregion

        #region Public Variables

        /// <summary>
        /// Holds the caller's item objects by reference, so edits here also change the objects in
        /// the list that was passed in.
        /// </summary>
        public List<PurchaseOrderItemListModel> SelectedPOItems { get; set; }

        /// <summary>
        /// UnitList[i] belongs to SelectedPOItems[i]. Custom items get an empty list.
        /// </summary>
        public List<List<UnitsOfMeasure>> UnitList;

        #endregion

        #region Constructor
        public PurchaseOrderItemDetailViewModel(IPurchaseOrderService purchaseOrderService, IMaintenanceService maintenanceService, ISettingsService settingsService)
        {
            _purchaseOrderService = purchaseOrderService;
            _maintenanceService = maintenanceService;
            _settingsService = settingsService;
            SelectedPOItems = new List<PurchaseOrderItemListModel>();
            UnitList = new List<List<UnitsOfMeasure>>();
        }


        #endregion

        #region Public Methods
        public async Task InitializeDataAsync(List<PurchaseOrderItemListModel> selectedPOItems)
        {
            await GetRoleSettings();
            await SetSelectedPOItems(selectedPOItems);
        }

        private async Task GetRoleSettings()
        {
            _roleSetting = await _settingsService.GetRoleSettingsAsync();
        }

        /// <summary>
        /// Clears and refills the list in place. A null argument throws from AddRange after the
        /// list has already been cleared.
        /// </summary>
        private async Task SetSelectedPOItems(List<PurchaseOrderItemListModel> selectedPOItems)
        {
            SelectedPOItems.Clear();
            SelectedPOItems.AddRange(selectedPOItems);

            await GetUnitOfMeasueList(SelectedPOItems);
        }

        /// <summary>
        /// Makes one awaited service call per item, in order, and adds exactly one entry per item.
        /// When an item has no item-specific units, the general list from the parameterless
        /// overload is used instead. Clearing first stops repeated calls from appending a second
        /// set.
        /// </summary>
        public async Task GetUnitOfMeasueList(List<PurchaseOrderItemListModel> selectedPOItems)
        {
            UnitList.Clear();
            foreach (var item in selectedPOItems)
            {
                var unitOfMeasueByItemNo = (await _maintenanceService.GetUnitsOfMeasureAsync(item.No, TransactionSource.Vendor)).ToList(); //get unitOfMeasue for item No
                if (unitOfMeasueByItemNo.Any())
                {
                    UnitList.Add(unitOfMeasueByItemNo);
                }
                else
                {
                    var unitOfMeasueFromPrefs = await _maintenanceService.GetUnitsOfMeasureAsync();
                    UnitList.Add(unitOfMeasueFromPrefs);
                }
            }
        }


        /// <summary>
        /// Null or whitespace descriptions are ignored and nothing is added.
        /// </summary>
        public void AddCustomItem(string customItemDescription)
        {
            if (!string.IsNullOrWhiteSpace(customItemDescription))
            {
                var poItemlist = new PurchaseOrderItemListModel()
                {
                    FullDescription = customItemDescription,
                    Description = customItemDescription
                };

                // Custom items go to the top, which shifts every position by one; UnitList gets a
                // matching entry at the top so its entries keep lining up with the items.
                SelectedPOItems.Insert(0, poItemlist);
                UnitList.Insert(0, new List<UnitsOfMeasure>());
            }
        }


        /// <summary>
        /// ElementAtOrDefault returns null for negative or too-large positions, so those return
        /// false with no change. The UnitList entry is removed only if one exists at that position.
        /// </summary>
        public bool DeleteItem(int position)
        {
            var itemToDelete = SelectedPOItems.ElementAtOrDefault(position);
            if (itemToDelete != null)
            {
                // The item and its matching UnitList entry are removed together.
                SelectedPOItems.RemoveAt(position);
                if (position < UnitList.Count)
                {
                    UnitList.RemoveAt(position);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The position must be valid, or indexing throws. The text is parsed with the current
        /// culture. Unparsable text such as "abc" leaves Quantity unchanged, while "2.5" sets it to
        /// 2.5.
        /// </summary>
        public void UpdateItemAmount(int position, string value)
        {
            var poItem = SelectedPOItems[position];

            if (decimal.TryParse(value.ToString(), out decimal amount))
            {
                poItem.Quantity = amount;
            }

          
        }

        /// <summary>
        /// A parsable cost sets UnitCost and marks the item valid. Unparsable or empty text sets
        /// UnitCost to null but leaves IsValid as it was.
        /// </summary>
        public void UpdateItemUnitCost(int position, string value)
        {
            var poItem = SelectedPOItems[position];

            if (decimal.TryParse(value.ToString(), out decimal unitCost))
            {
                poItem.IsValid = true;
                poItem.UnitCost = unitCost;
            }
            else
            {
                poItem.UnitCost = null;
            }
        }
        #endregion
        #region Properties

        public bool IsPOUnitCostEnabled
        {
            get
            {
                return _roleSetting.IsPOUnitCostEnabled;
            }
        }


        /// <summary>
        /// Returns 0 if the list is null.
        /// </summary>
        public int GetItemCount
        {
            get
            {
                return SelectedPOItems?.Count ?? 0;
            }
        }




        #endregion


    }
}
