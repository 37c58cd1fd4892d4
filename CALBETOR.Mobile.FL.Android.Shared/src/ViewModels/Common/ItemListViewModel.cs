/*
 * A plain selectable list row with identifiers and descriptions. Rows start enabled and
 * unselected.
 */
namespace CALBETOR.Mobile.FL.Android.ViewModels.Common
{
    public class ItemListViewModel
    {
        public string Id { get; set; }
        public string No { get; set; }
        public string Description { get; set; }
        public string FullDescription { get; set; }
        public bool IsSelected { get; set; }
        public bool IsEnabled { get; set; } = true;
    }
}
