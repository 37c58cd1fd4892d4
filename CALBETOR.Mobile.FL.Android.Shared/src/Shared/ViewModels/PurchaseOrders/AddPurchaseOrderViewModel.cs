/*
 * Holds the state for creating a purchase order header. InitializeDataAsync loads the role
 * settings and then the vendor list from the injected services. Until it runs, the format and
 * field flags read a default RoleSetting, and GetVendor searches an empty list. The caller gets a
 * PO number for a job, builds a header with CreatePOHeader and passes it to SavePOAsync.
 * GetSubTotalAmount totals item lines on its own.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PurchaseOrderFormat = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings.PurchaseOrderFormat;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.PurchaseOrders
{
    public class AddPurchaseOrderViewModel : ViewModel
    {
        #region Private Fields

        private IPurchaseOrderService _purchaseOrderService;
        private ISettingsService _settingsService;
        private IMaintenanceService _maintenanceService;
        /// <summary>
        /// Starts empty, so GetVendor returns null instead of throwing before GetVendorList has
        /// run.
        /// </summary>
        private List<Vendors> _vendorList;
        private RoleSetting _roleSetting;

        #endregion

        #region Public Variables

        public List<Items> ItemList { get; set; }

        /// <summary>
        /// The format codes stored in PurchaseOrderHeader.Format. CreatePOHeader falls back to
        /// FormatBasic when no format is given.
        /// </summary>
        public const string FormatDetailed = "D";

        public const string FormatBasic = "B";

        /// <summary>
        /// CreatePOHeader writes the same "N" literal when the changed flag is null or whitespace.
        /// </summary>
        public const string PurchaseOrderNumberNotChanged = "N";


        #endregion

        #region Constructor

        public AddPurchaseOrderViewModel(IPurchaseOrderService purchaseOrderService, ISettingsService settingsService, IMaintenanceService maintenanceService)
        {
            _purchaseOrderService = purchaseOrderService;
            _settingsService = settingsService;
            _maintenanceService = maintenanceService;
            _vendorList = new List<Vendors>();
            _roleSetting = new RoleSetting();
        }

        #endregion

        #region Porpertis

        public bool IsPOAmountEnabled
        {
            get
            {
                return _roleSetting.IsPOAmountEnabled;
            }
        }

        public bool IsPOUnitCostEnabled
        {
            get
            {
                return _roleSetting.IsPOUnitCostEnabled;
            }
        }

        /// <summary>
        /// Each of the three format flags compares the role's format with a single value, so at
        /// most one of them is true at a time.
        /// </summary>
        public bool IsBasicOnly
        {
            get
            {
                return _roleSetting.PurchaseOrderFormat == PurchaseOrderFormat.Basic;
            }

        }
        
        public bool IsDetailedOnly
        {
            get
            {
                return _roleSetting.PurchaseOrderFormat == PurchaseOrderFormat.Detailed;
            }
        }

        public bool IsFormatSwitchEnabled
        {
            get
            {
                return _roleSetting.PurchaseOrderFormat == PurchaseOrderFormat.Both;
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Role settings load before vendors, one after the other. If the first call throws, the
        /// vendor list is never loaded.
        /// </summary>
        public async Task InitializeDataAsync()
        {
            await GetRoleSettings();
            await GetVendorList();
        }

        public async Task GetVendorList()
        {
            _vendorList = await _maintenanceService.GetVendorsAsync();
        }

        public async Task GetRoleSettings()
        {
            _roleSetting = await _settingsService.GetRoleSettingsAsync();
        }

        /// <summary>
        /// A null job number returns an empty PurchaseOrderNumber without calling the service. An
        /// empty string is still sent to the service.
        /// </summary>
        public async Task<PurchaseOrderNumber> GetPONumber(string jobNo)
        {
            if (jobNo != null)
            {
                return await _purchaseOrderService.GetNextPONumberAsync(jobNo);
            }
            else
            {
                return new PurchaseOrderNumber();
            }
        }

        public decimal GetSubTotalAmount(List<PurchaseOrderItem> poItems)
        {
            decimal subTotal = 0;

            foreach(var item in poItems )
            {
                subTotal += item.UnitCost * item.Quantity;
            }

            return subTotal;
        }

        /// <summary>
        /// A null header returns false without calling the service.
        /// </summary>
        public async Task<bool> SavePOAsync(PurchaseOrderHeader poHeader)
        {
            if (poHeader != null)
            {
                return await _purchaseOrderService.SavePOAsync(poHeader, false);
            }
            else 
            { 
                return false; 
            }
        }

        /// <summary>
        /// Fills in defaults for missing inputs. A null or whitespace changed flag becomes "N", a
        /// null item list becomes an empty list, and a null format becomes FormatBasic. ID is
        /// copied as given.
        /// </summary>
        public PurchaseOrderHeader CreatePOHeader(string jobNo, string jobFullDescription, DateTime date,
           string venderNo, string poNumber, string poNumberChanged, List<PurchaseOrderItem> itemList,
           decimal amount, string description, string format, string id = null)
        {
            var poHeader = new PurchaseOrderHeader
            {
                ID = id,
                JobNo = jobNo,
                job_full_description = jobFullDescription,
                PurchaseOrderDate = date,
                VendorNo = venderNo,
                PurchaseOrderNumber = poNumber,
                PurchaseOrderNumberChanged = !string.IsNullOrWhiteSpace(poNumberChanged) ? poNumberChanged : "N",
                PurchaseOrderItems = itemList != null ? itemList : new List<PurchaseOrderItem>(),
                Amount = amount,
                Description = description,
                Format = format ?? AddPurchaseOrderViewModel.FormatBasic
            };

            // RecordID is set only when an id is supplied. An id that is not a GUID, such as
            // "abc", gives Guid.Empty.
            if(id != null)
            {
                poHeader.RecordID = Guid.TryParse(id, out Guid result) ? result : System.Guid.Empty;
            }

            return poHeader;
        }

        /// <summary>
        /// Matches on the exact, case-sensitive vendor number. Returns null when none match and
        /// throws InvalidOperationException when two vendors share the number.
        /// </summary>
        public Vendors GetVendor(string vendorNo)
        {
            return _vendorList.SingleOrDefault(v => v.vendor_no == vendorNo);
        }

        #endregion


    }
}
