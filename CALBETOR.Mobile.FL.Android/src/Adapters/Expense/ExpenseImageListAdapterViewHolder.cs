/*
 * Holds the views of one expense image row and wires its taps to callbacks supplied by the
 * adapter. The WebView is set to zoom out so the loaded page fits its width. When showButtons is
 * false, delete and download are removed from the layout and get no handlers, while the row tap is
 * wired either way.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using static Android.Views.View;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
    class ExpenseImageListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public ImageButton DeleteButton;
        public ImageButton DownloadButton;
        public TextView ImageDisplayText;
        public TextView ImageDateText;
        public TextView ImageDescriptionText;
        public WebView ThumbnailWebView;

        public ExpenseImageListAdapterViewHolder(Action<int> deleteListener,
            Action<int> downloadListener,
            Action<int> itemClickListener,
            View convertView, bool showButtons)
        : base(convertView)
        {
            ImageDisplayText = convertView.FindViewById<TextView>(Resource.Id.imageCaption);
            ImageDateText = convertView.FindViewById<TextView>(Resource.Id.imageDate);
            ImageDescriptionText = convertView.FindViewById<TextView>(Resource.Id.imageDescription);
            ThumbnailWebView = convertView.FindViewById<WebView>(Resource.Id.webview_image);
            ThumbnailWebView.Settings.LoadWithOverviewMode = true;
            ThumbnailWebView.Settings.UseWideViewPort = true;
            DeleteButton = convertView.FindViewById<ImageButton>(Resource.Id.deleteButton);
            DownloadButton = convertView.FindViewById<ImageButton>(Resource.Id.downloadButton);

            if (showButtons)
            {
                // AdapterPosition is read when the tap happens rather than captured now, so a
                // holder that has been moved or rebound reports its current position.
                DeleteButton.Click += (object sender, EventArgs args) => { deleteListener.Invoke(AdapterPosition); };
                DownloadButton.Click += (object sender, EventArgs args) => { downloadListener.Invoke(AdapterPosition); };
            }
            else
            {
                // Gone rather than Invisible, so the hidden buttons take no space in the row.
                DeleteButton.Visibility = ViewStates.Gone;
                DownloadButton.Visibility = ViewStates.Gone;
            }

            convertView.Click += (object sender, EventArgs args) => { itemClickListener.Invoke(AdapterPosition); };
        }
    }
}
