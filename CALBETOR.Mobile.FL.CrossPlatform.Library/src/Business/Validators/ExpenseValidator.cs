/*
 * Validates a Timecard used as an expense record, with FluentValidation rules declared once in the
 * constructor. Fixed rules check that fields are present and within length limits. Conditional
 * blocks decide at validation time whether the expense category is mileage or fixed-rate, whether
 * it needs odometer readings, and whether the company has phases enabled. Each condition fetches
 * its data again on every run, and a missing category or settings object switches the matching
 * rules off.
 */
using System;
using System.Threading.Tasks;
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using Timecard = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Timecard;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class ExpenseValidator : AbstractValidator<Timecard>, IExpenseValidator
    {
        private ISettingsBusiness _settingsBusiness;
        private IExpenseBusiness _expenseBusiness;

        public ExpenseValidator(IExpenseBusiness expenseBusiness, ISettingsBusiness settingsBusiness)
        {
            _settingsBusiness = settingsBusiness;
            _expenseBusiness = expenseBusiness;

            RuleFor(e => e.TimecardDate)
                .NotEmpty();

            // The type checks sit under DependentRules, so they run only after ExpenseCategoryID
            // passes NotEmpty, which keeps the .Value reads in IsType and IsOdometerRequired away
            // from a null ID.
            RuleFor(e => e.ExpenseCategoryID)
                .NotEmpty()
                .DependentRules(() =>
                {
                    WhenAsync(IsType(ExpenseCategoryType.Value.Mileage), AddOdometerExpenseRules);

                    WhenAsync(IsType(ExpenseCategoryType.Value.FixedRate), () =>
                    {
                        RuleFor(e => e.RateQuantity)
                            .NotEmpty();
                    });
                });

            RuleFor(e => e.EmployeeNo)
                .NotEmpty()
                .MaximumLength(10);

            RuleFor(e => e.JobNo)
                .NotEmpty()
                .MaximumLength(10);

            RuleFor(e => e.CostCodeNo)
                .NotEmpty()
                .MaximumLength(10);

            RuleFor(e => e.EarnTypeNo)
                .NotEmpty()
                .MaximumLength(5);

            // PhaseNo is required only when company settings enable phases; with null settings it
            // is never checked.
            WhenAsync(IsPhased, () =>
            {
                RuleFor(e => e.PhaseNo)
                    .NotEmpty()
                    .MaximumLength(10);
            });


            RuleFor(e => e.Amount)
                .NotNull();

            // A description may be blank; only its length is capped.
            RuleFor(e => e.TCDescription)
                .MaximumLength(500);


        }

        /// <summary>
        /// A category ID with no stored category yields false, so odometer readings become
        /// optional.
        /// </summary>
        private async Task<bool> IsOdometerRequired(Timecard expense, System.Threading.CancellationToken ct)
        {
            var category = await _expenseBusiness.GetExpenseCategoryByIDAsync(expense.ExpenseCategoryID.Value);

            return (category == null) ? false : category.IsOdometerRequired;
        }

        /// <summary>
        /// Builds one async predicate per category type by comparing the category's
        /// ExpenseCategoryTypeID with the enum's integer value; an unknown category matches no
        /// type.
        /// </summary>
        private Func<Timecard, System.Threading.CancellationToken, Task<bool>> IsType(ExpenseCategoryType.Value value)
        {
            return async (expense, ct) =>
            {
                var category = await _expenseBusiness.GetExpenseCategoryByIDAsync(expense.ExpenseCategoryID.Value);

                return (category == null) ? false : category.ExpenseCategoryTypeID == (int)value;
            };
        }

        private async Task<bool> IsPhased(Timecard expense, System.Threading.CancellationToken ct)
        {
            var setting = await _settingsBusiness.GetCompanySettingsAsync();

            return (setting == null) ? false : setting.IsPhaseEnabled;

        }

        /// <summary>
        /// These rules are registered inside the calling WhenAsync block, so they apply only to
        /// mileage expenses.
        /// </summary>
        private void AddOdometerExpenseRules()
        {
            RuleFor(e => e.RateQuantity)
                .NotNull();

            WhenAsync(IsOdometerRequired, () =>
            {

                RuleFor(e => e.StartOdometer)
                .NotNull();

                RuleFor(e => e.EndOdometer)
                    .NotNull();
            });

            // The order check runs whenever both readings are present, even when the category does
            // not require them.
            When((e) => e.StartOdometer.HasValue && e.EndOdometer.HasValue, () =>
            {

                // Both rules test the same ordering from either side, so a bad pair fails both
                // properties: start 120 with end 100, or both 100.
                RuleFor(e => e.StartOdometer)
                .Must((e, startOdometer) =>
                {
                    return startOdometer < e.EndOdometer;
                });

                RuleFor(e => e.EndOdometer)
                    .Must((e, endOdometer) =>
                    {
                        return endOdometer > e.StartOdometer;
                    });
            });
        }
    }
}
