/*
 * Checks a material header and each of its items with FluentValidation rules. The category letter
 * decides how long FromNo must be: 5 characters for a warehouse and 10 for a vendor. A company
 * setting decides whether ToPhaseNo must be filled or left blank. Each item is checked by
 * MaterialItemValidator.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;


namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class MaterialValidator:AbstractValidator<MaterialHeader>
    {
        public MaterialValidator(CompanySetting companySetting)
        {
            RuleFor(o => o).NotNull();
            // Comparison ignores case, so 'w' passes. A null or empty value fails NotEmpty, and
            // any other single letter fails Must.
            RuleFor(o => o.CategoryNo).NotEmpty().Length(1).Must(c => c?.ToUpper() == "W" || c?.ToUpper() == "V").WithMessage(c => $"{nameof(c.CategoryNo)} must be 'W' or 'V' to indicate whether the 'FromNo' is a vendor or warehouse.");
            When(o => o.CategoryNo?.ToUpper() == "W", () => {
                RuleFor(o => o.FromNo).NotEmpty().Length(5);
            });

            When(o => o.CategoryNo?.ToUpper() == "V", () => {
                RuleFor(o => o.FromNo).NotEmpty().Length(10);
            });

            RuleFor(o => o.JobNo).NotEmpty().Length(10);
            RuleFor(o => o.ToCostCodeNo).NotEmpty().Length(10);

            // The companySetting object given to the constructor is read each time validation
            // runs.
            When(o => companySetting.IsPhaseEnabled, () =>
            {
                RuleFor(o => o.ToPhaseNo).NotEmpty().MaximumLength(10);
            });

            // When phases are off, a submitted header is not checked for an empty ToPhaseNo.
            When(o => !companySetting.IsPhaseEnabled && !o.IsSubmitted, () =>
            {
                RuleFor(o => o.ToPhaseNo).Empty();
            });

            RuleFor(x => x.MaterialItems).NotEmpty();
            RuleForEach(x => x.MaterialItems).SetValidator(new MaterialItemValidator());
        }
    }
}
