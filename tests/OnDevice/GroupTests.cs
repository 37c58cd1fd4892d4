using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// An employee group and an equipment group of two, made on the device and synced before they are used: after the
    /// sync they keep their members, a time card for the crew saves one card a member and an equipment record for the
    /// equipment group saves, and the cards reach the server under the group's server ID.
    /// </summary>
    public class GroupTests : AppSession
    {
        private const string List = "view_expandable_progressable_list_exl";

        [Fact]
        public void Groups_taken_through_a_sync_keep_their_members_and_are_used_on_time_cards_and_equipment()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);
            Device.Execute("item expandableListView " + Drawer("Settings"));
            Device.Execute("item listView 1");
            MakeGroupOfTheFirstTwo("Concrete crew");
            Device.Execute("back");
            Device.Execute("item expandableListView " + Drawer("Add Equipment"));
            Device.Execute("tap optionsImageView");
            Device.Execute("menu menu_manage_group");
            MakeGroupOfTheFirstTwo("Loaders");
            Device.Execute("back");
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView " + Drawer("Sync")));

            Device.Execute("select equipmentTypeSpinner 1");
            Device.Execute("tap groupEquipmentField");
            Assert.Contains("editGroupMembersCountTextView TextView \"2 Selected\"", Device.Execute("item " + List + " 1 0"));
            Device.Execute("tap dateField");
            Device.Execute("date 2026-12-11");
            Fill("jobField", "phaseField", "costCodeField", "unitTypeField");
            Device.Execute("type hoursField 4");
            Assert.Contains("toast: Equipment saved.", Device.Execute("tap ok_button"));

            Device.Execute("item expandableListView " + Drawer("Dashboard"));
            Device.Execute("item frag_dashboard_rv 0");
            Device.Execute("select timeCardTypeSpinner 1");
            Device.Execute("tap groupFormField");
            Assert.Contains("textViewMessage TextView \"2 Selected\"", Device.Execute("item " + List + " 1 0"));
            Fill("jobFormField", "phaseFormField", "costCodeFormField");
            Device.Execute("tap earnCodeFormField");
            Device.Execute("item " + List + " 1 2");
            Device.Execute("tap dateFormField");
            Device.Execute("date 2026-12-11");
            Device.Execute("type hoursFormField 8");
            Assert.Contains("toast: Time cards saved.", Device.Execute("tap saveButton"));
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView " + Drawer("Sync")));

            var crew = (string)Assert.Single(Store.Rows("EmployeeGroup"))["ID"];
            Assert.Equal(new[] { "200", "300" }, Store.Rows("Timecard").Where(t => (string)t["GroupID"] == crew).Select(t => (string)t["EmployeeNo"]).OrderBy(e => e));
            Assert.Equal(2, Store.Rows("EquipmentGroupMember").Count(m => (string)m["EquipmentGroupID"] == (string)Store.Rows("EquipmentGroup").Single()["ID"]));
            Assert.Equal(2, Store.Rows("Equipment").Count);

            // Another user's group comes with a sync; the field user may not delete it, so its row stays.
            Store.Upsert("EmployeeGroup", new JObject { ["ID"] = "90", ["ClientRowID"] = 1, ["CompanyRowID"] = 1, ["EEGroupName"] = "Approver crew", ["UserID"] = 1 });
            Device.Execute("item expandableListView " + Drawer("Sync"));
            Device.Execute("item expandableListView " + Drawer("Settings"));
            Device.Execute("item listView 1");
            Device.Execute("swipe recyclerView 1 left");
            var screen = Device.Execute("dialog positive");
            Assert.Contains("#1 titleTextView=\"Approver crew\"", screen);
            Assert.Contains("toast: Error deleting employee group", screen);
        }

        /// <summary>Each field opens its pick list; the first "All" entry is picked.</summary>
        private void Fill(params string[] fields)
        {
            foreach (var field in fields)
            {
                Device.Execute("tap " + field);
                Device.Execute("item " + List + " 1 0");
            }
        }

        private void MakeGroupOfTheFirstTwo(string name)
        {
            Device.Execute("tap addButton");
            Device.Execute("type groupNameFormField " + name);
            Device.Execute("tap nextButton");
            Device.Execute("item recyclerView 0 selectSwitch");
            Device.Execute("item recyclerView 1 selectSwitch");
            Assert.Contains("countTextView=\"2\"", Device.Execute("tap saveButton"));
        }
    }
}
