using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class UnitConversionDetail : CasSyncTable
    {
        /// <summary>
        /// One unit (UnitsOfMeasure.unit_id) that a unit conversion (Items.unit_conversion_id)
        /// allows.
        /// </summary>
        public int company_no { get; set; }
        public string unit_conversion_id { get; set; }
        public string unit_id { get; set; }
    }
}
