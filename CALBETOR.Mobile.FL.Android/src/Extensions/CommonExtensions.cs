/*
 * Turns lists of domain records (employees, jobs, cost codes, groups, materials, purchase order
 * items and others) into view model lists that pick-list screens can show. Each method projects
 * element by element with LINQ Select and ToList, so the result is a new list with the same count
 * and order as the input, and the source records are only read. The methods share no state and
 * need no call order. A null input list makes Select throw ArgumentNullException, and an empty
 * list gives an empty result.
 */
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Weather;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Linq;
using CALBETOR.Mobile.FL.Android.ViewModels.Materials;
using CALBETOR.Mobile.FL.Android.ViewModels.QuantityComplete;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class CommonExtensions
    {
        /// <summary>
        /// IsEnabled depends on isClockInList: when it is true, an employee who is already clocked
        /// in is greyed out (isClockedIn true gives IsEnabled false); otherwise every employee is
        /// enabled. IsSelected is copied so an earlier selection survives the conversion.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<Employees> employees, bool isClockInList = false) =>
           employees.Select(x => new ItemListViewModel
           {
               Id = x.employee_id,
               No = x.employee_no,
               Description = x.employee_full_description,
               FullDescription = x.employee_full_description,
               IsEnabled = isClockInList ? !x.isClockedIn : true,
               IsSelected = x.IsSelected
           }).ToList();

        /// <summary>
        /// The numeric ExpenseCategoryID becomes the No text. FullDescription takes Name rather
        /// than Description, so the main display text here comes from a different field than in
        /// most other lists.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<ExpenseCategory> expenseCategories) =>
             expenseCategories.Select(x => new ItemListViewModel
             {
                 Id = x.ID,
                 No = x.ExpenseCategoryID.ToString(),
                 Description = x.Description,
                 FullDescription = x.Name
             }).ToList();

        /// <summary>
        /// Only No and FullDescription are set. The payment type's ID lands in No, and Id and
        /// Description are left as the view model initialises them, so callers matching on Id will
        /// not find these items.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<ExpensePaymentType> paymentType) =>
             paymentType.Select(x => new ItemListViewModel
             {
                 No = x.ID,
                 FullDescription = x.Description

             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<Jobs> jobs) =>
             jobs.Select(x => new ItemListViewModel
             {
                 Id = x.job_id,
                 No = x.job_no,
                 Description = x.description,
                 FullDescription = x.job_full_description
             }).ToList();

        /// <summary>
        /// Vendors fill Id, No and FullDescription only. Description is not set.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<Vendors> vendors) =>
             vendors.Select(x => new ItemListViewModel
             {
                 Id = x.vendor_id,
                 No = x.vendor_no,
                 FullDescription = x.vendor_full_description,
             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<Warehouses> warehouses) =>
             warehouses.Select(x => new ItemListViewModel
             {
                 Id = x.warehouse_id,
                 No = x.warehouse_no,
                 Description = x.description,
                 FullDescription = x.warehouse_full_description
             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<Phases> phases) =>
              phases.Select(x => new ItemListViewModel
              {
                  Id = x.phase_id,
                  No = x.phase_no,
                  Description = x.description,
                  FullDescription = x.phase_full_description
              }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<CostCodes> costCodes) =>
             costCodes.Select(x => new ItemListViewModel
             {
                 Id = x.cost_code_id,
                 No = x.cost_code_no,
                 Description = x.description,
                 FullDescription = x.cost_code_full_description
             }).ToList();

        /// <summary>
        /// This is kept apart from the CostCodes ToItemList overload because C# cannot overload on
        /// return type alone. It also carries JobCostCodeUnitOfMeasureNo, which the plain item list
        /// drops.
        /// </summary>
        public static List<CostCodeItemListViewModel> ToCostCodeItemList(this List<CostCodes> costCodes) =>
            costCodes.Select(x => new CostCodeItemListViewModel
            {
                Id = x.cost_code_id,
                No = x.cost_code_no,
                Description = x.description,
                JobCostCodeUnitOfMeasureNo = x.JobCostCodeUnitOfMeasureNo,
                FullDescription = x.cost_code_full_description
            }).ToList();
        

        public static List<ItemListViewModel> ToItemList(this List<Shifts> shifts) =>
             shifts.Select(x => new ItemListViewModel
             {
                 Id = x.shift_id,
                 No = x.shift_no,
                 Description = x.description,
                 FullDescription = x.shift_full_description
             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<Trades> trades) =>
             trades.Select(x => new ItemListViewModel
             {
                 Id = x.trade_id,
                 No = x.trade_no,
                 Description = x.description,
                 FullDescription = x.trade_full_description
             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<CasEquipment> equipment) =>
             equipment.Select(x => new ItemListViewModel
             {
                 Id = x.equipment_id,
                 No = x.equipment_no,
                 Description = x.description,
                 FullDescription = x.equipment_full_description
             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<EarnCodes> earnCodes) =>
             earnCodes.Select(x => new ItemListViewModel
             {
                 Id = x.earn_type_id,
                 No = x.earn_type_no,
                 Description = x.description,
                 FullDescription = x.earn_code_full_description
             }).ToList();

        /// <summary>
        /// GroupID fills both Id and No. In clock-in mode a group is enabled only if GroupMembers
        /// is not null and at least one member has a null or empty EmployeeClockedInJobNo. For
        /// example, members with job numbers "100" and "" make it enabled, members all holding job
        /// numbers disable it, and a null or empty GroupMembers also disables it, because null ==
        /// true and Any on an empty list are both false.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<Group> groups, bool isClockInList = false) =>
             groups.Select(x => new ItemListViewModel
             {
                 Id = x.GroupID,
                 No = x.GroupID,
                 Description = x.GroupDescription,
                 FullDescription = x.GroupName,
                 IsEnabled = isClockInList ? x.GroupMembers?.Any(member => string.IsNullOrEmpty(member.EmployeeClockedInJobNo)) == true : true
             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<UnitsOfMeasure> unitsOfMeasure) =>
             unitsOfMeasure.Select(x => new ItemListViewModel
             {
                 Id = x.unit_id,
                 No = x.unit_no,
                 Description = x.description,
                 FullDescription = x.unit_of_measure_full_description
             }).ToList();

        /// <summary>
        /// The numeric UnitTypeID is turned into text for Id, and No takes Value. Description and
        /// FullDescription both receive UnitTypeDescription.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<UnitType> unitType) =>
             unitType.Select(x => new ItemListViewModel
             {
                 Id = x.UnitTypeID.ToString(),
                 No = x.Value,
                 Description = x.UnitTypeDescription,
                 FullDescription = x.UnitTypeDescription
             }).ToList();

        /// <summary>
        /// Wind directions set only Id and FullDescription. No and Description are not set.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<WindDirection> windDirections) =>
            windDirections.Select(x => new ItemListViewModel
            {
                Id = x.Id,
                FullDescription = x.Description
            }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<NoteCategories> noteCategories) =>
             noteCategories.Select(x => new ItemListViewModel
             {
                 Id = x.note_category_id,
                 No = x.note_category_no,
                 Description = x.description,
                 FullDescription = x.note_category_full_description
             }).ToList();

        public static List<ItemListViewModel> ToItemList(this List<NotePriorities> notePriorities) =>
             notePriorities.Select(x => new ItemListViewModel
             {
                 Id = x.note_priority_id,
                 No = x.note_priority_no,
                 Description = x.description,
                 FullDescription = x.note_priority_full_description
             }).ToList();

        /// <summary>
        /// This returns the MaterialItemListViewModel subtype and shares the ToItemList name
        /// because the parameter type differs. It also carries UnitNo, Quantity and IsSelected, so
        /// quantities entered earlier and selection state come through.
        /// </summary>
        public static List<MaterialItemListViewModel> ToItemList(this List<MaterialItem> materialItems) =>
             materialItems.Select(x => new MaterialItemListViewModel
             {
                 FullDescription = x.item_full_description,
                 No = x.ItemNo,
                 Id = x.ID,
                 UnitNo = x.UnitNo,
                 Description = x.item_description,
                 Quantity = x.Quantity,
                 IsSelected = x.IsSelected
             }).ToList();

        /// <summary>
        /// Purchase order items add UnitCost and the unit-of-measure full description to the
        /// material-style fields. Id comes from ID and No from ItemNo.
        /// </summary>
        public static List<PurchaseOrderItemListModel> ToItemList(this List<PurchaseOrderItem> itemList) =>
            itemList.Select(x => new PurchaseOrderItemListModel
            {
                Description = x.ItemDescription,
                FullDescription = x.item_full_description,
                No = x.ItemNo,
                Id = x.ID,
                UnitNo = x.UnitNo,
                UnitOfMeasureFullDescription = x.unit_of_measure_full_description,
                UnitCost = x.UnitCost,
                Quantity = x.Quantity,
                IsSelected = x.IsSelected
            }).ToList();

        /// <summary>
        /// Each string becomes an item with only No set and IsSelected true, so every number given
        /// starts out selected. Duplicate strings give duplicate items, because nothing is
        /// filtered.
        /// </summary>
        public static List<ItemListViewModel> ToItemList(this List<string> empNos) =>
            empNos.Select(x => new ItemListViewModel { 
                No = x,
                IsSelected = true
            }).ToList();
    }
}
