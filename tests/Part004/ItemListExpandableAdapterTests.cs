/*
 * Drives the two-group item picker adapter without a context: it filters the "All" group
 * asynchronously and reports taps through OnItemClicked. A tap is checked against the rows that
 * are showing after the filter and against each row's IsEnabled flag. The search matches on
 * FullDescription, which the Item helper builds from the number and the description.
 */
using System.Collections.Generic;
using Android.App;
using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using Xunit;

namespace CALBETOR.Tests.Part004
{
    /// <summary>
    /// The item pickers show "Recently Used" and "All"; the search box filters only "All", by a
    /// case-insensitive part of the full description, and a tap picks from what is shown.
    /// </summary>
    public class ItemListExpandableAdapterTests
    {
        /// <summary>
        /// FullDescription is the text the search matches; for example, Item("300", "Pipe Laying")
        /// gives "300 - Pipe Laying".
        /// </summary>
        private static ItemListViewModel Item(string no, string description) =>
            new ItemListViewModel { Id = no, No = no, Description = description, FullDescription = $"{no} - {description}" };

        /// <summary>
        /// Returns the item raised by OnItemClicked, or null when no event fires; the views are
        /// passed as null, so the adapter must pick from its own filtered data.
        /// </summary>
        private static ItemListViewModel PickChild(ItemListExpandableAdapter adapter, int group, int child)
        {
            ItemListViewModel picked = null;
            adapter.OnItemClicked += (sender, item) => picked = item;
            adapter.OnChildClick(null, null, group, child, 0);
            return picked;
        }

        [Fact]
        public void Search_narrows_only_the_All_group_and_a_tap_picks_from_the_filtered_rows()
        {
            var all = new List<ItemListViewModel> { Item("100", "Concrete Pour"), Item("200", "Rebar"), Item("300", "Pipe Laying") };
            // "Recently Used" holds Rebar only, which "PIPE" would not match, so its count staying
            // at 1 shows that the filter skips that group.
            var recent = new List<ItemListViewModel> { all[1] };
            var adapter = new ItemListExpandableAdapter(null, all, recent);

            // The Android filter runs off the calling thread, so the counts are only read after
            // the host reports idle.
            adapter.Filter.InvokeFilter("PIPE");
            Assert.True(AndroidHost.WaitIdle());

            Assert.Equal(2, adapter.GroupCount);
            // Group 0 is Recently Used, still its one unfiltered row; group 1 is All, where "PIPE"
            // matches only "300 - Pipe Laying" case-insensitively.
            Assert.Equal(1, adapter.GetChildrenCount(0));
            Assert.Equal(1, adapter.GetChildrenCount(1));
            // Child 0 of the filtered All group is all[2], not all[0], so the tap resolves against
            // the shown rows.
            Assert.Same(all[2], PickChild(adapter, 1, 0));

            // An empty query brings back all three rows of All.
            adapter.Filter.InvokeFilter("");
            Assert.True(AndroidHost.WaitIdle());

            Assert.Equal(3, adapter.GetChildrenCount(1));
        }

        [Fact]
        public void A_row_that_is_not_enabled_is_not_picked()
        {
            var clockedIn = Item("7", "Employee Already Clocked In");
            clockedIn.IsEnabled = false;
            var adapter = new ItemListExpandableAdapter(null, new List<ItemListViewModel> { clockedIn }, new List<ItemListViewModel>());

            // Group 1 is All, whose only row is disabled, so it is neither selectable nor raised
            // on a tap.
            Assert.False(adapter.IsChildSelectable(1, 0));
            Assert.Null(PickChild(adapter, 1, 0));
        }
    }
}
