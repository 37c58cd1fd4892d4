/*
 * Keeps the body text view of one log-detail child row, looked up once from the given view; it
 * handles no input.
 */
using System.Diagnostics.CodeAnalysis;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Logging
{
    public class ViewSystemLogDetailListChildViewHolder : Object
    {
        public TextView DetailTextView { get; set; }
        
        public ViewSystemLogDetailListChildViewHolder(View itemView)
        {           
            DetailTextView = itemView.FindViewById<TextView>(Resource.Id.text_log_detail_list_body);
        }
    }
}
