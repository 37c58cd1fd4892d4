/*
 * Plain record of one user's saved report filter: the UI field it applies to, a select-all flag,
 * the criteria text and when it changed.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class ReportFilter
    {
        public int ReportFilterCriteriaID { get; set; }
        public string UIFieldTagID { get; set; }
        public int UserID { get; set; }
        public bool IsSelectAll { get; set; }
        public string FilterCriteria { get; set; }
        public DateTime DateModifiedOn { get; set; }
    }
}
