/*
 * Groups one job's number and full description with its timecards and groups. It is a plain
 * container with no base class, no persistence attributes, and lists that start out null.
 */
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class JobTimecard
    {
        public string JobNo { get; set; }
        public string JobFullDescription { get; set; }
        public List<Timecard> Timecards { get; set; }
        public List<Group> Groups { get; set; }
    }
}
