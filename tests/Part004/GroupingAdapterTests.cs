/*
 * Builds the weather list adapter and the multi-item picker adapter on in-memory lists, with a
 * null first argument, and reads their groups and selection flags directly. The weather adapter's
 * grouping only changes once SortBy is set and NotifyDataSetChanged is called, so each check
 * follows that pair. Group keys come back wrapped in JavaObjectWrapper<string>.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.Adapters.Weather;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using Xunit;
using WeatherRecord = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather;

namespace CALBETOR.Tests.Part004
{
    /// <summary>
    /// Grouping rules of the list adapters: the weather list groups by job or by day, and the
    /// multi-item picker keeps its Selected group and every copy of an item in step.
    /// </summary>
    public class GroupingAdapterTests
    {
        /// <summary>
        /// The same DateTime fills both the date and the time of the record.
        /// </summary>
        private static WeatherRecord Weather(string job, DateTime date) =>
            new WeatherRecord { job_full_description = job, WeatherDate = date, WeatherTime = date };

        private static string GroupKey(ViewWeatherExpandableAdapter adapter, int group) =>
            ((JavaObjectWrapper<string>)adapter.GetGroup(group)).Obj;

        [Fact]
        public void Weather_groups_by_job_or_by_day_in_calendar_order()
        {
            // Two records share "2 - Bridge" and two share 1 Dec 2023. Grouped either way there
            // are two groups, and the first holds two records.
            var records = new List<WeatherRecord>
            {
                Weather("2 - Bridge", new DateTime(2024, 1, 5, 9, 0, 0)),
                Weather("10 - School", new DateTime(2023, 12, 1, 8, 0, 0)),
                Weather("2 - Bridge", new DateTime(2023, 12, 1, 14, 0, 0)),
            };
            var adapter = new ViewWeatherExpandableAdapter(null, records);

            adapter.SortBy = SortBy.Job;
            adapter.NotifyDataSetChanged();
            Assert.Equal(2, adapter.GroupCount);
            // Bridge comes first even though "10 - School" would sort first as text.
            Assert.Equal("2 - Bridge", GroupKey(adapter, 0));
            Assert.Equal("10 - School", GroupKey(adapter, 1));
            Assert.Equal(2, adapter.GetChildrenCount(0));

            adapter.SortBy = SortBy.Date;
            adapter.NotifyDataSetChanged();
            Assert.Equal(2, adapter.GroupCount);
            // Keys read MM/dd/yyyy and the weekday. As text "01/05/2024" would come first, so this
            // checks calendar order.
            Assert.Equal("12/01/2023 - Fri", GroupKey(adapter, 0));
            Assert.Equal("01/05/2024 - Fri", GroupKey(adapter, 1));
            // The 1 Dec group holds School at 08:00 and Bridge at 14:00.
            Assert.Equal(2, adapter.GetChildrenCount(0));
        }

        [Fact]
        public void Multi_item_picker_checks_every_copy_of_an_item_and_keeps_the_Selected_group_in_step()
        {
            var all = new List<ItemListViewModel>
            {
                new ItemListViewModel { No = "E1", FullDescription = "E1 - Ann" },
                new ItemListViewModel { No = "E2", FullDescription = "E2 - Bob" },
            };
            // The selection passed to a picker may be copies, as when it comes back from a bundle.
            var selected = new List<ItemListViewModel> { new ItemListViewModel { No = "E1", FullDescription = "E1 - Ann", IsSelected = true } };
            // E1 is marked in all and, separately, in its copy in selected.
            all[0].IsSelected = true;
            var adapter = new MultiItemListExpandableAdapter(null, all, selected);

            // Group 1, child 1 is E2 in the full list. Picking it puts E2 in the Selected group
            // beside E1, giving two children.
            adapter.OnChildClick(null, null, 1, 1, 0);
            Assert.True(all[1].IsSelected);
            Assert.Equal(2, adapter.GetChildrenCount(0));

            // Group 0, child 0 is E1 in the Selected group. Unpicking it clears the flag on the
            // other copy in all and removes it from the passed-in selected list, leaving only E2.
            adapter.OnChildClick(null, null, 0, 0, 0);
            Assert.False(all[0].IsSelected);
            Assert.Single(selected);
            Assert.Equal("E2", selected[0].No);
        }
    }
}
