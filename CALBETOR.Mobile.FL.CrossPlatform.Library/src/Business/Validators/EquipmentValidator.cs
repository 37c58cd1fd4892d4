/*
 * Validates an equipment entry: the unit type, cost code, equipment and job numbers are required
 * and at most 10 characters, and the units are required and not negative.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;


namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class EquipmentValidator :AbstractValidator<Equipment>
    {
        public EquipmentValidator(CompanySetting companySetting)
        {
            RuleFor(o => o.UnitType).NotEmpty().MaximumLength(10);
            RuleFor(o => o.Units).NotEmpty().GreaterThanOrEqualTo(0);
            RuleFor(o => o.CostCodeNo).NotEmpty().MaximumLength(10);
            RuleFor(o => o.EquipmentNo).NotEmpty().MaximumLength(10);
            RuleFor(o => o.JobNo).NotEmpty().MaximumLength(10);


            // The company setting is captured when the validator is built, so each validated entry
            // is checked against that same setting.
            When(o => companySetting.IsPhaseEnabled ==true, () =>
                    {
                        RuleFor(o => o.PhaseNo).NotEmpty().MaximumLength(10);
                    });
            // When phases are disabled, only unsubmitted entries must leave the phase number
            // empty, and submitted ones get no phase rule at all.
            When(o => (companySetting.IsPhaseEnabled == false && o.IsSubmitted == false ),() =>
                    {
                        RuleFor(o => o.PhaseNo).Empty();
                    });

        }


    }
}
