/*
 * Pairs an integer tracking id with a string record id for a saved expense.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class ExpenseSaveModel
    {
        public int tc_tracking_id { get; set; }
        public string tc_record_id { get; set; }
    }
}
