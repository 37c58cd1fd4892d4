/*
 * Checks an RFC record: a job number of at most ten characters, both dates set, and any
 * description no longer than 32000 characters.
 */
using System;
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class RFCValidator : AbstractValidator<Rfc>
    {
        public RFCValidator()
        {
            RuleFor(o => o.JobNo).NotEmpty().MaximumLength(10);
            // StopOnFirstFailure keeps Must from running after NotEmpty fails, so each date
            // reports one error; WithMessage applies only to Must.
            RuleFor(o => o.RFCDate).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty().Must(date => date != default(DateTime)).WithMessage("RFC date is required");
            RuleFor(o => o.RespondByDate).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty().Must(date => date != default(DateTime)).WithMessage("Respond By date is required");

            When(o => o.Description != null, () =>
            {
                RuleFor(o => o.Description).MaximumLength(32000);
            });
        }
    }
}
