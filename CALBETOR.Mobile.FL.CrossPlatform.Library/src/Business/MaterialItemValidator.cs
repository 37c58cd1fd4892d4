/*
 * Accepts a MaterialItem only when its user name is non-null and at most 100 characters, its item
 * number is exactly 16 characters and its unit number is exactly 5.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class MaterialItemValidator : AbstractValidator<MaterialItem>
    {
        public MaterialItemValidator()
        {
            RuleFor(o => o.UserName)
                .NotNull().MaximumLength(100);
            RuleFor(o => o.ItemNo)
                .NotEmpty().Length(16);
            RuleFor(o => o.UnitNo)
                .NotEmpty().Length(5);
        }
    }
}
