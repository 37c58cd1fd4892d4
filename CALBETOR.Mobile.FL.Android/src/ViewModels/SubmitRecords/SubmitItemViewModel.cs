/*
 * Tracks one submit item's ID, title resource, checked state and submission result.
 */
namespace CALBETOR.Mobile.FL.Android.ViewModels.SubmitRecords
{
    public class SubmitItemViewModel
    {
        public int Id { get; set; }

        public bool IsChecked { get; set; }

        public int TitleResourceID { get; set; }

        /// <summary>
        /// Stays null until a result is assigned, which keeps it distinct from an explicit false.
        /// </summary>
        public bool? IsSubmitted { get; set; }

        public SubmitItemViewModel(int id, int titleResourceID)
        {
            TitleResourceID = titleResourceID;
            
            Id = id;
        }
    }

}
