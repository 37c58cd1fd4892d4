/*
 * Android Filter over Jobs that keeps those whose job_full_description contains the typed text,
 * ignoring case, and returns every job when the text is empty. Results travel as a Java ArrayList
 * from PerformFiltering to PublishResults, which turns them into a List<Jobs> and raises
 * OnResultsPublished.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Java.Lang;
using Java.Util;
using System;

namespace CALBETOR.Mobile.FL.Android.Filters.JobFiles
{
    public class JobFileListFilter : Filter
    {
        List<Jobs> _items;

        public event EventHandler<List<Jobs>> OnResultsPublished;

        public JobFileListFilter(List<Jobs> items)
        {
            _items = items;
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            FilterResults results = new FilterResults();

            // An empty constraint skips matching and returns the full list.
            if (string.IsNullOrEmpty(constraint.ToString()) == false)
            {
                // Both sides are lowercased for each comparison, so "PUMP" matches "Pump station".
                List<Jobs> filteredResults = _items.Where(x => x.job_full_description.ToLower().Contains(constraint.ToString().ToLower()))
                                                        .ToList();

                results.Count = new Java.Util.ArrayList(filteredResults).Size();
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
            // The cast to ArrayList relies on both branches of PerformFiltering storing one in
            // Values.
            List<Jobs> filteredList = ((ArrayList)results.Values).ToEnumerable<Jobs>().ToList();
            OnResultsPublished?.Invoke(this, filteredList);
        }
    }
}
