/*
 * Adapts timecard domain objects for the Android screens. The two IsFieldFlagged overloads
 * translate a screen field tag into the matching per-field flag on an approval vote or a rejected
 * timecard, and treat unset flags and unknown tags as not flagged. ToClockedInTimeCardList
 * flattens a list of jobs into clocked-in rows by calling the Timecard and Group overloads of
 * ToClockedInTimeCard for each entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class TimeCardExtensions
    {
        /// <summary>
        /// Each tag maps to one nullable flag on the vote, and a null flag reads as false. Tags are
        /// matched by the exact, case-sensitive string switch, so a tag from the other overload's
        /// set returns false here.
        /// </summary>
        public static bool IsFieldFlagged(this ApprovalGroupApprovalVote approval, string fieldTag)
        {
            bool result = false;

            switch (fieldTag)
            {
                case "FL_5_162":
                    result = approval.JobFlag ?? false;
                    break;
                case "FL_5_163":
                    result = approval.PhaseFlag ?? false;
                    break;
                case "FL_5_164":
                    result = approval.CostCodeFlag ?? false;
                    break;
                case "FL_5_165":
                    result = approval.EarnTypeFlag ?? false;
                    break;
                case "FL_5_166":
                    result = approval.TradeFlag ?? false;
                    break;
                case "FL_5_167":
                    result = approval.ShiftFlag ?? false;
                    break;
                case "FL_5_168":
                    result = approval.TimecardDateFlag ?? false;
                    break;
                case "FL_5_824":
                    result = approval.AmountFlag ?? false;
                    break;
                case "FL_5_822":
                    result = approval.EquipmentFlag ?? false;
                    break;
                case "FL_5_177":
                    result = approval.TCDescriptionFlag ?? false;
                    break;
                case "FL_5_170":
                    result = approval.HoursFlag ?? false;
                    break;
                case "FL_5_169":
                    result = approval.JCQuantityFlag ?? false;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }


        /// <summary>
        /// Applies the same mapping to a rejected Timecard with its own set of tags. Both overloads
        /// cover the same twelve flags.
        /// </summary>
        public static bool IsFieldFlagged(this Timecard rejection, string fieldTag)
        {
            bool result = false;

            switch (fieldTag)
            {
                case "FL_6_201":
                    result = rejection.JobFlag ?? false;
                    break;
                case "FL_6_202":
                    result = rejection.PhaseFlag ?? false;
                    break;
                case "FL_6_203":
                    result = rejection.CostCodeFlag ?? false;
                    break;
                case "FL_6_204":
                    result = rejection.EarnTypeFlag ?? false;
                    break;
                case "FL_6_205":
                    result = rejection.TradeFlag ?? false;
                    break;
                case "FL_6_206":
                    result = rejection.ShiftFlag ?? false;
                    break;
                case "FL_6_207":
                    result = rejection.TimecardDateFlag ?? false;
                    break;
                case "FL_6_949":
                    result = rejection.AmountFlag ?? false;
                    break;
                case "FL_6_0":
                    result = rejection.EquipmentFlag ?? false;
                    break;
                case "FL_6_216":
                    result = rejection.TCDescriptionFlag ?? false;
                    break;
                case "FL_6_209":
                    result = rejection.HoursFlag ?? false;
                    break;
                case "FL_6_208":
                    result = rejection.JCQuantityFlag ?? false;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Copies the five displayed fields straight from a single timecard; MemberCount and Group
        /// are left unset here.
        /// </summary>
        public static ClockedInTimeCardViewModel ToClockedInTimeCard(this Timecard timecard)
        {
            return new ClockedInTimeCardViewModel()
            {
                No = timecard.EmployeeNo,
                FullDescription = timecard.employee_full_description,
                JobFullDescription = timecard.job_full_description,
                JobNo = timecard.JobNo,
                StartTime = timecard.StartTime
            };
        }

        /// <summary>
        /// Builds one row for a group, taking job number, job description and start time from the
        /// first member's timecard only, so the other members' values are not shown.
        /// </summary>
        public static ClockedInTimeCardViewModel ToClockedInTimeCard(this Group group)
        {
            var result = new ClockedInTimeCardViewModel();

            // Uses the group's own GroupID and falls back to the first member's timecard GroupID
            // when it is null.
            result.No = group?.GroupID ?? group?.GroupMembers?.FirstOrDefault()?.EmployeeTimecard?.GroupID;
            result.FullDescription = group.GroupName ?? group.GroupDescription;
            result.JobNo = group.GroupMembers?.FirstOrDefault()?.EmployeeTimecard?.JobNo;
            result.JobFullDescription = group.GroupMembers?.FirstOrDefault()?.EmployeeTimecard?.job_full_description;
            result.StartTime = group.GroupMembers?.FirstOrDefault()?.EmployeeTimecard?.StartTime;
            // A null GroupMembers gives a count of 0.
            result.MemberCount = group.GroupMembers?.Count() ?? 0;
            result.Group = group;

            return result;
        }

        /// <summary>
        /// Flattens jobs into rows: for each job in list order, its timecards come first, then its
        /// groups. Example: job A with two timecards and one group, then job B with one group,
        /// gives A's two timecards, A's group, then B's group. The list itself must not be null,
        /// since foreach over null throws, while null Timecards or Groups on a job are skipped.
        /// </summary>
        public static List<ClockedInTimeCardViewModel> ToClockedInTimeCardList(this List<JobTimecard> jobTimecards)
        {
            var result = new List<ClockedInTimeCardViewModel>();

            foreach (var job in jobTimecards)
            {
                if (job.Timecards != null)
                {
                    foreach (var timecard in job.Timecards)
                    {
                        result.Add(timecard.ToClockedInTimeCard());
                    }
                }

                if (job.Groups != null)
                { 
                    foreach (var group in job.Groups)
                    {
                        result.Add(group.ToClockedInTimeCard());
                    }
                }
            }

            return result;
        }
    }
}
