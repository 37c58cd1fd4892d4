using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class UnitConversionGroup : CasSyncTable
    {
        /// <summary>
        /// Group of a unit conversion (Items.unit_conversion_id); largest_unit_id is the
        /// UnitsOfMeasure.unit_id of its largest unit.
        /// </summary>
        public int company_no { get; set; }
        public string unit_conversion_id { get; set; }
        public string largest_unit_id { get; set; }
    }
}
