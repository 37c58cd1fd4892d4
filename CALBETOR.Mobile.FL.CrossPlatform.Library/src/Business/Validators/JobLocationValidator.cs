/*
 * Requires a job location to have a latitude, longitude and job number; each rule is checked, so a
 * record missing all three gets three messages.
 */
using FluentValidation;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class JobLocationValidator: AbstractValidator<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.JobLocation>
    {
        public JobLocationValidator()
        {
            RuleFor(o => o.JobLatitude).NotEmpty().WithMessage("JobLatitude is required");
            RuleFor(o => o.JobLongitude).NotEmpty().WithMessage("JobLongitude is required");
            RuleFor(o => o.JobNo).NotEmpty().WithMessage("JobNo is required");
        }
    }
}
