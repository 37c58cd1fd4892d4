using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators.Contracts
{
    /// <summary>
    /// Validates the expense fields of a timecard before ExpenseBusiness saves or resubmits it.
    /// </summary>
    public interface IExpenseValidator : IValidator<Timecard>
    {
    }
}
