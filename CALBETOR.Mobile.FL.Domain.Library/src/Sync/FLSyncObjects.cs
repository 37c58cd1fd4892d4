/*
 * Holds one SyncCollection per synced table and nothing else: it has no methods and no state
 * beyond the collections themselves. The properties fall into two shared collections, the
 * cloud-storage records the app keeps, and CAS records, as the comments between them mark. Cloud
 * records such as PurchaseOrderHeader and PurchaseOrderItem can be converted into the pending CAS
 * rows held further down, so one instance can carry both the device-side rows and their converted
 * form. Apart from JobCostCodes and JobPhases, every property starts as an empty collection, so a
 * new object can be filled at once.
 */
using System;
using CALBETOR.Mobile.Common;
using CALBETOR.Mobile.Common.Domain.Library.Services;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Sync;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Domain.Library.Sync
{
    /// <summary>
    /// Groups every collection exchanged in one sync pass between the mobile app and the cloud.
    /// Each property is serialized by name, so renaming one changes the wire format.
    /// </summary>
    public class FLSyncObjects
    {
        //Shared Objects

        public SyncCollection<JobCostCodes> JobCostCodes { get; set; }
        /// <summary>
        /// Unlike the collections below, the two shared ones have no initializer and stay null
        /// until assigned or deserialized, so callers must null-check them before adding items.
        /// </summary>
        public SyncCollection<JobPhases> JobPhases { get; set; }
        //Synced Objects
        public SyncCollection<CompanyUsers> CompanyUsers { get; set; } = new SyncCollection<CompanyUsers>();
        /// <summary>
        /// Each initializer runs for every new FLSyncObjects, so two instances never share a
        /// collection unless one is assigned across. Setting any of these properties to null brings
        /// back the same null checks that JobCostCodes and JobPhases need.
        /// </summary>
        public SyncCollection<Clients> Clients { get; set; } = new SyncCollection<Clients>();
        public SyncCollection<Companies> Companies { get; set; } = new SyncCollection<Companies>();
        public SyncCollection<Users> Users { get; set; } = new SyncCollection<Users>();
        public SyncCollection<UserRoles> UserRoles { get; set; } = new SyncCollection<UserRoles>();
        public SyncCollection<RoleGridEarnCode> RoleGridEarnCodes { get; set; } = new SyncCollection<RoleGridEarnCode>();
        /// <summary>
        /// Several properties here use singular names for their collections; the property name, not
        /// the type, is what appears in the serialized payload.
        /// </summary>
        public SyncCollection<ApprovalFlaggedField> ApprovalFlaggedField { get; set; } = new SyncCollection<ApprovalFlaggedField>();
        /// <summary>
        /// ApprovalGroup, ApprovalGroupApprover and ApprovalGroupMember are separate collections.
        /// Nothing in this class links them, so a pass can carry rows in one of them without rows
        /// in the others.
        /// </summary>
        public SyncCollection<ApprovalGroup> ApprovalGroup { get; set; } = new SyncCollection<ApprovalGroup>();
        public SyncCollection<ApprovalGroupApprover> ApprovalGroupApprover { get; set; } = new SyncCollection<ApprovalGroupApprover>();
        public SyncCollection<ApprovalGroupMember> ApprovalGroupMember { get; set; } = new SyncCollection<ApprovalGroupMember>();
        public SyncCollection<ClientModule> ClientModule { get; set; } = new SyncCollection<ClientModule>();
        public SyncCollection<CompanySetting> CompanySetting { get; set; } = new SyncCollection<CompanySetting>();
        public SyncCollection<CompanyFilter> CompanyFilter { get; set; } = new SyncCollection<CompanyFilter>();
        public SyncCollection<EmployeeGroup> EmployeeGroup { get; set; } = new SyncCollection<EmployeeGroup>();
        public SyncCollection<EmployeeGroupMember> EmployeeGroupMember { get; set; } = new SyncCollection<EmployeeGroupMember>();
        public SyncCollection<EquipmentGroup> EquipmentGroup { get; set; } = new SyncCollection<EquipmentGroup>();
        public SyncCollection<EquipmentGroupMember> EquipmentGroupMember { get; set; } = new SyncCollection<EquipmentGroupMember>();
        public SyncCollection<JobCostCodeFilter> JobCostCodeFilter { get; set; } = new SyncCollection<JobCostCodeFilter>();
        public SyncCollection<RfcEmail> RfcEmail { get; set; } = new SyncCollection<RfcEmail>();
        public SyncCollection<RoleFilter> RoleFilter { get; set; } = new SyncCollection<RoleFilter>();
        public SyncCollection<RoleSetting> RoleSetting { get; set; } = new SyncCollection<RoleSetting>();
        public SyncCollection<UserDefault> UserDefault { get; set; } = new SyncCollection<UserDefault>();
        public SyncCollection<SignatureEmployee> SignatureEmployee { get; set; } = new SyncCollection<SignatureEmployee>();
        public SyncCollection<Disclaimer> Disclaimer { get; set; } = new SyncCollection<Disclaimer>();
        public SyncCollection<Statement> Statement { get; set; } = new SyncCollection<Statement>();
        public SyncCollection<Approval> Approvals { get; set; } = new SyncCollection<Approval>();
        public SyncCollection<DashboardSetting> DashboardSetting { get; set; } = new SyncCollection<DashboardSetting>();
        public SyncCollection<Equipment> Equipment { get; set; } = new SyncCollection<Equipment>();
        public SyncCollection<MaterialHeader> MaterialHeader { get; set; } = new SyncCollection<MaterialHeader>();
        public SyncCollection<MaterialItem> MaterialItem { get; set; } = new SyncCollection<MaterialItem>();
        public SyncCollection<Note> Note { get; set; } = new SyncCollection<Note>();
        public SyncCollection<QuantityComplete> QuantityComplete { get; set; } = new SyncCollection<QuantityComplete>();
        public SyncCollection<RecentlyUsedItem> RecentlyUsedItems { get; set; } = new SyncCollection<RecentlyUsedItem>();
        /// <summary>
        /// Holds cloud Rfc rows. Through either sync contract, their IsValid and IsSynced read the
        /// same stored values. DcRfcs further down is a separate CAS collection, and nothing here
        /// connects the two.
        /// </summary>
        public SyncCollection<Rfc> Rfc { get; set; } = new SyncCollection<Rfc>();
        public SyncCollection<Timecard> Timecard { get; set; } = new SyncCollection<Timecard>();
        public SyncCollection<UserSetting> UserSetting { get; set; } = new SyncCollection<UserSetting>();
        /// <summary>
        /// Cloud weather entries, whose readings are nullable. DcFieldLogWeather in the CAS group
        /// is a separate collection with its own element type.
        /// </summary>
        public SyncCollection<Weather> Weather { get; set; } = new SyncCollection<Weather>();
        /// <summary>
        /// Grid timecards travel under the name GridTimecards while their element type is
        /// GridTimecardInstance.
        /// </summary>
        public SyncCollection<GridTimecardInstance> GridTimecards { get; set; } = new SyncCollection<GridTimecardInstance>();       
        public SyncCollection<LogData> LogData { get; set; } = new SyncCollection<LogData>();
        public SyncCollection<CloudStorage.JobLocation> JobLocation { get; set; } = new SyncCollection<CloudStorage.JobLocation>();
        /// <summary>
        /// Qualified because Cas also declares a TimecardLocation, which is what
        /// ConvertToCasTimecardLocation returns. Both namespaces are imported, so the bare name
        /// would be ambiguous. Rows here keep their location flags as ints until conversion turns
        /// them into names.
        /// </summary>
        public SyncCollection<CloudStorage.TimecardLocation> TimecardLocation { get; set; } = new SyncCollection<CloudStorage.TimecardLocation>();
        /// <summary>
        /// Headers travel separately from their items. A header's PurchaseOrderItems list is
        /// ignored by SQLite, so before ConvertToPendingPurchaseOrderHeader is called the items
        /// must be attached from the PurchaseOrderItem collection. Otherwise the pending header
        /// gets a null item list.
        /// </summary>
        public SyncCollection<PurchaseOrderHeader> PurchaseOrderHeader { get; set; } = new SyncCollection<PurchaseOrderHeader>();
        /// <summary>
        /// Items point to their header through PurchaseOrderHeaderRecordID, which holds the
        /// header's RecordID Guid as text. Matching them therefore means comparing a string with a
        /// Guid's string form.
        /// </summary>
        public SyncCollection<PurchaseOrderItem> PurchaseOrderItem { get; set; } = new SyncCollection<PurchaseOrderItem>();

        //Synced Cas Objects
        public SyncCollection<CostCodes> CostCodes { get; set; } = new SyncCollection<CostCodes>();
        /// <summary>
        /// The CAS collections hold rows in the shape CAS uses, many with snake_case fields such as
        /// company_no. Pending rows produced on the device carry
        /// DomainHelper.MOBILE_APPROVAL_STATUS as their record_status.
        /// </summary>
        public SyncCollection<DcFieldLogWeather> DcFieldLogWeather { get; set; } = new SyncCollection<DcFieldLogWeather>();
        public SyncCollection<DcFieldLogs> DcFieldLogs { get; set; } = new SyncCollection<DcFieldLogs>();
        public SyncCollection<DcRfcs> DcRfcs { get; set; } = new SyncCollection<DcRfcs>();
        public SyncCollection<EarnCodes> EarnCodes { get; set; } = new SyncCollection<EarnCodes>();
        public SyncCollection<Employees> Employees { get; set; } = new SyncCollection<Employees>();
        /// <summary>
        /// Named CasEquipment so it does not clash with the Equipment collection of cloud-storage
        /// records above.
        /// </summary>
        public SyncCollection<CasEquipment> CasEquipment { get; set; } = new SyncCollection<CasEquipment>();
        public SyncCollection<InventoryJobMatDetail> InventoryJobMatDetail { get; set; } = new SyncCollection<InventoryJobMatDetail>();
        public SyncCollection<InventoryJobMatHeader> InventoryJobMatHeader { get; set; } = new SyncCollection<InventoryJobMatHeader>();
        public SyncCollection<ItemPriceLevels> ItemPriceLevels { get; set; } = new SyncCollection<ItemPriceLevels>();
        public SyncCollection<Items> Items { get; set; } = new SyncCollection<Items>();
        public SyncCollection<Jobs> Jobs { get; set; } = new SyncCollection<Jobs>();
        public SyncCollection<JobBudgetPhaseCostCode> JobBudgetPhaseCostCodes { get; set; } = new SyncCollection<JobBudgetPhaseCostCode>();
        public SyncCollection<NoteCategories> NoteCategories { get; set; } = new SyncCollection<NoteCategories>();
        public SyncCollection<NotePriorities> NotePriorities { get; set; } = new SyncCollection<NotePriorities>();
        public SyncCollection<PendingEqUsage> PendingEqUsage { get; set; } = new SyncCollection<PendingEqUsage>();
        public SyncCollection<PendingInventoryUsage> PendingInventoryUsage { get; set; } = new SyncCollection<PendingInventoryUsage>();
        public SyncCollection<PendingJobQuantity> PendingJobQuantity { get; set; } = new SyncCollection<PendingJobQuantity>();
        public SyncCollection<PendingTimecards> PendingTimecards { get; set; } = new SyncCollection<PendingTimecards>();
        /// <summary>
        /// Pending purchase order headers and items are separate collections; items can arrive in a
        /// payload without their header in the same collection.
        /// </summary>
        public SyncCollection<PendingPurchaseOrderHeader> PendingPurchaseOrderHeaders { get; set; } =new SyncCollection<PendingPurchaseOrderHeader>();
        /// <summary>
        /// Each pending item built by ConvertToPendingPurchaseOrderItem repeats its header's po_no,
        /// job_no, date and vendor_no, so an item row still names its order when its header is
        /// absent. For example, an item converted under header PO "100" for vendor "V1" carries
        /// po_no "100" and vendor_no "V1" itself.
        /// </summary>
        public SyncCollection<PendingPurchaseOrderItem> PendingPurchaseOrderItems { get; set; } = new SyncCollection<PendingPurchaseOrderItem>();
        public SyncCollection<Phases> Phases { get; set; } = new SyncCollection<Phases>();
        public SyncCollection<PriceLevels> PriceLevels { get; set; } = new SyncCollection<PriceLevels>();
        public SyncCollection<SignedTimecard> SignedTimecards { get; set; } = new SyncCollection<SignedTimecard>();
        public SyncCollection<Shifts> Shifts { get; set; } = new SyncCollection<Shifts>();
        public SyncCollection<StickyNotes> StickyNotes { get; set; } = new SyncCollection<StickyNotes>();
        public SyncCollection<Trades> Trades { get; set; } = new SyncCollection<Trades>();
        /// <summary>
        /// UnitConversionDetail and UnitConversionGroup share the company_no and unit_conversion_id
        /// key. Detail rows list the units a conversion allows, and the group row names the largest
        /// one. For conversion "C1", detail rows for "EA" and "BOX" plus a group row with
        /// largest_unit_id "BOX" describe both allowed units and which one is largest.
        /// </summary>
        public SyncCollection<UnitConversionDetail> UnitConversionDetail { get; set; } = new SyncCollection<UnitConversionDetail>();
        public SyncCollection<UnitConversionGroup> UnitConversionGroup { get; set; } = new SyncCollection<UnitConversionGroup>();
        public SyncCollection<UnitsOfMeasure> UnitsOfMeasure { get; set; } = new SyncCollection<UnitsOfMeasure>();
        /// <summary>
        /// PurchaseOrderHeader.VendorNo is copied into vendor_no on pending purchase orders, and
        /// that is the key these vendor rows carry.
        /// </summary>
        public SyncCollection<Vendors> Vendors { get; set; } = new SyncCollection<Vendors>();
        /// <summary>
        /// Qualified as Common.Domain.Library.Sync.Version so it does not resolve to System.Version,
        /// which the System import also brings into scope.
        /// </summary>
        public SyncCollection<Common.Domain.Library.Sync.Version> Version { get; set; } = new SyncCollection<Common.Domain.Library.Sync.Version>();
        /// <summary>
        /// Warehouses, like Vendors and UnitsOfMeasure, implements IRecentlyUsedItems. Its rows
        /// therefore carry their own nullable RecentlyUsedOrder, separate from the
        /// RecentlyUsedItems collection above.
        /// </summary>
        public SyncCollection<Warehouses> Warehouses { get; set; } = new SyncCollection<Warehouses>();
    }
}
