using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.WebModels
{
    /// <summary>
    /// An Item Model that includes the item, the quantity etc.
    /// </summary>
    public class WebItemModel
    {
        /// <summary>
        /// The lowercase members carry the item data as it arrives from the web.
        /// </summary>
        public string id { get; set; }
        public int company_no { get; set; }
        public string item_no { get; set; }
        public string item_id { get; set; }
        public string description { get; set; }
        public decimal standard_cost { get; set; }

        /// <summary>
        /// These are unit numbers
        /// </summary>
        public string delivery_unit_no { get; set; }

        /// <summary>
        /// These are unit numbers
        /// </summary>
        public string purchasing_unit_no { get; set; }

        /// <summary>
        /// These are unit numbers
        /// </summary>
        public string unit_conversion_no { get; set; }

        /// <summary>
        /// These are unit ids
        /// </summary>
        public string delivery_unit_id { get; set; }

        /// <summary>
        /// These are unit ids
        /// </summary>
        public string purchasing_unit_id { get; set; }

        /// <summary>
        /// These are unit ids
        /// </summary>
        public string unit_conversion_id { get; set; }

        /// <summary>
        /// The members from here down are client state: recent use, timestamps, sync and selection.
        /// </summary>
        public string item_full_description { get; set; }

        /// <summary>
        /// Nullable, so null can mean the item is not among the recently used.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }
        public DateTime ModifiedOn { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsSynced { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// Explicit JSON names fix these keys, even if the properties are renamed later.
        /// </summary>
        [JsonProperty(PropertyName = "Quantity")] public decimal Quantity { get; set; }
        /// <summary>
        /// Unit chosen for this line. It may be null until a unit is picked.
        /// </summary>
        [JsonProperty(PropertyName = "Unit")] public UnitsOfMeasure Unit { get; set; }
        [JsonProperty(PropertyName = "UnitCost")] public decimal UnitCost { get; set; }
        [JsonProperty(PropertyName = "PODescription")] public string PODescription { get; set; }

        /// <summary>
        /// Units the user can choose from. No default is set, so this is null unless it is
        /// assigned.
        /// </summary>
        public List<UnitsOfMeasure> AvailableUnits { get; set; }
    }
}
