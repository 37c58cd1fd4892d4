/*
 * Carries one status change for an approval: its id as a string, the new status byte, an edit note
 * and the editing user.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class ApprovalsUpdates
    {
        public string ApprovalsID { get; set; }
        public byte Status { get; set; }
        public string EditNote { get; set; }
        public string EditUser { get; set; }
    }
}
