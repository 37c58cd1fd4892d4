/*
 * Validates a note's required fields and length limits with FluentValidation. CategoryNo and
 * PriorityNo are length-checked only when they are set, so null passes.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;


namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class NoteValidator: AbstractValidator<Note>
    {
        public NoteValidator()
        {
            When(o => o.CategoryNo != null, () =>
            {
                RuleFor(o => o.CategoryNo).MaximumLength(10);
            });

            RuleFor(o => o.Subject).NotEmpty().MaximumLength(60);

            RuleFor(o => o.JobNo).NotEmpty().MaximumLength(10);

            RuleFor(o => o.NoteText).NotEmpty().MaximumLength(1000);

            // The cascade stops at the first failing check, so a missing date gives one error. The
            // custom message belongs only to the Must check.
            RuleFor(o => o.NoteDate).Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty()
                .Must(date => date != default(DateTime))
                .WithMessage("Note date is required");

            When(o => o.PriorityNo != null, () =>
            {
                RuleFor(o => o.PriorityNo).MaximumLength(10);
            });
        }
    }
}
