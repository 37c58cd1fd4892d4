/*
 * Carries the input to start a grid timecard: job, phase and date, lists of employee and cost code
 * numbers, and the description slider setting.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridTimecardInitRequest
    {
        public string JobNo { get; set; }
        public DateTime? TimecardDate { get; set; }
        public string PhaseNo { get; set; }
        public List<string> employeeNos { get; set; }
        public List<string> costCodeNos { get; set; }
        public bool IsDescriptionSliderEnabled { get; set; }

    }
}
