/*
 * Checks a quantity entry: unit, cost code and job numbers must be present within length limits,
 * quantity and date must be given, and the phase rule follows the company's phase setting.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class QuantityCompleteValidator : AbstractValidator<QuantityComplete>
    {
        public QuantityCompleteValidator(CompanySetting companySetting)
        {
            RuleFor(o => o.UnitNo).NotEmpty().MaximumLength(5);
            RuleFor(o => o.Quantity).NotEmpty();
            RuleFor(o => o.QuantityDate).NotNull();
            RuleFor(o => o.CostCodeNo).NotEmpty().MaximumLength(10);
            RuleFor(o => o.JobNo).NotEmpty().MaximumLength(10);

            When(o => companySetting.IsPhaseEnabled, () =>
            {
                RuleFor(o => o.PhaseNo).NotEmpty().MaximumLength(10);
            });

            // The setting is read each time validation runs; with phases off, an unsubmitted entry
            // must have no PhaseNo, while a submitted one gets no phase check.
            When(o => !companySetting.IsPhaseEnabled && !o.IsSubmitted, () =>
            {
                RuleFor(o => o.PhaseNo).Empty();
            });

            When(o => o.Note != null, () =>
            {
                RuleFor(o => o.Note).MaximumLength(1000);
            });
        }
    }
}
