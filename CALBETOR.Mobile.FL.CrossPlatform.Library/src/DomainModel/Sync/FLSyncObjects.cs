/*
 * Bundles the rows of one sync exchange into a single object. There is one SyncCollection property
 * per table, each backed by its own private field and typed by that table's record class, which is
 * resolved through the usings or, for some tables, through a CloudStorage or full-namespace
 * prefix. The class has no logic beyond get and set, so whatever builds or fills an instance
 * decides which tables carry rows. A table left untouched keeps the empty collection its
 * initializer made, and callers reach each table only by its property name, which does not always
 * match the field's name.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Sync
{
    /// <summary>
    /// Container for one sync exchange: each property holds one table's records as a
    /// SyncCollection. Every collection starts out empty except JobCostCodes and JobPhases, which
    /// are null until assigned, so code reading them must check for null first.
    /// </summary>
    public class FLSyncObjects
    {
        /// <summary>
        /// The constructor does nothing; all collections are created by the field initializers,
        /// which run before this body.
        /// </summary>
        public FLSyncObjects()
        {
		}

        /// <summary>
        /// Each setter swaps in the caller's collection as given, with no null check, so assigning
        /// null here makes later reads return null.
        /// </summary>
        SyncCollection<CompanyUsers> companyUsers = new SyncCollection<CompanyUsers>();
        /// <summary>
        /// Every property in the class has this shape: the getter returns the field and the setter
        /// overwrites it, with no validation, copying or change notification. The property has the
        /// same name as its record type, yet a type argument such as CompanyUsers below still means
        /// the type, because C# resolves a name in a type position without considering properties.
        /// </summary>
        public SyncCollection<CompanyUsers> CompanyUsers
        {
            get { return companyUsers; }
            set { companyUsers = value; }
        }
        SyncCollection<Clients> clients = new SyncCollection<Clients>();
        public SyncCollection<Clients> Clients
        {
            get { return clients; }
            set { clients = value; }
        }
        SyncCollection<Companies> companies = new SyncCollection<Companies>();
        public SyncCollection<Companies> Companies
        {
            get { return companies; }
            set { companies = value; }
        }
        SyncCollection<Users> users = new SyncCollection<Users>();
        public SyncCollection<Users> Users
        {
            get { return users; }
            set { users = value; }
        }
        SyncCollection<UserRoles> userRoles = new SyncCollection<UserRoles>();
        public SyncCollection<UserRoles> UserRoles
        {
            get { return userRoles; }
            set { userRoles = value; }
        }
        /// <summary>
        /// DomainModulePermission.HasGridTimecardAccess takes a sequence of a type named
        /// RoleGridEarnCode and returns false when it is null or empty, whatever the role's
        /// IsGridEnabled says. So if these rows are what a caller hands to that check, a sync that
        /// brought none of them turns grid timecard access off.
        /// </summary>
        SyncCollection<RoleGridEarnCode> roleGridEarnCodes = new SyncCollection<RoleGridEarnCode>();
        public SyncCollection<RoleGridEarnCode> RoleGridEarnCodes
        {
            get { return roleGridEarnCodes; }
            set { roleGridEarnCodes = value; }
        }
        /// <summary>
        /// ApprovalGroup, ApprovalGroupApprover and ApprovalGroupMember, together with
        /// ApprovalGroupApprovalVote further down, are independent collections. Nothing in this
        /// class links an approver, member or vote to its group, so any such matching happens in
        /// the code that reads them.
        /// </summary>
        SyncCollection<ApprovalGroup> approvalGroup = new SyncCollection<ApprovalGroup>();
        public SyncCollection<ApprovalGroup> ApprovalGroup
        {
            get { return approvalGroup; }
            set { approvalGroup = value; }
        }
        SyncCollection<ApprovalGroupApprover> approvalGroupApprover = new SyncCollection<ApprovalGroupApprover>();
        public SyncCollection<ApprovalGroupApprover> ApprovalGroupApprover
        {
            get { return approvalGroupApprover; }
            set { approvalGroupApprover = value; }
        }
        SyncCollection<ApprovalGroupMember> approvalGroupMember = new SyncCollection<ApprovalGroupMember>();
        public SyncCollection<ApprovalGroupMember> ApprovalGroupMember
        {
            get { return approvalGroupMember; }
            set { approvalGroupMember = value; }
        }
        /// <summary>
        /// DomainModulePermission reads licensed-module flags from a single instance of a type
        /// named ClientModule for each check. This collection can hold several rows, so picking the
        /// row that applies is left to whoever reads it.
        /// </summary>
        SyncCollection<ClientModule> clientModule = new SyncCollection<ClientModule>();
        public SyncCollection<ClientModule> ClientModule
        {
            get { return clientModule; }
            set { clientModule = value; }
        }
        /// <summary>
        /// DomainModulePermission.HasApprovalsAccess takes one CompanySetting and reads only its
        /// IsTCApprovalEnabled flag, together with the client module's Mobile2Approval flag.
        /// </summary>
        SyncCollection<CompanySetting> companySetting = new SyncCollection<CompanySetting>();
        public SyncCollection<CompanySetting> CompanySetting
        {
            get { return companySetting; }
            set { companySetting = value; }
        }
        SyncCollection<CompanyFilter> companyFilter = new SyncCollection<CompanyFilter>();
        public SyncCollection<CompanyFilter> CompanyFilter
        {
            get { return companyFilter; }
            set { companyFilter = value; }
        }
        SyncCollection<EmployeeGroup> employeeGroup = new SyncCollection<EmployeeGroup>();
        public SyncCollection<EmployeeGroup> EmployeeGroup
        {
            get { return employeeGroup; }
            set { employeeGroup = value; }
        }
        SyncCollection<EmployeeGroupMember> employeeGroupMember = new SyncCollection<EmployeeGroupMember>();
        public SyncCollection<EmployeeGroupMember> EmployeeGroupMember
        {
            get { return employeeGroupMember; }
            set { employeeGroupMember = value; }
        }
        SyncCollection<EquipmentGroup> equipmentGroup = new SyncCollection<EquipmentGroup>();
        public SyncCollection<EquipmentGroup> EquipmentGroup
        {
            get { return equipmentGroup; }
            set { equipmentGroup = value; }
        }
        SyncCollection<EquipmentGroupMember> equipmentGroupMember = new SyncCollection<EquipmentGroupMember>();
        public SyncCollection<EquipmentGroupMember> EquipmentGroupMember
        {
            get { return equipmentGroupMember; }
            set { equipmentGroupMember = value; }
        }
        SyncCollection<JobCostCodeFilter> jobCostCodeFilter = new SyncCollection<JobCostCodeFilter>();
        public SyncCollection<JobCostCodeFilter> JobCostCodeFilter
        {
            get { return jobCostCodeFilter; }
            set { jobCostCodeFilter = value; }
        }
        SyncCollection<RfcEmail> rfcEmail = new SyncCollection<RfcEmail>();
        public SyncCollection<RfcEmail> RfcEmail
        {
            get { return rfcEmail; }
            set { rfcEmail = value; }
        }
        SyncCollection<RoleFilter> roleFilter = new SyncCollection<RoleFilter>();
        public SyncCollection<RoleFilter> RoleFilter
        {
            get { return roleFilter; }
            set { roleFilter = value; }
        }
        /// <summary>
        /// RoleSetting is the type that most DomainModulePermission checks read role flags from.
        /// HasApprovalsAccess is the one check that accepts it but never reads it.
        /// </summary>
        SyncCollection<RoleSetting> roleSetting = new SyncCollection<RoleSetting>();
        public SyncCollection<RoleSetting> RoleSetting
        {
            get { return roleSetting; }
            set { roleSetting = value; }
        }
        SyncCollection<UserDefault> userDefault = new SyncCollection<UserDefault>();
        public SyncCollection<UserDefault> UserDefault
        {
            get { return userDefault; }
            set { userDefault = value; }
        }
        SyncCollection<SignatureEmployee> signatureEmployee = new SyncCollection<SignatureEmployee>();
        public SyncCollection<SignatureEmployee> SignatureEmployee
        {
            get { return signatureEmployee; }
            set { signatureEmployee = value; }
        }
        SyncCollection<Disclaimer> disclaimer = new SyncCollection<Disclaimer>();
        public SyncCollection<Disclaimer> Disclaimer
        {
            get { return disclaimer; }
            set { disclaimer = value; }
        }
        SyncCollection<Statement> statement = new SyncCollection<Statement>();
        public SyncCollection<Statement> Statement
        {
            get { return statement; }
            set { statement = value; }
        }
        /// <summary>
        /// Types written with a CloudStorage prefix come from the CloudStorage namespace of this
        /// library, not from the Cas namespace that supplies the unprefixed types such as Jobs or
        /// Employees.
        /// </summary>
        SyncCollection<CloudStorage.ApprovalGroupApprovalVote> approvalGroupApprovalVote = new SyncCollection<CloudStorage.ApprovalGroupApprovalVote>();
        public SyncCollection<CloudStorage.ApprovalGroupApprovalVote> ApprovalGroupApprovalVote
        {
            get { return approvalGroupApprovalVote; }
            set { approvalGroupApprovalVote = value; }
        }
        SyncCollection<CloudStorage.DashboardSetting> dashboardSetting = new SyncCollection<CloudStorage.DashboardSetting>();
        public SyncCollection<CloudStorage.DashboardSetting> DashboardSetting
        {
            get { return dashboardSetting; }
            set { dashboardSetting = value; }
        }
        SyncCollection<CloudStorage.Equipment> equipment = new SyncCollection<CloudStorage.Equipment>();
        /// <summary>
        /// Two equipment tables travel side by side: this one holds the CloudStorage Equipment
        /// type, and CasEquipment further down holds another type. Code that binds to equipment by
        /// property name must pick Equipment or CasEquipment according to the record type it
        /// expects.
        /// </summary>
        public SyncCollection<CloudStorage.Equipment> Equipment
        {
            get { return equipment; }
            set { equipment = value; }
        }
        SyncCollection<CloudStorage.MaterialHeader> materialHeader = new SyncCollection<CloudStorage.MaterialHeader>();
        public SyncCollection<CloudStorage.MaterialHeader> MaterialHeader
        {
            get { return materialHeader; }
            set { materialHeader = value; }
        }
        SyncCollection<CloudStorage.MaterialItem> materialItem = new SyncCollection<CloudStorage.MaterialItem>();
        public SyncCollection<CloudStorage.MaterialItem> MaterialItem
        {
            get { return materialItem; }
            set { materialItem = value; }
        }
        SyncCollection<CloudStorage.Note> note = new SyncCollection<CloudStorage.Note>();
        public SyncCollection<CloudStorage.Note> Note
        {
            get { return note; }
            set { note = value; }
        }
        SyncCollection<CloudStorage.QuantityComplete> quantityComplete = new SyncCollection<CloudStorage.QuantityComplete>();
        public SyncCollection<CloudStorage.QuantityComplete> QuantityComplete
        {
            get { return quantityComplete; }
            set { quantityComplete = value; }
        }
        SyncCollection<CloudStorage.RecentlyUsedItem> recentlyUsedItems = new SyncCollection<CloudStorage.RecentlyUsedItem>();
        /// <summary>
        /// Here the field and property names are plural (recentlyUsedItems, RecentlyUsedItems)
        /// while the element type RecentlyUsedItem is singular, so RecentlyUsedItems is the name to
        /// bind to.
        /// </summary>
        public SyncCollection<CloudStorage.RecentlyUsedItem> RecentlyUsedItems
        {
            get { return recentlyUsedItems; }
            set { recentlyUsedItems = value; }
        }
        SyncCollection<CloudStorage.Rfc> rfc = new SyncCollection<CloudStorage.Rfc>();
        public SyncCollection<CloudStorage.Rfc> Rfc
        {
            get { return rfc; }
            set { rfc = value; }
        }
        SyncCollection<CloudStorage.Timecard> timecard = new SyncCollection<CloudStorage.Timecard>();
        /// <summary>
        /// The CloudStorage Timecard rows here and the SignedTimecards rows further down are
        /// separate collections of different types. Nothing in this class ties a signature row to
        /// the timecards it covers.
        /// </summary>
        public SyncCollection<CloudStorage.Timecard> Timecard
        {
            get { return timecard; }
            set { timecard = value; }
        }
        /// <summary>
        /// UserSetting is qualified with its full namespace even though the Settings namespace is
        /// already imported.
        /// </summary>
        SyncCollection<CloudStorage.Settings.UserSetting> userSetting = new SyncCollection<CloudStorage.Settings.UserSetting>();
        public SyncCollection<CloudStorage.Settings.UserSetting> UserSetting
        {
            get { return userSetting; }
            set { userSetting = value; }
        }
        SyncCollection<CloudStorage.Weather> weather = new SyncCollection<CloudStorage.Weather>();
        public SyncCollection<CloudStorage.Weather> Weather
        {
            get { return weather; }
            set { weather = value; }
        }
        SyncCollection<CloudStorage.LogData> logdata = new SyncCollection<CloudStorage.LogData>();
        /// <summary>
        /// The fields logdata, joblocation and timecardlocation are all lowercase, but their
        /// properties are LogData, JobLocation and TimecardLocation, and those property names are
        /// what callers use.
        /// </summary>
        public SyncCollection<CloudStorage.LogData> LogData
        {
            get { return logdata; }
            set { logdata = value; }
        }
        SyncCollection<CloudStorage.JobLocation> joblocation = new SyncCollection<CloudStorage.JobLocation>();
        public SyncCollection<CloudStorage.JobLocation> JobLocation
        {
            get { return joblocation; }
            set { joblocation = value; }
        }
        SyncCollection<CloudStorage.TimecardLocation> timecardlocation = new SyncCollection<CloudStorage.TimecardLocation>();
        /// <summary>
        /// Because of the prefix, this is the CloudStorage TimecardLocation and not the Cas
        /// TimecardLocation class that carries clock-in and clock-out coordinates and device types.
        /// </summary>
        public SyncCollection<CloudStorage.TimecardLocation> TimecardLocation
        {
            get { return timecardlocation; }
            set { timecardlocation = value; }
        }
        /// <summary>
        /// No initializer here, unlike its neighbours: JobCostCodes stays null until a caller
        /// assigns it, so reading it must allow for null.
        /// </summary>
        SyncCollection<JobCostCodes> jobCostCodes;
        public SyncCollection<JobCostCodes> JobCostCodes
        {
            // Returns the field as it stands, so new FLSyncObjects().JobCostCodes yields null
            // while new FLSyncObjects().CostCodes yields an empty collection. A foreach over
            // JobCostCodes on a fresh instance therefore throws NullReferenceException unless it
            // is guarded.
            get { return jobCostCodes; }
            set { jobCostCodes = value; }
        }
        /// <summary>
        /// Initialised empty, so CostCodes is never null unless a caller assigns null.
        /// </summary>
        SyncCollection<CostCodes> costCodes = new SyncCollection<CostCodes>();
        public SyncCollection<CostCodes> CostCodes
        {
            get { return costCodes; }
            set { costCodes = value; }
		}
		/// <summary>
		/// Like the other initialised fields, earnCodes gets a new empty collection for each
		/// instance. Two FLSyncObjects objects never share it unless a setter assigns the same
		/// collection to both.
		/// </summary>
		SyncCollection<EarnCodes> earnCodes = new SyncCollection<EarnCodes>();
        public SyncCollection<EarnCodes> EarnCodes
        {
            get { return earnCodes; }
            set { earnCodes = value; }
        }
        SyncCollection<Employees> employees = new SyncCollection<Employees>();
        public SyncCollection<Employees> Employees
        {
            get { return employees; }
            set { employees = value; }
        }
        SyncCollection<CasEquipment> casEquipment = new SyncCollection<CasEquipment>();
        public SyncCollection<CasEquipment> CasEquipment
        {
            get { return casEquipment; }
            set { casEquipment = value; }
        }
        SyncCollection<InventoryJobMatDetail> inventoryJobMatDetail = new SyncCollection<InventoryJobMatDetail>();
        public SyncCollection<InventoryJobMatDetail> InventoryJobMatDetail
        {
            get { return inventoryJobMatDetail; }
            set { inventoryJobMatDetail = value; }
        }
        SyncCollection<InventoryJobMatHeader> inventoryJobMatHeader = new SyncCollection<InventoryJobMatHeader>();
        public SyncCollection<InventoryJobMatHeader> InventoryJobMatHeader
        {
            get { return inventoryJobMatHeader; }
            set { inventoryJobMatHeader = value; }
        }
        SyncCollection<ItemPriceLevels> itemPriceLevels = new SyncCollection<ItemPriceLevels>();
        public SyncCollection<ItemPriceLevels> ItemPriceLevels
        {
            get { return itemPriceLevels; }
            set { itemPriceLevels = value; }
        }
        SyncCollection<Items> items = new SyncCollection<Items>();
        /// <summary>
        /// ItemPriceLevels, Items and PriceLevels are kept as three independent collections. This
        /// class does not check that a price level or item referred to by one row is present in the
        /// others.
        /// </summary>
        public SyncCollection<Items> Items
        {
            get { return items; }
            set { items = value; }
        }
        SyncCollection<Jobs> jobs = new SyncCollection<Jobs>();
        public SyncCollection<Jobs> Jobs
        {
            get { return jobs; }
            set { jobs = value; }
        }
        SyncCollection<JobBudgetPhaseCostCode> jobBudgetPhaseCostCodes = new SyncCollection<JobBudgetPhaseCostCode>();
        /// <summary>
        /// Of the job tables, Jobs, JobBudgetPhaseCostCodes and Phases start as empty collections,
        /// while JobCostCodes and JobPhases start as null. A routine that walks all of them needs a
        /// null guard only for those two.
        /// </summary>
        public SyncCollection<JobBudgetPhaseCostCode> JobBudgetPhaseCostCodes
        {
            get { return jobBudgetPhaseCostCodes; }
            set { jobBudgetPhaseCostCodes = value; }
        }
        /// <summary>
        /// Like JobCostCodes, JobPhases has no initializer and is null until assigned; callers must
        /// check for null before use.
        /// </summary>
        SyncCollection<JobPhases> jobPhases;
        public SyncCollection<JobPhases> JobPhases
        {
            // Returning the field unchanged means a caller that wants an empty default must assign
            // new SyncCollection<JobPhases>() itself; reading the property without assigning it
            // first gives null.
            get { return jobPhases; }
            set { jobPhases = value; }
        }
        SyncCollection<NoteCategories> noteCategories = new SyncCollection<NoteCategories>();
        public SyncCollection<NoteCategories> NoteCategories
        {
            get { return noteCategories; }
            set { noteCategories = value; }
        }
        SyncCollection<NotePriorities> notePriorities = new SyncCollection<NotePriorities>();
        public SyncCollection<NotePriorities> NotePriorities
        {
            get { return notePriorities; }
            set { notePriorities = value; }
        }
        SyncCollection<Phases> phases = new SyncCollection<Phases>();
        public SyncCollection<Phases> Phases
        {
            get { return phases; }
            set { phases = value; }
        }
        SyncCollection<PriceLevels> priceLevels = new SyncCollection<PriceLevels>();
        public SyncCollection<PriceLevels> PriceLevels
        {
            get { return priceLevels; }
            set { priceLevels = value; }
        }
        /// <summary>
        /// The property is plural (SignedTimecards) while the field and type are singular, so code
        /// that binds by property name must use the plural form.
        /// </summary>
        SyncCollection<SignedTimecard> signedTimecard = new SyncCollection<SignedTimecard>();
        public SyncCollection<SignedTimecard> SignedTimecards
        {
            get { return signedTimecard; }
            set { signedTimecard = value; }
        }
        SyncCollection<Shifts> shifts = new SyncCollection<Shifts>();
        public SyncCollection<Shifts> Shifts
        {
            get { return shifts; }
            set { shifts = value; }
        }
        /// <summary>
        /// Fields from here down end in "Col", but their properties keep the plain names that
        /// callers bind to.
        /// </summary>
        SyncCollection<Trades> tradesCol = new SyncCollection<Trades>();
        public SyncCollection<Trades> Trades
        {
            get { return tradesCol; }
            set { tradesCol = value; }
        }
        SyncCollection<UnitConversionDetail> unitConversionDetailCol = new SyncCollection<UnitConversionDetail>();
        /// <summary>
        /// UnitConversionDetail and UnitConversionGroup are stored separately, and nothing here
        /// ties a detail row to its group.
        /// </summary>
        public SyncCollection<UnitConversionDetail> UnitConversionDetail
        {
            get { return unitConversionDetailCol; }
            set { unitConversionDetailCol = value; }
        }
        SyncCollection<UnitConversionGroup> unitConversionGroupCol = new SyncCollection<UnitConversionGroup>();
        public SyncCollection<UnitConversionGroup> UnitConversionGroup
        {
            get { return unitConversionGroupCol; }
            set { unitConversionGroupCol = value; }
        }
        SyncCollection<UnitsOfMeasure> unitsOfMeasureCol = new SyncCollection<UnitsOfMeasure>();
        public SyncCollection<UnitsOfMeasure> UnitsOfMeasure
        {
            get { return unitsOfMeasureCol; }
            set { unitsOfMeasureCol = value; }
        }
        SyncCollection<Vendors> vendorsCol = new SyncCollection<Vendors>();
        public SyncCollection<Vendors> Vendors
        {
            get { return vendorsCol; }
            set { vendorsCol = value; }
        }
        /// <summary>
        /// Version is written with its full namespace so that it is not confused with
        /// System.Version, which is also in scope through the System import.
        /// </summary>
        SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version> version = new SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version>();
        public SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version> Version
        {
            // The property and the type share the name Version, so a reader of this collection
            // gets the common-domain Version rows and not System.Version values.
            get { return version; }
            set { version = value; }
        }
        SyncCollection<Warehouses> warehousesCol = new SyncCollection<Warehouses>();
        /// <summary>
        /// Warehouses is the last table in the container. Adding a table means adding a field, with
        /// an initializer unless a null start is wanted as for JobCostCodes, plus a property whose
        /// name is the one callers bind to.
        /// </summary>
        public SyncCollection<Warehouses> Warehouses
        {
            get { return warehousesCol; }
            set { warehousesCol = value; }
        }
    }
}
