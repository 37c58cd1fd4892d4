/*
 * Gathers one collection per kind of cloud-stored data into a single object. This covers logs,
 * client modules, company and role settings and filters, employee, equipment and approval groups,
 * expenses, materials, notes, RFCs, weather, job locations, purchase orders, GUID lookups and a
 * test collection. All properties but GuidLookups are SyncCollections, while GuidLookups is a
 * plain List of GuidLookup. Every property is created empty on construction and can be replaced
 * through its public setter. Element types resolve through the imported namespaces, except that
 * LogData goes through an alias and two Settings types are written with full names.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using LogData = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.LogData;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Sync
{
    public class FLCloudSyncCollections
    {
        /// <summary>
        /// The property named LogData uses the alias declared above. That alias binds the name to
        /// the CloudStorage LogData type rather than leaving it to the namespace imports.
        /// </summary>
        public SyncCollection<LogData> LogData { get; set; } = new SyncCollection<LogData>();
        /// <summary>
        /// ClientModule is written with its full Settings namespace even though Settings is
        /// imported, and ApprovalGroup below is written the same way. The full name pins the
        /// element type regardless of what else the imports bring in.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.ClientModule> ClientModule { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.ClientModule>();
        public SyncCollection<CompanyFilter> CompanyFilter { get; set; } = new SyncCollection<CompanyFilter>();
        public SyncCollection<CompanySetting> CompanySetting { get; set; } = new SyncCollection<CompanySetting>();
        public SyncCollection<Disclaimer> Disclaimer { get; set; } = new SyncCollection<Disclaimer>();
        /// <summary>
        /// Groups and their members are separate collections here, and so are equipment groups and
        /// members and the approval group, approver and member sets below. Nothing in this class
        /// relates one collection to another.
        /// </summary>
        public SyncCollection<EmployeeGroup> EmployeeGroup { get; set; } = new SyncCollection<EmployeeGroup>();
        public SyncCollection<EmployeeGroupMember> EmployeeGroupMember { get; set; } = new SyncCollection<EmployeeGroupMember>();
        public SyncCollection<EquipmentGroup> EquipmentGroup { get; set; } = new SyncCollection<EquipmentGroup>();
        public SyncCollection<EquipmentGroupMember> EquipmentGroupMember { get; set; } = new SyncCollection<EquipmentGroupMember>();
        public SyncCollection<FLUserStatisticsLog> FLUserStatisticsLog { get; set; } = new SyncCollection<FLUserStatisticsLog>();
        public SyncCollection<JobCostCodeFilter> JobCostCodeFilter { get; set; } = new SyncCollection<JobCostCodeFilter>();
        public SyncCollection<RfcEmail> RfcEmail { get; set; } = new SyncCollection<RfcEmail>();
        public SyncCollection<RoleFilter> RoleFilter { get; set; } = new SyncCollection<RoleFilter>();
        /// <summary>
        /// RoleGridEarnCodes and RecentlyUsedItems use plural property names over singular element
        /// types. Most other properties here match their type name exactly.
        /// </summary>
        public SyncCollection<RoleGridEarnCode> RoleGridEarnCodes { get; set; } = new SyncCollection<RoleGridEarnCode>();
        public SyncCollection<RoleSetting> RoleSetting { get; set; } = new SyncCollection<RoleSetting>();
        public SyncCollection<Statement> Statement { get; set; } = new SyncCollection<Statement>();
        public SyncCollection<SignatureEmployee> SignatureEmployee { get; set; } = new SyncCollection<SignatureEmployee>();
        public SyncCollection<ApprovalGroupApprover> ApprovalGroupApprover { get; set; } = new SyncCollection<ApprovalGroupApprover>();
        public SyncCollection<ApprovalGroupMember> ApprovalGroupMember { get; set; } = new SyncCollection<ApprovalGroupMember>();
        public SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.ApprovalGroup> ApprovalGroup { get; set; } = new SyncCollection<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.ApprovalGroup>();
        public SyncCollection<DashboardSetting> DashboardSetting { get; set; } = new SyncCollection<DashboardSetting>();
        /// <summary>
        /// This Equipment collection holds the cloud-storage Equipment type. It is separate from
        /// the CasEquipment collection held by FLCasSyncCollections.
        /// </summary>
        public SyncCollection<Equipment> Equipment { get; set; } = new SyncCollection<Equipment>();
        public SyncCollection<ExpenseCategory> ExpenseCategory { get; set; } = new SyncCollection<ExpenseCategory>();
        public SyncCollection<ExpensePaymentType> ExpensePaymentType { get; set; } = new SyncCollection<ExpensePaymentType>();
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
        /// GuidLookups is a plain List rather than a SyncCollection, so it carries only List
        /// behaviour. Like the other properties, it still starts empty.
        /// </summary>
        public List<GuidLookup> GuidLookups { get; set; } = new List<GuidLookup>();
        /// <summary>
        /// SyncTest is initialized like every other SyncCollection and holds no special handling in
        /// this class.
        /// </summary>
        public SyncCollection<SyncTest> SyncTest { get; set; } = new SyncCollection<SyncTest>();
    }
}
