/*
 * Lists log entries in a RecyclerView, or shows a single placeholder row with the logs_empty text
 * when there are none. ItemCount, GetItemViewType and OnCreateViewHolder all branch on whether the
 * list has entries, so the placeholder appears only as the sole row of an empty list. Each entry
 * shows its ID, time, client, user and message, with the message tinted by log level. Taps are
 * passed on as OnItemClick with the row position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;
using LogData = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.LogData;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewHolders.Logging;
using AndroidColor = Android.Graphics.Color;
using AndroidResource = CALBETOR.Mobile.FL.Android.Resource;
using AndroidApp = Android.App.Application;

namespace CALBETOR.Mobile.FL.Android.Adapters.Logging
{
    public class ViewSystemLogAdapter : RecyclerView.Adapter
    {
        List<LogData> _logData;
        public event EventHandler<int> OnItemClick;

        const int VIEW_TYPE_EMPTY = 0;
        const int VIEW_TYPE_ITEM = 1;
        
		public ViewSystemLogAdapter(List<LogData> logData)
        {
            _logData = logData;
        }

		public override int ItemCount
		{
			get 
			{ 
				// Never below 1, because an empty list still needs one row for the placeholder: 0
				// entries give 1, and 5 entries give 5.
				return Math.Max(_logData.Count, 1);
			}
		}
		
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			switch (holder.ItemViewType) 
			{
                case VIEW_TYPE_ITEM:
                    var item = _logData[position];
                    var itemHolder = holder as ViewSystemLogViewHolder;
					itemHolder.LogIdTextView.Text = "Log ID: #" + item.ID;
					// hh and tt give a 12-hour clock with an AM/PM designator.
					itemHolder.DateTextView.Text = item.ModifiedOn.ToString("MM/dd/yyyy hh:mm tt");
					itemHolder.ClientIdTextView.Text = "Client ID: #" + item.ClientId;
					itemHolder.UserIdTextView.Text = "User ID: #" + item.UserId;
					itemHolder.MessageTextView.Text = item.Message;
					// GetMessageColor returns a color resource id, which ContextCompat resolves
					// into an actual color for this context.
					itemHolder.MessageTextView.SetTextColor(new AndroidColor(global::Android.Support.V4.Content.ContextCompat.GetColor(holder.ItemView.Context, GetMessageColor(item.LogLevel))));
					break;
				case VIEW_TYPE_EMPTY:
					var emptyHolder = holder as EmptyViewHolder;
					emptyHolder.MessageTextView.SetText(AndroidResource.String.logs_empty);
					break;
			}
		}

        private int GetMessageColor(string logLevel)
        {
            // Stays transparent when the level string does not parse into LogLevel or matches none
            // of the cases below.
            int logLevelColor = global::Android.Resource.Color.Transparent;
            
            // Enum.TryParse without the ignoreCase flag is case sensitive, so the level text must
            // match the member names exactly; numeric strings also parse.
            if (Enum.TryParse(logLevel, out LogLevel logLevelEnum))
            {
                switch (logLevelEnum)
                {
                    case LogLevel.Info:
                    case LogLevel.Fatal:
                        logLevelColor = AndroidResource.Color.red_pastel;
                        break;
                    case LogLevel.Warning:
                        logLevelColor = AndroidResource.Color.orange;
                        break;
                    case LogLevel.Debug:
                        logLevelColor = AndroidResource.Color.blue_violet;
                        break;
                    case LogLevel.Verbose:
                        logLevelColor = AndroidResource.Color.green_medium;
                        break;
                }
            }

            return logLevelColor;
        }
		
		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
		    RecyclerView.ViewHolder viewHolder = null;
		    
			// Chooses the layout from the data rather than from viewType. This stays consistent
			// with GetItemViewType because both test _logData.Any().
			if (_logData.Any()) {
				var view = global::Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_view_system_log, parent, false);
				viewHolder = new ViewSystemLogViewHolder(view, ItemClick);	
			} else {
				var view = global::Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_common_empty_list, parent, false);
				viewHolder = new EmptyViewHolder(view);
			}

		    return viewHolder;
        }

        public override int GetItemViewType(int position)
		{
			// Return emptry item view type if there are no items to display.
			if (!_logData.Any()) {
				return VIEW_TYPE_EMPTY;
			}

			return VIEW_TYPE_ITEM;
		}
        
		/// <summary>
		/// Receives the position from ViewSystemLogViewHolder and raises OnItemClick with it
		/// unchanged.
		/// </summary>
		void ItemClick(int position) 
		{
			OnItemClick?.Invoke(this, position);
		}
    }
}
