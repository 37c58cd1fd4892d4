/*
 * Two Android Filters used for employee search. EmployeeFilter keeps the Employees whose
 * employee_full_description contains the typed text, ignoring case, or all of them when the text
 * is null or empty. It passes the result as a Java ArrayList from PerformFiltering to
 * PublishResults, which converts it back and raises OnResultsPublished. SuggestionFilter carries
 * no data: it puts only the length of the typed text into Count and raises its event once that
 * text is longer than three characters.
 */
using Android.Widget;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Java.Lang;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Filters.Geotagging
{
    public class EmployeeFilter : Filter
    {
        /// <summary>
        /// The public setter lets the source list be replaced; the next filtering pass uses
        /// whichever list is set at that time.
        /// </summary>
        public List<Employees> EmployeeList { get; set; }

        public event EventHandler<List<Employees>> OnResultsPublished;

        public EmployeeFilter(List<Employees> employeeList)
        {
            this.EmployeeList = employeeList;
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            FilterResults results = new FilterResults();

            // The null-conditional makes a null constraint behave like empty text, which returns
            // the whole list.
            if (string.IsNullOrEmpty(constraint?.ToString()) == false)
            {
                List<Employees> filteredResults = EmployeeList.Where(x => x.employee_full_description.ToLower().Contains(constraint.ToString().ToLower()))
                                                        .ToList();

                results.Count = new Java.Util.ArrayList(filteredResults).Size();
                results.Values = new Java.Util.ArrayList(filteredResults);
            }
            else
            {
                results.Count = new Java.Util.ArrayList(EmployeeList).Size();
                results.Values = new Java.Util.ArrayList(EmployeeList);
            }

            return results;
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            Java.Util.ArrayList filteredResults = (Java.Util.ArrayList)results.Values;

            List<Employees> convertResult = filteredResults.ToEnumerable<Employees>().ToList();
            OnResultsPublished?.Invoke(this, convertResult);
        }
    }

    public class SuggestionFilter : Filter
    {
        public event EventHandler OnResultsPublished;

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            FilterResults results = new FilterResults();
            // Count here holds the length of the constraint, not a number of matches.
            results.Count = constraint != null ? constraint.ToString().Length : 0;

            return results;
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            // Typing "abcd" gives Count 4 and raises the event; "abc" gives 3, and nothing
            // happens.
            if (results.Count > 3)
            {
                OnResultsPublished?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
