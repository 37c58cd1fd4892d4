/*
 * Adds a SetAdapter overload for IExpandableListAdapter alongside the inherited IListAdapter
 * overload and progress-bar calls.
 */
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.Views.Common.AbstractViews
{
    internal interface IExpandableProgressableListView : IProgressableListView
    {
        void SetAdapter(IExpandableListAdapter adapter);
    }
}
