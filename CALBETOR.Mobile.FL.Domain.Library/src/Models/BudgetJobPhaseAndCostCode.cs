/*
 * Plain data holder that pairs job, phase and cost code numbers with the phase and cost code
 * names.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class BudgetJobPhaseAndCostCode
    {
        public string job_no { get; set; }
        public string phase_no { get; set; }
        public string PhaseName { get; set; }
        public string cost_code_no { get; set; }
        public string CostCodeName { get; set; }
    }
}
