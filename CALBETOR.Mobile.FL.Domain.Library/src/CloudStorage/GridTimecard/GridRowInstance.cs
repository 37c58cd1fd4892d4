/*
 * String-keyed row of a grid timecard that names its employee by number rather than by key and
 * holds the row's trade, shift and equipment numbers.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridRowInstance
    {
        #region Fields

        public string Id { get; set; }
        
        public string OrigionalId { get; set; }
      
        public string EmployeeNo { get; set; }
     
        public string TradeNo { get; set; }
     
        public string ShiftNo { get; set; }
     
        public string EquipmentNo { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsInCloudStorage
        {
            get
            {
                int tmp;
                // An Id that parses as an int, such as "12", means the row is stored; null or any
                // other text means it is not.
                return int.TryParse(this.Id, out tmp);
            }
        }

        #endregion
    }
}
