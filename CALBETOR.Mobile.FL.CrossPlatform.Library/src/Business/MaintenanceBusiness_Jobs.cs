/*
 * Produces the job lookup for the user's company. SQL text limits jobs by status and service flag
 * according to company settings, and a compiled predicate applies the role's job filter. Each job
 * is then given its stored location and its recent use order. GetJobsKeyValueForNotesRowNoAsync
 * maps job numbers to row IDs for a given set of jobs.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JobLocation = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.JobLocation;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public partial class MaintenanceBusiness
    {
        /// <summary>
        /// Status A is always allowed. When the call is filtered and company settings exist, each
        /// Show setting adds its status code. For example, ShowClosedJobs and ShowBidJobs give
        /// job_status IN ('A','C','B'), and ShowSDJobs set to false adds sd_flag = 'C'. An
        /// unfiltered call, or one with no settings, gets only status A jobs and no role filter.
        /// </summary>
        public async Task<List<Jobs>> GetJobsAsync(bool filtered = true, string jobNo = null, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            // Entries are stored already quoted, so they can be joined straight into the IN list.
            List<string> jobStatusList = new List<string> { "'A'" };
            bool hideSDJob = false;
            if (filtered)
            {
                if (companySettings != null)
                {
                    if (companySettings.ShowClosedJobs)
                    {
                        jobStatusList.Add("'C'");
                    }
                    if (companySettings.ShowInactiveJobs)
                    {
                        jobStatusList.Add("'I'");
                    }
                    if (companySettings.ShowOverheadJobs)
                    {
                        jobStatusList.Add("'O'");
                    }
                    if (companySettings.ShowBidJobs)
                    {
                        jobStatusList.Add("'B'");
                    }
                    if (companySettings.ShowSDJobs == false)
                    {
                        hideSDJob = true;
                    }
                }
            }

            var jobsTable = nameof(Jobs);

            var query = $@"
                SELECT DISTINCT {jobsTable}.{nameof(Jobs.company_no)},
                       {jobsTable}.{nameof(Jobs.job_no)},
                       {jobsTable}.{nameof(Jobs.job_id)},
                       {jobsTable}.{nameof(Jobs.description)},
                       {jobsTable}.{nameof(Jobs.cost_code_method)},
                       {jobsTable}.{nameof(Jobs.sd_flag)},
                       {jobsTable}.{nameof(Jobs.job_status)},
                       {jobsTable}.{nameof(Jobs.zip_code)},
                       {jobsTable}.{nameof(Jobs.job_full_description)},
                       {jobsTable}.{nameof(Jobs.UpdateDate)},
                       {jobsTable}.{nameof(Jobs.IsSynced)},
                       {jobsTable}.{nameof(Jobs.ID)},
                       {jobsTable}.{nameof(Jobs.IsDeleted)}
                FROM {jobsTable}
                WHERE {jobsTable}.{nameof(Jobs.company_no)} = {UserInfo.CompanyNo} AND {jobsTable}.{nameof(Jobs.IsDeleted)} = 0";

            // Any non-null job number, even an empty one, restricts the query to that exact
            // job_no.
            if (jobNo != null)
            {
                query += " AND " + jobsTable + "." + nameof(Jobs.job_no) + " = '" + EscapeSqlLiteral(jobNo) + "'";
            }

            query += " AND " + jobsTable + "." + nameof(Jobs.job_status) + " IN (" + string.Join(",", jobStatusList) + ")";

            if (hideSDJob)
                query += " AND " + jobsTable + "." + nameof(Jobs.sd_flag) + " = 'C'";

            var jobsList = await _dbOperations.QueryAsync<Jobs>(query);

            // Starts as always-true. The role filter may add one condition with And; IncludeAll,
            // any other method, or an empty IncludeAllExcept list leaves it true.
            var filter = PredicateBuilder.True<Jobs>();

            if (filtered)
            {
                //Check all job filters
                if (companySettings != null)
                {
                    // Role filters are read only when company settings exist.
                    var roleFilters = await _settingsBusiness.GetRoleFiltersAsync();
                    if (roleFilters != null)
                    {
                        var filterListArray = UtilityService.ParseStringifiedArray(roleFilters.JobFilterList);

                        if (roleFilters.JobFilterMethod == (byte)AppConfigurationFL.FilterMethod.IncludeAllExcept)
                        {
                            //Method 1 -- Show jobs that are NOT listed in the list.
                            if (filterListArray.Count() > 0)
                            {
                                filter = filter.And(cc => filterListArray.Contains(cc.job_no.Trim()) == false);
                            }
                        }
                        else if (roleFilters.JobFilterMethod == (byte)AppConfigurationFL.FilterMethod.IncludeOnly)
                        {
                            //Method 2 -- Show ONLY jobs that are listed in the list
                            if (filterListArray.Count() > 0)
                            {
                                filter = filter.And(cc => filterListArray.Contains(cc.job_no.Trim()));
                            }
                            else
                            {
                                // An IncludeOnly filter with an empty list returns at once, so no
                                // locations or recent order are set.
                                return new List<Jobs>();
                            }
                        }
                    }
                }
            }

            // Compiling the expression lets the same predicate run in memory over the rows the SQL
            // query already loaded.
            IEnumerable<Jobs> jobsListEnumerable = jobsList.Where(filter.Compile());

            List<Jobs> jobsListToReturn = null;
            if (jobsListEnumerable != null)
            {
                jobsListToReturn = jobsListEnumerable.ToList();
            }

            jobsListToReturn = jobsListToReturn ?? new List<Jobs>();

            // Locations are loaded once. Each job gets the first location with its job number, or
            // null when there is none.
            var jobLocations = await _dbOperations.GetAsync<JobLocation>(null);

            // The ToList copy holds the same job objects, so the assignment still reaches
            // jobsListToReturn.
            jobsListToReturn.ToList().ForEach(j => j.jobLocation = jobLocations.FirstOrDefault(x => x.JobNo == j.job_no));

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Jobs), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key numbers only the first job with that job_no, and keys with no
                // match use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var job in jobsListToReturn)
                    {
                        if (job.job_no == recentlyUsedItem)
                        {
                            job.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return jobsListToReturn.OrderBy(o => o.job_no).ToList();
        }

        /// <summary>
        /// Returns a job_no and ID pair for each non-deleted company job whose number is in jobNos;
        /// numbers with no such job produce no pair.
        /// </summary>
        internal async Task<List<KeyValuePair<string, string>>> GetJobsKeyValueForNotesRowNoAsync(List<string> jobNos)
        {
            List<KeyValuePair<string, string>> jobsKeyValuePair = (await _dbOperations.GetAsync<Jobs>(o => o.company_no == UserInfo.CompanyNo && jobNos.Contains(o.job_no) && o.IsDeleted == false)).Select(j => new KeyValuePair<string, string>(j.job_no, j.ID)).ToList();
            return jobsKeyValuePair;
        }
    }
}
