/*
 * Declares two boolean checks, one for an invalid state and one for an unsubmitted state.
 */
namespace CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews
{
    public interface IValidateable
    {
        bool IsInvalid();
        bool IsUnsubmitted();
    }
}
