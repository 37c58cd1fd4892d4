/*
 * Requires a timecard image to reference a timecard record and carry a non-empty image URL; no
 * other property is checked.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class TimecardImageValidator : AbstractValidator<TimecardImage>
    {
        public TimecardImageValidator()
        {
            RuleFor(o => o.TimecardRecordID).NotEmpty();
            RuleFor(o => o.ImageUrl).NotEmpty();
        }
    }
}
