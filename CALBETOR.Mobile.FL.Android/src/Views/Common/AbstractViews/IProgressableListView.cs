/*
 * Declares an internal list view contract with adapter assignment and progress-bar show and hide
 * calls.
 */
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews
{
    internal interface IProgressableListView
    {
        void SetAdapter(IListAdapter adapter);
        void ShowProgressBar();
        void HideProgressBar();
    }
}
