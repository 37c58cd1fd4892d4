/*
 * FluentValidation rules for a purchase order line: a non-null item number must be exactly 16
 * characters, and a line without one must instead carry a description of at most 30 characters.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class PurchaseOrderItemValidator : AbstractValidator<PurchaseOrderItem>
    {
        /// <summary>
        /// UnitCost may be zero but not negative, Quantity's NotEmpty also rejects a zero quantity,
        /// and UnitNo must be exactly 5 characters.
        /// </summary>
        public PurchaseOrderItemValidator(RoleSetting roleSetting)
        {
            // ItemNo
            When(o => o.ItemNo != null, () =>
            {
                RuleFor(o => o.ItemNo)
                    .Length(16);
             });
            // Only item-number-less lines check ItemDescription, so a line with an item number may
            // have any description.
            When(o => o.ItemNo == null, () =>
            {
                RuleFor(o => o.ItemDescription)
                .NotEmpty()
                .MaximumLength(30);

            // ItemDescription
            });
            // UnitCost DecimalEditor
            RuleFor(o => o.UnitCost)
                .GreaterThanOrEqualTo(0);
           
            // Quantity DecimalEditor
            RuleFor(o => o.Quantity)
                .NotEmpty();

            // UnitNo
            RuleFor(o => o.UnitNo)
                .NotEmpty()
                .Length(5);
        }
    }
}
