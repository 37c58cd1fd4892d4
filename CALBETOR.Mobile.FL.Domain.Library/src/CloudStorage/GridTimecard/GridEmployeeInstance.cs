/*
 * Names an employee of a grid timecard by employee number and string id. IsInCloudStorage reports
 * whether that id is an integer one.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridEmployeeInstance
    {
        #region Fields

        public string Id { get; set; }
        public string OrigionalId { get; set; }

        public string EmployeeNo { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsInCloudStorage
        {
            get
            {
                int tmp;
                return int.TryParse(this.Id, out tmp);
            }
        }

        #endregion
    }
}
