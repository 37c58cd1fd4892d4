/*
 * Pairs a release-notes file name with a display title made from it.
 */
namespace CALBETOR.Mobile.FL.Android.ViewModels.About
{
    public class ReleaseNotesViewModel
    {
        public string FileName { get; set; }

        public string Title { get; set; }

        public ReleaseNotesViewModel(string fileName)
        {
            FileName = fileName;

            // Example: Version-2_5.txt becomes Version 2.5, and a null name throws.
            Title = fileName.Replace(".txt", string.Empty).Replace("-", " ").Replace("_", ".");
        }
    }
}
