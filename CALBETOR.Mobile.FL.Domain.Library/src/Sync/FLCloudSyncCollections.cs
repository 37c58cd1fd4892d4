/*
 * Bundles per-entity sync collections for cloud sync: each property holds a SyncCollection of a
 * single entity type, and one more holds a plain list of GUID lookups. Every property starts with
 * an empty instance, so a new object can be filled or read without null checks, though the public
 * setters let callers replace any of them, null included. The class holds no logic, and the code
 * that fills and reads it works only through these properties.
 */
using System.Collections.Generic;
using CALBETOR.Mobile.Common.Domain.Library.Services;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;


namespace CALBETOR.Mobile.FL.Domain.Library.Sync
{
    /// <summary>
    /// A pure data holder with no logic beyond the property initializers below, so adding an entity
    /// type means adding one more property in the same pattern.
    /// </summary>
    public class FLCloudSyncCollections
    {
        /// <summary>
        /// Each initializer runs once per instance, so two FLCloudSyncCollections objects share a
        /// collection only if a setter assigns the same one to both.
        /// </summary>
        public SyncCollection<LogData> LogData { get; set; } = new SyncCollection<LogData>();
        public SyncCollection<FLUserStatisticsLog> FLUserStatisticsLog { get; set; } = new SyncCollection<FLUserStatisticsLog>();

        public SyncCollection<ApprovalGroup> ApprovalGroup { get; set; } = new SyncCollection<ApprovalGroup>();
        public SyncCollection<ApprovalGroupApprover> ApprovalGroupApprover { get; set; } = new SyncCollection<ApprovalGroupApprover>();
        public SyncCollection<ApprovalGroupMember> ApprovalGroupMember { get; set; } = new SyncCollection<ApprovalGroupMember>();
        public SyncCollection<ClientModule> ClientModule { get; set; } = new SyncCollection<ClientModule>();
        public SyncCollection<CompanyFilter> CompanyFilter { get; set; } = new SyncCollection<CompanyFilter>();
        public SyncCollection<CompanySetting> CompanySetting { get; set; } = new SyncCollection<CompanySetting>();
        public SyncCollection<Disclaimer> Disclaimer { get; set; } = new SyncCollection<Disclaimer>();
        public SyncCollection<EmployeeGroup> EmployeeGroup { get; set; } = new SyncCollection<EmployeeGroup>();
        public SyncCollection<EmployeeGroupMember> EmployeeGroupMember { get; set; } = new SyncCollection<EmployeeGroupMember>();
        public SyncCollection<EquipmentGroup> EquipmentGroup { get; set; } = new SyncCollection<EquipmentGroup>();
        public SyncCollection<EquipmentGroupMember> EquipmentGroupMember { get; set; } = new SyncCollection<EquipmentGroupMember>();
        public SyncCollection<ExpenseCategory> ExpenseCategory { get; set; } = new SyncCollection<ExpenseCategory>();
        public SyncCollection<ExpensePaymentType> ExpensePaymentType { get; set; } = new SyncCollection<ExpensePaymentType>();
        public SyncCollection<JobCostCodeFilter> JobCostCodeFilter { get; set; } = new SyncCollection<JobCostCodeFilter>();
        public SyncCollection<RfcEmail> RfcEmail { get; set; } = new SyncCollection<RfcEmail>();
        public SyncCollection<RoleFilter> RoleFilter { get; set; } = new SyncCollection<RoleFilter>();
        /// <summary>
        /// The property name is plural while its element type is singular, unlike most of its
        /// neighbours, so code that refers to it by name must use this spelling, as with
        /// RecentlyUsedItems.
        /// </summary>
        public SyncCollection<RoleGridEarnCode> RoleGridEarnCodes { get; set; } = new SyncCollection<RoleGridEarnCode>();
        public SyncCollection<RoleSetting> RoleSetting { get; set; } = new SyncCollection<RoleSetting>();
        public SyncCollection<Statement> Statement { get; set; } = new SyncCollection<Statement>();
        public SyncCollection<SignatureEmployee> SignatureEmployee { get; set; } = new SyncCollection<SignatureEmployee>();
        public SyncCollection<DashboardSetting> DashboardSetting { get; set; } = new SyncCollection<DashboardSetting>();
        public SyncCollection<Equipment> Equipment { get; set; } = new SyncCollection<Equipment>();
        public SyncCollection<MaterialHeader> MaterialHeader { get; set; } = new SyncCollection<MaterialHeader>();
        public SyncCollection<MaterialItem> MaterialItem { get; set; } = new SyncCollection<MaterialItem>();
        public SyncCollection<Note> Note { get; set; } = new SyncCollection<Note>();
        public SyncCollection<QuantityComplete> QuantityComplete { get; set; } = new SyncCollection<QuantityComplete>();
        public SyncCollection<RecentlyUsedItem> RecentlyUsedItems { get; set; } = new SyncCollection<RecentlyUsedItem>();
        public SyncCollection<Rfc> Rfc { get; set; } = new SyncCollection<Rfc>();
        public SyncCollection<UserDefault> UserDefault { get; set; } = new SyncCollection<UserDefault>();
        public SyncCollection<UserSetting> UserSetting { get; set; } = new SyncCollection<UserSetting>();
        public SyncCollection<Weather> Weather { get; set; } = new SyncCollection<Weather>();
        public SyncCollection<JobLocation> JobLocation { get; set; } = new SyncCollection<JobLocation>();        
        public SyncCollection<PurchaseOrderHeader> PurchaseOrderHeader { get; set; } = new SyncCollection<PurchaseOrderHeader>();
        public SyncCollection<PurchaseOrderItem> PurchaseOrderItem { get; set; } = new SyncCollection<PurchaseOrderItem>();

        /// <summary>
        /// Unlike every other member, this is a plain List of GuidLookup rather than a
        /// SyncCollection, so nothing SyncCollection adds applies to these entries.
        /// </summary>
        public List<GuidLookup> GuidLookups { get; set; } = new List<GuidLookup>();

        /// <summary>
        /// SyncTest is held the same way as the business entities and, like them, starts empty.
        /// </summary>
        public SyncCollection<SyncTest> SyncTest { get; set; } = new SyncCollection<SyncTest>();
    }
}
