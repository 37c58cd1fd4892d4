/*
 * Saves expenses through an ExpenseBusiness wired with Settings, Timecards, AzureBlobStorage and
 * Approvals businesses on one device database, so the validator it builds for itself decides what
 * is stored. Three categories are seeded each time: mileage (odometer required), fixed rate and
 * variable amount. Each test checks rejected and accepted saves through what GetExpensesAsync
 * returns afterwards. The role filter test then changes a RoleFilter row on the same open
 * connection and reads the visible categories again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.CrossPlatform.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using Xunit;
using ExpenseCategory = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.ExpenseCategory;
using Timecard = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Timecard;

namespace CALBETOR.Tests.Part006
{
    /// <summary>
    /// Expenses saved through ExpenseBusiness built as the app's ExpenseService builds it, so the
    /// expense validator it creates for itself decides what is stored.
    /// </summary>
    [Collection(Part006Collection.Name)]
    public class ExpenseJobTests : IDisposable
    {
        /// <summary>
        /// These equal the ExpenseCategoryID of the seeded categories, not their string IDs.
        /// </summary>
        private const int MileageCategory = 6;
        private const int FixedRateCategory = 7;

        private readonly Part006Database _device = new Part006Database();

        public void Dispose() => _device.Dispose();

        /// <summary>
        /// A RoleFilter row, when present, is what GetExpenseCategoriesAsync applies to these three
        /// categories.
        /// </summary>
        private async Task<ExpenseBusiness> OpenExpensesAsync()
        {
            var db = await _device.OpenAsync();
            await db.SaveAsync(new ExpenseCategory { ID = "cat-6", ExpenseCategoryID = MileageCategory, Name = "Mileage", ExpenseCategoryTypeID = (byte)ExpenseCategoryType.Value.Mileage, IsOdometerRequired = true });
            await db.SaveAsync(new ExpenseCategory { ID = "cat-7", ExpenseCategoryID = FixedRateCategory, Name = "Per diem", ExpenseCategoryTypeID = (byte)ExpenseCategoryType.Value.FixedRate });
            await db.SaveAsync(new ExpenseCategory { ID = "cat-8", ExpenseCategoryID = 8, Name = "Tools", ExpenseCategoryTypeID = (byte)ExpenseCategoryType.Value.VariableAmount });
            var settings = await SettingsBusiness.Factory(db);
            // Every collaborator is built from the same db; AzureBlobStorageBusiness gets a second
            // SettingsBusiness instance of its own.
            return new ExpenseBusiness(db, settings, await TimecardsBusiness.Factory(db),
                new AzureBlobStorageBusiness(db, await SettingsBusiness.Factory(db)), await ApprovalsBusiness.Factory(db));
        }

        /// <summary>
        /// This is a base expense with an amount only; quantity, odometer readings and phase are
        /// set by each test.
        /// </summary>
        private static Timecard NewExpense(int category) => new Timecard
        {
            TimecardType = 2,
            ExpenseCategoryID = category,
            EmployeeNo = Part006Database.EmployeeNo,
            JobNo = "      2001",
            CostCodeNo = "       100",
            EarnTypeNo = "    9",
            Amount = 42.5m,
            TimecardDate = new DateTime(2026, 12, 7)
        };

        [Fact]
        public async Task MileageNeedsAQuantityAndOdometerReadingsThatGoUp()
        {
            var expenses = await OpenExpensesAsync();

            var noReadings = NewExpense(MileageCategory);
            noReadings.RateQuantity = 50;
            // Category 6 has IsOdometerRequired, so a quantity without readings is refused.
            Assert.False(await expenses.SaveExpenseAsync(noReadings));

            var equalReadings = NewExpense(MileageCategory);
            equalReadings.RateQuantity = 50;
            equalReadings.StartOdometer = 1200;
            equalReadings.EndOdometer = 1200;
            // 1200 to 1200 does not go up, so it is refused like missing readings.
            Assert.False(await expenses.SaveExpenseAsync(equalReadings));

            var noQuantity = NewExpense(MileageCategory);
            noQuantity.StartOdometer = 1200;
            noQuantity.EndOdometer = 1250;
            // Rising readings, 1200 to 1250, still need a RateQuantity.
            Assert.False(await expenses.SaveExpenseAsync(noQuantity));

            var valid = NewExpense(MileageCategory);
            valid.RateQuantity = 50;
            valid.StartOdometer = 1200;
            valid.EndOdometer = 1250;
            Assert.True(await expenses.SaveExpenseAsync(valid));

            // Only the valid save is stored; the three refused saves leave no rows.
            var stored = Assert.Single(await expenses.GetExpensesAsync());
            Assert.Equal(valid.ID, stored.ID);
            Assert.Equal(1250m, stored.EndOdometer);
        }

        [Fact]
        public async Task FixedRateNeedsAQuantityAndPhasedCompaniesNeedAPhase()
        {
            // This is set before OpenExpensesAsync because OpenAsync saves Company as it stands at
            // that moment.
            _device.Company.IsPhaseEnabled = true;
            var expenses = await OpenExpensesAsync();

            var noQuantity = NewExpense(FixedRateCategory);
            noQuantity.PhaseNo = "         1";
            Assert.False(await expenses.SaveExpenseAsync(noQuantity));

            // The quantity is given but the phase is missing, which a phase-enabled company
            // refuses.
            var noPhase = NewExpense(FixedRateCategory);
            noPhase.RateQuantity = 3;
            Assert.False(await expenses.SaveExpenseAsync(noPhase));

            var valid = NewExpense(FixedRateCategory);
            valid.RateQuantity = 3;
            valid.PhaseNo = "         1";
            Assert.True(await expenses.SaveExpenseAsync(valid));

            // The two refused saves left nothing, so only the valid ID is listed.
            Assert.Equal(new[] { valid.ID }, (await expenses.GetExpensesAsync()).Select(e => e.ID));
        }

        [Fact]
        public async Task TheRoleFilterDecidesWhichExpenseCategoriesTheUserSees()
        {
            var expenses = await OpenExpensesAsync();
            // With no RoleFilter row stored, all three categories are visible.
            Assert.Equal(new[] { "Mileage", "Per diem", "Tools" }, (await expenses.GetExpenseCategoriesAsync()).Select(c => c.Name));

            // _device.Db is the connection OpenExpensesAsync opened, so the filter is seen without
            // rebuilding ExpenseBusiness.
            var db = _device.Db;
            // RoleID 5 is the signed-in user's role through UserRoles; IncludeAllExcept with the
            // JSON list ["6"] hides Mileage.
            var filter = new RoleFilter
            {
                ID = "filter-" + Part006Database.RoleId,
                RoleID = Part006Database.RoleId,
                ExpenseCategoryFilterMethod = (byte)AppConfigurationFL.FilterMethod.IncludeAllExcept,
                ExpenseCategoryFilterList = "[\"6\"]"
            };
            await db.SaveAsync(filter);
            Assert.Equal(new[] { "Per diem", "Tools" }, (await expenses.GetExpenseCategoriesAsync()).Select(c => c.Name));

            // The filter keeps the same ID, so the second save updates the row; IncludeOnly
            // ["6","8"] leaves Mileage and Tools.
            filter.ExpenseCategoryFilterMethod = (byte)AppConfigurationFL.FilterMethod.IncludeOnly;
            filter.ExpenseCategoryFilterList = "[\"6\",\"8\"]";
            await db.SaveAsync(filter);
            Assert.Equal(new[] { "Mileage", "Tools" }, (await expenses.GetExpenseCategoriesAsync()).Select(c => c.Name));
        }
    }
}
