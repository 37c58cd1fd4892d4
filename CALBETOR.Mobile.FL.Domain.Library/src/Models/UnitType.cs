/*
 * Holds one unit type: a numeric id, a description and a string value.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class UnitType
    {
        public int UnitTypeID { get; set; }
        public string UnitTypeDescription { get; set; }
        public string Value { get; set; }
    }
}
