/*
 * Declares FluentValidation rules for a Weather record: job number, general conditions, date and
 * time are required, and several text fields have length caps.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class WeatherValidator : AbstractValidator<Weather>
    {
        public WeatherValidator()
        {
            // For strings, NotEmpty fails on null, empty or whitespace-only values, so a job
            // number must have content and at most ten characters.
            RuleFor(o => o.JobNo).NotEmpty().MaximumLength(10);
            RuleFor(o => o.GeneralConditions).NotEmpty().MaximumLength(500);
            RuleFor(o => o.WeatherDate).NotEmpty();
            RuleFor(o => o.WeatherTime).NotEmpty();
            // Each When block skips its length rule on null, so a missing Direction passes while a
            // four-character one fails the three-character cap.
            When(o => o.Direction != null, () =>
            {
                RuleFor(o => o.Direction).MaximumLength(3);
            });
            When(o => o.WeatherNote != null, () =>
            {
                RuleFor(o => o.WeatherNote).MaximumLength(1000);
            });
            When(o => o.WindUnits != null, () =>
            {
                RuleFor(o => o.WindUnits).MaximumLength(3);
            });
            When(o => o.WindDirection != null, () =>
            {
                RuleFor(o => o.WindDirection).MaximumLength(3);
            });
        }
    }
}
