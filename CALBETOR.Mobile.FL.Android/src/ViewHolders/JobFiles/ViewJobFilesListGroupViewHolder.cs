/*
 * Group header of a job-files list with a title and a sync button. Taps report the group position
 * last stored by UpdatePositon, because this holder is not a RecyclerView holder and has no
 * adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.JobFiles
{
    public class ViewJobFilesListGroupViewHolder : Java.Lang.Object
    {
        private int _groupPosition;

        public TextView TitleTextView { get; set; }
        public ImageButton SyncButton { get; set; }

        /// <summary>
        /// Call on every bind; a reused header otherwise reports the group it showed before.
        /// </summary>
        public void UpdatePositon(int groupPosition)
        {
            _groupPosition = groupPosition;
        }

        public ViewJobFilesListGroupViewHolder(View itemView, Action<int> clickListener)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.text_job_file_title);
            SyncButton = itemView.FindViewById<ImageButton>(Resource.Id.button_sync_job_files);

            SyncButton.Click += delegate
            {
                clickListener(_groupPosition);
            };
        }
    }
}
