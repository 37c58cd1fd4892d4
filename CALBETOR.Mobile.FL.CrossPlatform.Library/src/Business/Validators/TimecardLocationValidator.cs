/*
 * Requires a timecard location to reference a timecard record and carry a creation date; NotEmpty
 * rejects null and the type's default value.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
	public class TimecardLocationValidator : AbstractValidator<TimecardLocation>
    {
        public TimecardLocationValidator()
        {
            RuleFor(o => o.TimecardRecordID).NotEmpty();
            RuleFor(o => o.CreateDate).NotEmpty();
        }
    }
}
