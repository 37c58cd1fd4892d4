using System;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.JobFiles
{
    /// <summary>
    /// Expandable-list child holder; the positions are stored because it has no AdapterPosition of
    /// its own.
    /// </summary>
    internal class ViewJobFilesListChildViewHolder : Java.Lang.Object
    {
        //The position of the parent and child nodes, which lets the holder know exactly
        //which child item the request is coming from...
        private int _groupPosition;
        private int _childPosition;

        public ImageView ThumbnailImageView { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView DateTextView { get; set; }
        public TextView ImageNameTextView { get; set; }
        public ImageButton DownloadButton { get; set; }

        /// <summary>
        /// Since the element that will bind with this cannot contain a group/child position... it is
        /// neccessary to remember the position when binding the data and then update this when being displayed
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <param name="childPosition"></param>
        public void UpdatePositon(int groupPosition, int childPosition)
        {
            _groupPosition = groupPosition;
            _childPosition = childPosition;
        }

        public ViewJobFilesListChildViewHolder(Action<int, int> buttonListener, View convertView)
        {
            ThumbnailImageView = convertView.FindViewById<ImageView>(Resource.Id.image_view_job_files_thumbnail);
            TitleTextView = convertView.FindViewById<TextView>(Resource.Id.text_job_files_title);
            DateTextView = convertView.FindViewById<TextView>(Resource.Id.text_job_files_timestamp);
            ImageNameTextView = convertView.FindViewById<TextView>(Resource.Id.text_job_files_image_name);
            DownloadButton = convertView.FindViewById<ImageButton>(Resource.Id.button_download_job_file);

            DownloadButton.Click += delegate
            {
                buttonListener(_groupPosition, _childPosition);
            };
        }
    }
}
