using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Services.TimeCard
{
    public class MockTimeCardService : ITimeCardService
    {
        /// <summary>
        /// Live store shared by the lookup, save, delete and submit methods; it is handed out by
        /// reference, not copied.
        /// </summary>
        private List<Timecard> _timeCards;
        private List<JobTimecard> _jobTimeCards;

        public MockTimeCardService()
        {
            // IDs 1 and 3 are dated at construction time and ID 2 five days later, so callers see
            // cards on two different dates.
            _timeCards = new List<Timecard>
            {
                new Timecard()
                {
                    earn_code_full_description = "Earn Code Desc",
                    cost_code_full_description = "Cost Code Desc",
                    employee_full_description = "Employee Desc",
                    ID = "1",
                    job_full_description = "Job Desc",
                    TimecardDate = System.DateTime.Now,
                    phase_full_description = "Phase Desc"
                },
                new Timecard()
                {
                    earn_code_full_description = "Earn Code Desc",
                    cost_code_full_description = "Cost Code Desc",
                    employee_full_description = "Employee Desc",
                    ID = "2",
                    job_full_description = "Job Desc",
                    TimecardDate = System.DateTime.Now.AddDays(5),
                    phase_full_description = "Phase Desc"
                },
                new Timecard()
                {
                    earn_code_full_description = "Earn Code Desc",
                    cost_code_full_description = "Cost Code Desc",
                    employee_full_description = "Employee Desc",
                    ID = "3",
                    job_full_description = "Job Desc",
                    TimecardDate = System.DateTime.Now,
                    phase_full_description = "Phase Desc"
                }
            };

            _jobTimeCards = new List<JobTimecard>
            {
                new JobTimecard
                {
                    JobNo = "1",
                    JobFullDescription = "Test",
                    Timecards = _timeCards,
                    Groups = new List<Group>
                    {
                        new Group
                        {
                            GroupID = "1",
                            GroupName = "Test Group",
                            GroupDescription = "Test Description",
                            GroupMembers = new List<GroupMember>
                            {
                                new GroupMember
                                {
                                    // A separate Timecard instance that only shares field values
                                    // with the first seeded card, so changes to _timeCards never
                                    // reach it.
                                    EmployeeTimecard = new Timecard()
                                    {
                                        earn_code_full_description = "Earn Code Desc",
                                        cost_code_full_description = "Cost Code Desc",
                                        employee_full_description = "Employee Desc",
                                        ID = "1",
                                        job_full_description = "Job Desc",
                                        TimecardDate = System.DateTime.Now,
                                        phase_full_description = "Phase Desc"
                                    },
                                    FullName = "Test Employee"
                                }
                            },
                            MemberCount = 1
                        }
                    }
                }
            };
        }

        public void Terminate()
        {
            
        }

        /// <summary>
        /// Appends without checking IDs, so duplicates are kept; GetTimeCardByIdAsync then returns
        /// the earliest match, e.g. a newly saved card with ID "1" is shadowed by the seeded one.
        /// The two flags are ignored.
        /// </summary>
        public async Task<bool> SaveTimeCardsAsync(List<Timecard> timeCards, bool saveRecentlyUsedMaintenanceItems, bool isClockIn)
        {
            _timeCards.AddRange(timeCards);
            return await Task.FromResult(true);
        }

        public async Task<List<Timecard>> GetTimeCardsAsync()
        {
            // Returns the live list, so a caller that changes it changes the mock's state.
            return await Task.FromResult(_timeCards);
        }

        public async Task<Timecard> GetTimeCardByIdAsync(string timeCardId)
        {
            // Matches IDs ordinal and case-insensitively and yields null when nothing matches.
            return await Task.FromResult(_timeCards.FirstOrDefault(x => x.ID.Equals(timeCardId, System.StringComparison.OrdinalIgnoreCase)));
        }

        public async Task<bool> DeleteTimeCard(Timecard timeCard)
        {
            // Removes only the first element that Timecard's Equals treats as equal; it reports
            // true even if nothing was removed.
            _timeCards.Remove(timeCard);
            return await Task.FromResult(true);
        }

        public async Task<bool> SubmitTimeCardsAsync(List<Timecard> timeCards)
        {
            // Drops every stored card that the argument contains, which also clears them from the
            // job's Timecards since that is the same list.
            _timeCards.RemoveAll(x => timeCards.Contains(x));
            return await Task.FromResult(true);
        }

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            await Task.FromResult(true);
        }

        public void SetAuthModel(AuthModel authModel)
        {
            
        }

        public async Task<List<JobTimecard>> GetClockedInTimeCardsAsync()
        {
            return await Task.FromResult(_jobTimeCards);
        }

        public async Task<bool> ClockOutTimeCardsAsync(List<Timecard> timeCards, System.DateTime clockOutTime)
        {
            // Leaves every card unchanged and ignores the clock-out time.
            return await Task.FromResult(true);
        }

        public Task<bool> SubmitAllTimeCardsAsync()
        {
            throw new System.NotImplementedException();
        }
    }
}
