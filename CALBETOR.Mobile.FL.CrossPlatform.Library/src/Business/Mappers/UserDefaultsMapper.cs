/*
 * Converts between item records, purchase order and material line items, and WebItemModel. Cas
 * units of measure are first copied into the WebModels UnitsOfMeasure type; that list becomes a
 * WebItemModel's AvailableUnits, and its Unit is picked from it by unit number. The reverse
 * mappers build new MaterialItem or PurchaseOrderItem lines from a WebItemModel, carrying over
 * item number, descriptions, quantity and unit, with identifiers and header links left empty.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.WebModels;
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsOfMeasure = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.WebModels.UnitsOfMeasure;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Mappers
{
    public static class UserDefaultsMapper
    {
        /// <summary>
        /// Copies each Cas unit field by field into a new list in the same order, with ID going to
        /// lowercase id. units must be non-null; an empty list gives an empty result.
        /// </summary>
        public static List<UnitsOfMeasure> MapUnitsToAvailableUnitsListForWebItemModel(List<DomainModel.Cas.UnitsOfMeasure> units)
        {
            List<UnitsOfMeasure> retVal = new List<UnitsOfMeasure>();

            foreach (DomainModel.Cas.UnitsOfMeasure u in units)
            {
                retVal.Add(new UnitsOfMeasure()
                {
                    company_no = u.company_no,
                    description = u.description,
                    id = u.ID,
                    IsDeleted = u.IsDeleted,
                    IsSynced = u.IsSynced,
                    ModifiedOn = u.ModifiedOn,
                    RecentlyUsedOrder = u.RecentlyUsedOrder,
                    unit_id = u.unit_id,
                    unit_no = u.unit_no,
                    unit_of_measure_full_description = u.unit_of_measure_full_description,
                    UpdateDate = u.UpdateDate
                });
            }

            return retVal;
        }

    /// <summary>
    /// Builds a WebItemModel mostly from the Items record, taking only Quantity and the unit choice
    /// from the material item; item, materialItem and units are all dereferenced without null
    /// checks.
    /// </summary>
    public static WebItemModel MapMaterialItemCasItemModelAndUnitsToWebItemModel(MaterialItem materialItem, Items item, List<UnitsOfMeasure> units)
        {

        // Unit is the first entry in units whose unit_no equals materialItem.UnitNo, or null when
        // none matches, so Unit is one of the same objects held in AvailableUnits.
        WebItemModel wim = new WebItemModel()
        {
            AvailableUnits = units,
            company_no = item.company_no,
            item_no = item.item_no,
            item_id = item.item_id,
            description = item.description,
            standard_cost = item.standard_cost,
            delivery_unit_no = item.delivery_unit_no,
            purchasing_unit_no = item.purchasing_unit_no,
            unit_conversion_no = item.unit_conversion_no,
            delivery_unit_id = item.delivery_unit_id,
            purchasing_unit_id = item.purchasing_unit_id,
            unit_conversion_id = item.unit_conversion_id,
            item_full_description = item.item_full_description,
            RecentlyUsedOrder = item.RecentlyUsedOrder,
            ModifiedOn = item.ModifiedOn,
            UpdateDate = item.UpdateDate,
            IsSynced = item.IsSynced,
            id = item.ID,
            IsDeleted = item.IsDeleted,
 
            Unit = units.FirstOrDefault(x => x.unit_no == materialItem.UnitNo),
            Quantity = materialItem.Quantity
 
        };
        return wim; 

        }

    /// <summary>
    /// Same shape as the material-item mapper, but tolerates a null item and also carries UnitCost
    /// and the PO line's own ItemDescription as PODescription.
    /// </summary>
    public static WebItemModel MapPOItemCasItemModelAndUnitsToWebItemModel(PurchaseOrderItem poItem, Items item, List<UnitsOfMeasure> units)
        {
        // With a null item, item fields fall back to null, zero, false or DateTime.MinValue.
        // company_no tries the item, then the matched unit, then 0: for a null item and a unit
        // matching poItem.UnitNo with company_no 5, the result is 5; with no match it is 0.
        WebItemModel wim = new WebItemModel()
        {
                AvailableUnits = units,
                company_no = item?.company_no ?? units.FirstOrDefault(x => x.unit_no == poItem.UnitNo)?.company_no ?? 0,
                item_no = item?.item_no,
                item_id = item?.item_id,
                description = item?.description,
                standard_cost = item?.standard_cost ?? 0.00M,
                delivery_unit_no = item?.delivery_unit_no,
                purchasing_unit_no = item?.purchasing_unit_no,
                unit_conversion_no = item?.unit_conversion_no,
                delivery_unit_id = item?.delivery_unit_id,
                purchasing_unit_id = item?.purchasing_unit_id,
                unit_conversion_id = item?.unit_conversion_id,
                item_full_description = item?.item_full_description,
                RecentlyUsedOrder = item?.RecentlyUsedOrder,
                ModifiedOn = item?.ModifiedOn ?? DateTime.MinValue,
                UpdateDate = item?.UpdateDate ?? DateTime.MinValue,
                IsSynced = item?.IsSynced ?? false,
                id = item?.ID,
                IsDeleted = item?.IsDeleted ?? false,
                Unit = units.FirstOrDefault(x => x.unit_no == poItem.UnitNo),
                UnitCost = poItem.UnitCost,
                Quantity = poItem.Quantity,
                PODescription = poItem.ItemDescription
        };

            return wim;
        }

        /// <summary>
        /// Creates a new selected, valid, unsubmitted material line from a WebItemModel; i.Unit is
        /// dereferenced without a null check, so a unit must be chosen before calling.
        /// </summary>
        public static MaterialItem MapWebItemModelToMaterialItem(WebItemModel i)
        {
            // Identity and header fields are null or Guid.Empty and all three dates are
            // DateTime.MinValue converted to UTC, so the line carries no record or header link
            // yet.
            MaterialItem retVal = new MaterialItem()
            {
                CreateDate = DateTime.MinValue.ToUniversalTime(),
                ID = null,
                IsDeleted = false,
                IsSelected = true,
                IsSubmitted = false,
                IsSynced = true,
                IsValid = true,
                ItemNo = i.item_no,
                item_description = i.description,
                item_full_description = i.item_full_description,
                MaterialHeaderID = null,
                MaterialHeaderRecordID = null,
                ModifiedOn = DateTime.MinValue.ToUniversalTime(),
                OriginalId = null,
                Quantity = i.Quantity,
                RecordID = Guid.Empty,
                UnitNo = i.Unit.unit_no,
                UpdateDate = DateTime.MinValue.ToUniversalTime(),
                UserName = null
            };

            return retVal;
        }

        /// <summary>
        /// PurchaseOrderItem counterpart of MapWebItemModelToMaterialItem; here a null Unit is
        /// allowed and gives a null UnitNo and unit description, and UnitCost is copied too.
        /// </summary>
        public static PurchaseOrderItem MapWebItemModelToPOItem(WebItemModel i)
        {
            // A non-blank PODescription overrides both descriptions: when it is set,
            // ItemDescription and item_full_description both take it; when it is null, empty or
            // whitespace, they take description and item_full_description from the item model.
            PurchaseOrderItem retVal = new PurchaseOrderItem()
            {
                CreateDate = DateTime.MinValue.ToUniversalTime(),
                ID = null,
                IsDeleted = false,
                IsSelected = true,
                IsSubmitted = false,
                IsSynced = true,
                IsValid = true,
                ItemNo = i.item_no,
                ItemDescription = string.IsNullOrWhiteSpace(i.PODescription) ? i.description : i.PODescription,
                item_full_description = string.IsNullOrWhiteSpace(i.PODescription) ? i.item_full_description : i.PODescription,
                ModifiedOn = DateTime.MinValue.ToUniversalTime(),
                OriginalId = null,
                PurchaseOrderHeaderID = null,
                PurchaseOrderHeaderRecordID = null,
                Quantity = i.Quantity,
                RecordID = Guid.Empty,
                UnitCost = i.UnitCost,
                UnitNo = i.Unit?.unit_no,
                unit_of_measure_full_description = i.Unit?.unit_of_measure_full_description,
                UserNo = null,
                UpdateDate = DateTime.MinValue.ToUniversalTime()
            };

            return retVal;
        }
    }
}
