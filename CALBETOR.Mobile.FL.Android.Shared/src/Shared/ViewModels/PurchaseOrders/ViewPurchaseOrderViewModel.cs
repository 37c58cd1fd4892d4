/*
 * Holds a list of purchase order headers fetched from the purchase order service and regroups it
 * for a two-level list, with groups and child rows. RefreshPOItemsListAsync loads POItemList and
 * then calls PerformSort to rebuild SortedPOItems by the current SortBy. The Get*Text methods look
 * up a row by group and child position in SortedPOItems and format its fields for that mode.
 * Delete and submit change POItemList only, so PerformSort must run again before the grouped view
 * shows the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders
{
    public class ViewPurchaseOrderViewModel: ViewModel
    {
        #region Fields
        private IPurchaseOrderService _purchaseOrderService;
        #endregion

        #region properties
        public List<PurchaseOrderHeader> POItemList { get; set; }
        public List<IGrouping<string, PurchaseOrderHeader>> SortedPOItems { get; set; }
        public string HeaderText { get; set; }
        public string TitleText { get; set; }
        public string AmountText { get; set; }
        public string DetailOneText { get; set; }
        public string DetailTwoText { get; set; }
        public string ItemLabelText { get; set; }
        /// <summary>
        /// PO number grouping is used until the caller picks another mode.
        /// </summary>
        public SortBy SortBy { get; set; } = SortBy.PONumber;
        #endregion

        #region Initialization
        public ViewPurchaseOrderViewModel(IPurchaseOrderService purchaseOrderService)
        {
            _purchaseOrderService = purchaseOrderService;
        }
        #endregion

        public async Task RefreshPOItemsListAsync()
        {
            // PerformSort reads POItemList, so the fetch has to finish first or the sort fails on
            // a null list.
            await GetPurchaseOrderHeadersAsync();
            PerformSort();
        }
        public async Task GetPurchaseOrderHeadersAsync()
        {
            POItemList = await _purchaseOrderService.GetPurchaseOrderHeadersAsync();
        }

        /// <summary>
        /// Items are ordered by a secondary field before grouping, and GroupBy keeps source order
        /// inside each group, so rows within a group follow that first OrderBy. The groups are then
        /// ordered by key with the named comparer. Employee, Equipment, Item and unknown modes
        /// leave SortedPOItems as it was, which is null before any supported sort.
        /// </summary>
        public void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Date:
                    // The key is the order date as text in the form month/day/four-digit year, a
                    // dash, then the short day name. Ordering it by text alone would not give date
                    // order, so it goes through DateTimeCompare.
                    SortedPOItems = POItemList.OrderBy(x => x.job_full_description).GroupBy(x => x.PurchaseOrderDate.ToString("MM/dd/yyyy - ddd")).Select(x => x).OrderBy(x => x.Key, new DateTimeCompare()).ToList();
                    break;

                case SortBy.Job:
                    SortedPOItems = POItemList.OrderBy(x => x.PurchaseOrderDate).GroupBy(x => x.job_full_description).Select(x => x).OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;

                case SortBy.PONumber:
                    // Headers with no PO number are grouped together under an empty key.
                    SortedPOItems = POItemList.OrderBy(x => x.job_full_description).GroupBy(x => x?.PurchaseOrderNumber ?? "").Select(x => x).OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;

                case SortBy.Vendor:
                    SortedPOItems = POItemList.OrderBy(x => x.job_full_description).GroupBy(x => x.vendor_full_description).Select(x => x).OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;
                case SortBy.Employee:
                case SortBy.Equipment:
                case SortBy.Item:
                default:
                    break;
            }

        }

        public string GetTitleText(int groupPosition, int childPosition)
        {
            // Each lookup copies the group into a list and indexes it, so an out-of-range group or
            // child position throws.
            var item = SortedPOItems[groupPosition].ToList()[childPosition];

            switch (SortBy)
            {
                case SortBy.Date:
                    TitleText = $@"PO #{item.PurchaseOrderNumber}";
                    break;
                case SortBy.Job:
                    TitleText = $@"PO #{item.PurchaseOrderNumber}";
                    break;

                case SortBy.PONumber:
                    // In PO number mode the group header already shows the number, so the row
                    // title shows the vendor instead.
                    TitleText = item.vendor_full_description;
                    break;

                case SortBy.Vendor:
                    TitleText = $@"PO #{item.PurchaseOrderNumber}";
                    break;
                case SortBy.Employee:
                    break;
                case SortBy.Equipment:
                    break;
                case SortBy.Item:
                    break;

                default:
                    break;
            }

            // For modes with no case, the title from the previous call is returned unchanged.
            return TitleText;
        }

        public string GetDetailOneText(int groupPosition, int childPosition)
        {
            var item = SortedPOItems[groupPosition].ToList()[childPosition];

            switch (SortBy)
            {
                case SortBy.Date:
                    DetailOneText = $@"Job: {item.job_full_description}";
                    break;

                case SortBy.Job:
                    DetailOneText = $@"{item.vendor_full_description}";
                    break;

                case SortBy.PONumber:
                    DetailOneText = $@"Job: {item.job_full_description}";
                    break;

                case SortBy.Vendor:
                    DetailOneText = $@"Job: {item.job_full_description}";
                    break;

                default:
                    break;
            }

            return DetailOneText;
        }

        public string GetDetailTwoText(int groupPosition, int childPosition)
        {
            var item = SortedPOItems[groupPosition].ToList()[childPosition];

            switch (SortBy)
            {
                case SortBy.Date:
                    DetailTwoText = $@"{item.vendor_full_description}";
                    break;

                case SortBy.Job:
                    DetailTwoText = $@"{item.PurchaseOrderDate.ToShortDateString()}";
                    break;

                case SortBy.PONumber:
                    DetailTwoText = $@"{item.PurchaseOrderDate.ToShortDateString()}";
                    break;

                case SortBy.Vendor:
                    DetailTwoText = $@"{item.PurchaseOrderDate.ToShortDateString()}";
                    break;

                default:
                    break;
            }

            return DetailTwoText;
        }

        public string GetAmountText(int groupPosition, int childPosition)
        {
            var item = SortedPOItems[groupPosition].ToList()[childPosition];
            // An Amount of 12.5 gives "$12.50"; the dollar sign is literal text and is not taken
            // from the culture.
            AmountText = $@"${item.Amount:0.00}";
            return AmountText;
        }

        public string GetItemLabelText(int groupPosition, int childPosition)
        {
            var item = SortedPOItems[groupPosition].ToList()[childPosition];

            // For three items this gives "Multiple Items (3)". For one item with quantity 2 it
            // gives "(2) description, unit cost in currency format/unit". A header with no items
            // returns the previous label.
            if (item.PurchaseOrderItems.Count > 1)
            {
                ItemLabelText = "Multiple Items (" + item.PurchaseOrderItems.Count + ")";
            }
            else if (item.PurchaseOrderItems.Count == 1)
            {
                var thisItem = item.PurchaseOrderItems[0];
                ItemLabelText = $@"({thisItem.Quantity}) {thisItem.ItemDescription?.Trim()}, " +
                                $@"{thisItem.UnitCost.ToString("C")}/{thisItem.UnitNo?.Trim()}";
            }

            return ItemLabelText;
        }

        public string GetGroupHeaderText(int groupPosition)
        {
            // groupPosition equates to a group header text. ListHeader
            HeaderText = SortedPOItems[groupPosition].Key?.ToString();
            return HeaderText;
        }

        public void RemovePOItem(PurchaseOrderHeader poHeader)
        {
            // Only the flat list changes; SortedPOItems still holds the item until the next
            // PerformSort.
            POItemList.Remove(poHeader);
        }

        public async Task<bool> DeletePOItem(PurchaseOrderHeader poHeader)
        {
            var isSuccessful = false;

            // The item is removed locally only after the service reports a successful delete, so a
            // failed delete leaves the list intact.
            if (await _purchaseOrderService.DeletePurchaseOrderHeaderByIdAsync(poHeader.ID))
            {
                isSuccessful = true;
                RemovePOItem(poHeader);
            }
            
            return isSuccessful;
        }

        public async Task<bool> SubmitPOHeaders()
        {
            // Selected items are gathered from the whole list, not only from one group. If nothing
            // is selected, an empty ID list is still sent.
            var idList = POItemList.Where(p => p.IsSelected).Select(x => x.ID).ToList();

            var isSuccessful = await _purchaseOrderService.SubmitPOHeaderAsync(idList);

            if (isSuccessful)
            {

                // Every header whose ID was submitted is removed, including duplicates sharing an
                // ID.
                POItemList.RemoveAll(x => idList.Contains(x.ID));
                return true;
            }

            return false;
        }
        
        public bool HasUnselectedInGroup(int groupIndex)
        {
            // Groups built by GroupBy always hold at least one item, so false here means every
            // item in the group is selected.
            return SortedPOItems[groupIndex].ToList().Any(x => !x.IsSelected);
        }

        public void SelectedGroup(int groupIndex, bool isSelected)
        {
            // Sets the flag on each item in the group at groupIndex.
            SortedPOItems[groupIndex].ToList().ForEach(x => x.IsSelected = isSelected);
        }

        #region Counts

        /// <summary>
        /// Throws if headers have not been fetched yet.
        /// </summary>
        public int GetPOItemCount => POItemList.Count;

        /// <summary>
        /// Returns 0 before the first supported sort instead of failing on a null list.
        /// </summary>
        public int GetGroupCount => SortedPOItems?.Count ?? 0;

        #endregion
    }
}
