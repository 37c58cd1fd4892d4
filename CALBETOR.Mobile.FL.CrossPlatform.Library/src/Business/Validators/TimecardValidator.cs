/*
 * Builds a FluentValidation rule set for a Timecard whose rules depend on the constructor inputs.
 * Company settings make optional fields required, the clock-in flag relaxes rules that need a
 * finished entry, and the earn-type flag chooses between amount-based and hours-based checks.
 * Plain if-checks fix their rules once at construction, while When blocks are checked against each
 * timecard being validated. A new validator is needed whenever the settings, the clock-in state or
 * the flag change.
 */
using System;
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class TimecardValidator: AbstractValidator<Timecard>
    {
        public TimecardValidator(CompanySetting companySettings, bool isClockIn, string earnTypeFlag)
        {
            RuleFor(o => o.EmployeeNo).NotEmpty().MaximumLength(10);
            RuleFor(o => o.JobNo).NotEmpty().MaximumLength(10); ;
            RuleFor(o => o.CostCodeNo).NotEmpty().MaximumLength(10);
            RuleFor(o => o.EarnTypeNo).NotEmpty().MaximumLength(5);

            RuleFor(o => o.TradeNo).MaximumLength(5);
            RuleFor(o => o.EquipmentNo).MaximumLength(10);
            RuleFor(o => o.ShiftNo).MaximumLength(5);

            // With null settings none of these setting-driven rules apply, and neither phase block
            // below adds a check.
            if (companySettings != null)
            {
                if (companySettings.IsTradeReq)
                {
                    RuleFor(o => o.TradeNo).NotEmpty();
                }

                if (companySettings.IsEquipmentReq)
                {
                    RuleFor(o => o.EquipmentNo).NotEmpty();
                }

                if (companySettings.IsShiftReq)
                {
                    RuleFor(o => o.ShiftNo).NotEmpty();
                }

                // For an amount flag such as "F", quantity is not required here, and the amount
                // block below requires it to be empty instead.
                if (companySettings.IsQuantityReq && IsUseHours(earnTypeFlag) && !isClockIn)
                {
                    RuleFor(o => o.JCQuantity).NotEmpty();
                }

                if(companySettings.IsDescriptionReq && !isClockIn)
                {
                    RuleFor(o => o.TCDescription).NotEmpty();
                }

                if(companySettings.IsTimeInOutReq && IsUseHours(earnTypeFlag))
                {
                    RuleFor(o => o.StartTime).NotEmpty();

                    // A clock-in entry needs only a start time; the stop time is required once the
                    // entry is not a clock-in.
                    if (!isClockIn)
                    {
                        RuleFor(o => o.StopTime).NotEmpty();
                    }
                }
            }

            this.When(o => companySettings != null && companySettings.IsPhaseEnabled, () =>
            {
                RuleFor(o => o.PhaseNo).NotEmpty().MaximumLength(10);
            });

            // When phases are disabled, an unsubmitted timecard must carry no phase, but a
            // submitted one skips the phase check entirely.
            this.When(o => (companySettings != null && !companySettings.IsPhaseEnabled && !o.IsSubmitted), () =>
            {
                RuleFor(o => o.PhaseNo).Null();
            });

            // IsUseAmount and IsUseHours are complements, so outside clock-in exactly one of these
            // two blocks adds rules; during clock-in neither does.
            if (IsUseAmount(earnTypeFlag) && !isClockIn)
            {
                RuleFor(o => o.Amount).NotEmpty().GreaterThan(0); ;
                RuleFor(o => o.Hours).Empty();
                RuleFor(o => o.JCQuantity).Empty();
            }

            if(IsUseHours(earnTypeFlag) && !isClockIn)
            {
                RuleFor(o => o.Hours).NotEmpty().GreaterThanOrEqualTo(0);
                RuleFor(o => o.Amount).Empty();
            }

            //Time in/out time can't be 0 regardless of what time the setting is set to
            this.When(o => (o.Hours > 0 && (o.StopTime != null && o.StopTime > DateTime.MinValue)), () =>
            {
                // This applies only when hours are positive and a stop time later than
                // DateTime.MinValue is set, whatever the settings say.
                RuleFor(o => o.StartTime).NotEmpty();
            });
                
            // The cascade stops at the first failing check, so an empty date yields one error from
            // NotEmpty; the custom message attaches only to the Must check.
            RuleFor(o => o.TimecardDate).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty()
                .Must(date => date == null || date != default(DateTime)).WithMessage("Timecard date is required");

            this.When(o => o.TCDescription != null, () =>
            {
                RuleFor(o => o.TCDescription).MaximumLength(100);
            });
        }

        /// <summary>
        /// Returns true only for a non-blank flag equal to "F" or "A", ignoring case: "a" gives
        /// true, while null or "H" gives false.
        /// </summary>
        private bool IsUseAmount(string earnTypeFlag)
        {
            if(!String.IsNullOrWhiteSpace(earnTypeFlag))
            {
                if (earnTypeFlag.Equals("F", StringComparison.OrdinalIgnoreCase) || earnTypeFlag.Equals("A", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any flag that is not an amount flag, including null or blank, counts as hours-based.
        /// </summary>
        private bool IsUseHours(string earnTypeFlag)
        {
            return !IsUseAmount(earnTypeFlag);
        }
    }
}
