/*
 * Lists the members of one `Group` in a `RecyclerView`, showing each member's name and timecard
 * start time. Each row's switch and clock-out taps are raised as events carrying the row position.
 * That position indexes `_group.GroupMembers`, so subscribers look the member up there.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    public class ViewClockInOutGroupAdapter : RecyclerView.Adapter
    {
        private Group _group;

        public event EventHandler<int> OnSwitchClick;
        public event EventHandler<int> OnClockOutClick;

        public ViewClockInOutGroupAdapter(Group group)
        {
            _group = group;
        }

        /// <summary>
        /// The count is read from `GroupMembers` each time, so it reflects the group's current
        /// contents.
        /// </summary>
        public override int ItemCount => _group.GroupMembers.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var groupMember = _group.GroupMembers[position];
            // The `as`-cast relies on holders being created by `OnCreateViewHolder` below.
            var viewHolder = holder as ViewClockInOutGroupViewHolder;

            viewHolder.TitleTextView.Text = groupMember.FullName;
            viewHolder.DetailTextView.Text = groupMember.EmployeeTimecard.StartTime.HasValue ? groupMember.EmployeeTimecard.StartTime.Value.ToShortTimeString() + ", " + groupMember.EmployeeTimecard.StartTime.Value.ToString("ddd, MM/dd/yyyy") : string.Empty;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_clock_in_out_group, parent, false);

            // The holder receives the private callbacks, which forward its position to the public
            // events.
            return new ViewClockInOutGroupViewHolder(itemView, ClockOutClick, SwitchClick);
        }

        private void SwitchClick(int position)
            => OnSwitchClick?.Invoke(this, position);

        private void ClockOutClick(int position)
            => OnClockOutClick?.Invoke(this, position);
    }
}
