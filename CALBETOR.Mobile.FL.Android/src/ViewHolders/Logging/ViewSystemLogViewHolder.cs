/*
 * Row of the system log list showing a log's id, date, message, client and user. Tapping anywhere
 * on the row reports its adapter position to the listener.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Logging
{
    public class ViewSystemLogViewHolder : RecyclerView.ViewHolder
    {     
        public TextView LogIdTextView { get; set; }   
        public TextView DateTextView { get; set; }
        public TextView MessageTextView { get; set; }

        public TextView ClientIdTextView { get; set; }


        public TextView UserIdTextView { get; set; }

        public ViewSystemLogViewHolder(View itemView, Action<int> clickListener) : base(itemView)
        {
            LogIdTextView = itemView.FindViewById<TextView>(Resource.Id.text_log_id);
            DateTextView = itemView.FindViewById<TextView>(Resource.Id.text_date);            
            MessageTextView = itemView.FindViewById<TextView>(Resource.Id.text_message);
            ClientIdTextView = itemView.FindViewById<TextView>(Resource.Id.text_client);           
            UserIdTextView = itemView.FindViewById<TextView>(Resource.Id.text_user);

            // The handler is on the whole item view. It reads AdapterPosition at tap time so it
            // stays correct after rows move, and it can be -1 if the row is unbound.
            itemView.Click += delegate
            {
                clickListener(AdapterPosition);
            };
        }      
    }
}
