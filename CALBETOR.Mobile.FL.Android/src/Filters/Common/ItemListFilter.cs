/*
 * Android Filter that narrows a list of ItemListViewModel entries to those whose FullDescription
 * contains the typed text, ignoring case, and hands the result back through an event.
 * PerformFiltering builds either the matches or the full list as a Java ArrayList. PublishResults
 * converts that list back to a .NET list before raising OnResultsPublished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using Java.Lang;
using Java.Util;

namespace CALBETOR.Mobile.FL.Android.Filters.Common
{
    public class ItemListFilter : Filter
    {
        List<ItemListViewModel> _items;

        public event EventHandler<List<ItemListViewModel>> OnResultsPublished;

        public ItemListFilter(List<ItemListViewModel> items)
        {
            _items = items;
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            FilterResults results = new FilterResults();

            // An empty constraint returns every item, so clearing the search restores the full
            // list.
            if (string.IsNullOrEmpty(constraint.ToString()) == false)
            {
                List<ItemListViewModel> filteredResults = _items.Where(x => x.FullDescription.ToLower().Contains(constraint.ToString().ToLower()))
                                                        .ToList();

                results.Count = new Java.Util.ArrayList(filteredResults).Size();
                // Values must hold an ArrayList, because PublishResults casts it back to one.
                results.Values = new Java.Util.ArrayList(filteredResults);
            }
            else
            {
                results.Count = new Java.Util.ArrayList(_items).Size();
                results.Values = new Java.Util.ArrayList(_items);
            }

            return results;
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            // The cast holds because both branches of PerformFiltering store an ArrayList in
            // Values.
            List<ItemListViewModel> filteredList = ((ArrayList)results.Values).ToEnumerable<ItemListViewModel>().ToList();
            OnResultsPublished?.Invoke(this, filteredList);
        }
    }
}
