/*
 * Validates a purchase order header field by field, then runs PurchaseOrderItemValidator on each
 * item with the same RoleSetting. Format must be one of two FLBusinessHelper flags, the vendor
 * number is exactly 10 characters, and the change flag is "Y" or "N". Optional fields sit in When
 * blocks, so their length rules run only when a value is present.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class PurchaseOrderValidator : AbstractValidator<PurchaseOrderHeader>
    {
        /// <summary>
        /// StopOnFirstFailure on the date means a blank date reports only the NotEmpty error, and
        /// the custom message belongs to the MinValue check alone.
        /// </summary>
        public PurchaseOrderValidator(RoleSetting roleSetting)
        {
            

            // 执行任何方法之前，请验证对象（不为空）。
            RuleFor(r => r).NotNull();


            // Format 字符串长度 1
            RuleFor(o => o.Format)
                .NotEmpty()
                .Length(1)
            .Must(o => o == FLBusinessHelper.PURCHASE_ORDER_FORMAT_FLAG_BASIC
                    || o == FLBusinessHelper.PURCHASE_ORDER_FORMAT_FLAG_DETAILED);

            // VendorNo 字符串长度 10
            RuleFor(o => o.VendorNo)
                .NotEmpty()
                .Length(10);
               
         

            // JobNo 字符串长度 10
            When(o => !string.IsNullOrWhiteSpace(o.JobNo), () =>
             {
                 // A whitespace-only JobNo skips this rule, while "ABC" fails for not being
                 // exactly 10 characters.
                 RuleFor(o => o.JobNo)
                .Length(10);
             });

            // PurchaseOrderDate DateTimePicker
            RuleFor(o => o.PurchaseOrderDate)
                .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty()
                .Must(date => date != DateTime.MinValue)
                .WithMessage("Purchase Order date is required");

            // Amount number
            RuleFor(o => o.Amount)
                .NotNull();
            // Description 字符串长度30
            When(o => o.Description != null, () =>
               {
                   RuleFor(o => o.Description)
                .MaximumLength(30);
               });

            // PurchaseOrderNumberChanged 字符串
            RuleFor(o => o.PurchaseOrderNumberChanged)
                .NotEmpty()
                .Length(1)
            .Must(o => o == "Y" || o == "N");

            // PurchaseOrderItems -->> PurchaseOrderItemValidator
            When(o => o.PurchaseOrderItems != null, () =>
            {
                // The guard lets a null item list pass, and an empty list adds no item errors.
                RuleForEach(o => o.PurchaseOrderItems)
                .SetValidator(new PurchaseOrderItemValidator(roleSetting));
            });
        }
    }
}
