/*
 * Data for a clocked-in time card: the numbers and descriptions of the card and its job, the start
 * time, and an optional Group.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;

namespace CALBETOR.Mobile.FL.Android.ViewModels.TimeCard
{
    public class ClockedInTimeCardViewModel
    {
        public String No { get; set; }

        public String FullDescription { get; set; }

        public DateTime? StartTime { get; set; }

        public String JobNo { get; set; }

        public String JobFullDescription { get; set; }

        public int MemberCount { get; set; }

        /// <summary>
        /// Derived from MemberCount on each read, so any positive count marks a group and zero or
        /// less does not.
        /// </summary>
        public bool IsGroup
        {
            get
            {
                return MemberCount > 0;
            }
        }

        public Group Group { get; set; }
    }
}
