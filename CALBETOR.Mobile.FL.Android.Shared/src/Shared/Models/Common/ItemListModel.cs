/*
 * Data for one selectable list entry: ids, short and full text, a selection flag, and an enabled
 * flag that starts true.
 */
namespace CALBETOR.Mobile.FL.Android.Shared.Models.Common
{
    public class ItemListModel
    {
        public string Id { get; set; }
        public string No { get; set; }
        public string Description { get; set; }
        public string FullDescription { get; set; }
        public bool IsSelected { get; set; }
        public bool IsEnabled { get; set; } = true;
    } 
}
