/*
 * Passes a Timecard only while its Hours value is still empty, meaning not yet computed, and its
 * StartTime is set; each failed rule yields its own fixed message.
 */
using FluentValidation;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class ClockInClockOutValidator : AbstractValidator<Timecard>
    {
        public ClockInClockOutValidator()
        {
            RuleFor(o => o.Hours).Empty().WithMessage("Hours are already computed for this timecard.");
            RuleFor(o => o.StartTime).NotEmpty().WithMessage("This timecard has never been clocked in.");
        }
    }
}
