/*
 * Gathers one SyncCollection per kind of job-costing record into a single object: cost and earn
 * codes, employees, equipment, inventory, items and price levels, jobs and budgets, note
 * categories and priorities, phases, shifts, trades, units of measure and their conversions,
 * vendors, warehouses, pending purchase orders and a version record. Each property has a public
 * setter and an inline initializer. A newly constructed instance therefore starts with an empty
 * collection in every slot rather than null. The class holds no logic and no state beyond these
 * properties, and no call order is required.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Sync
{
    /// <summary>
    /// Every type argument except the one on Version lives in the DomainModel.Cas namespace. Each
    /// is written out with its full namespace because the file imports only the Sync and System
    /// namespaces.
    /// </summary>
    public class FLCasSyncCollections
    {
        /// <summary>
        /// The setter is public, so a caller can replace this initialized collection with another
        /// instance or with null. Readers should not assume the property still holds the collection
        /// created here.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.CostCodes> CostCodes { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.CostCodes>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.EarnCodes> EarnCodes { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.EarnCodes>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Employees> Employees { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Employees>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.CasEquipment> CasEquipment { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.CasEquipment>();
        /// <summary>
        /// The header and detail collections are separate properties. Nothing in this class ties a
        /// header collection to its detail collection; each is set and read on its own.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.InventoryJobMatHeader> InventoryJobMatHeader { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.InventoryJobMatHeader>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.InventoryJobMatDetail> InventoryJobMatDetail { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.InventoryJobMatDetail>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Items> Items { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Items>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.ItemPriceLevels> ItemPriceLevels { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.ItemPriceLevels>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Jobs> Jobs { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Jobs>();
        /// <summary>
        /// The property name is the plural JobBudgetPhaseCostCodes while its element type is the
        /// singular JobBudgetPhaseCostCode. Most neighbouring properties instead share one exact
        /// name with their type.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.JobBudgetPhaseCostCode> JobBudgetPhaseCostCodes { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.JobBudgetPhaseCostCode>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.NoteCategories> NoteCategories { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.NoteCategories>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.NotePriorities> NotePriorities { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.NotePriorities>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Phases> Phases { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Phases>();
        /// <summary>
        /// PriceLevels is kept apart from ItemPriceLevels above. Any relation between the two
        /// collections is not expressed here.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.PriceLevels> PriceLevels { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.PriceLevels>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Shifts> Shifts { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Shifts>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Trades> Trades { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Trades>();
        /// <summary>
        /// UnitConversionDetail and UnitConversionGroup are held as two independent collections.
        /// Replacing one does not touch the other.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.UnitConversionDetail> UnitConversionDetail { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.UnitConversionDetail>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.UnitConversionGroup> UnitConversionGroup { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.UnitConversionGroup>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.UnitsOfMeasure> UnitsOfMeasure { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.UnitsOfMeasure>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Vendors> Vendors { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Vendors>();
        /// <summary>
        /// Version is the only element type here that lives outside the Cas namespace. It comes
        /// from CrossPlatform.Common.DomainModel instead.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version> Version { get; set; } = new SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Warehouses> Warehouses { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.Warehouses>();
        /// <summary>
        /// As with JobBudgetPhaseCostCodes, these two properties use plural names over singular
        /// element types. The header and item collections are independent of each other.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.PendingPurchaseOrderHeader> PendingPurchaseOrderHeaders { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.PendingPurchaseOrderHeader>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.PendingPurchaseOrderItem> PendingPurchaseOrderItems { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.PendingPurchaseOrderItem>();
    }
}
