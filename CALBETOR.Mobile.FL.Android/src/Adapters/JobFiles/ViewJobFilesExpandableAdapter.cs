/*
 * Shows job images in an ExpandableListView with two groups: pending at position 0 and synced at
 * position 1. The pending header has a sync button and each row has a download action. A row tap
 * and the holder's download callback both go through DownloadClick, which raises OnDownloadClick
 * with the image at that position. The header callback raises OnSyncPendingClick only for the
 * pending group. Thumbnails load asynchronously, and _boundItems records which image each holder
 * currently shows, so late results are dropped once a holder has been reused. Thumbnails built
 * from full images are compressed and stored back on the ImageDetail for later binds.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.JobFiles;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static CALBETOR.Mobile.FL.Android.Shared.Utils.ImageUtils;

namespace CALBETOR.Mobile.FL.Android.Adapters.JobFiles
{
    public class ViewJobFilesExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        readonly Context _context;
        readonly List<ImageDetail> _pendingImages;
        readonly List<ImageDetail> _syncedImages;
        /// <summary>
        /// Maps each child holder to the image it was last bound to. Because it is keyed by holder,
        /// it has at most one entry per inflated row view.
        /// </summary>
        readonly Dictionary<ViewJobFilesListChildViewHolder, ImageDetail> _boundItems = new Dictionary<ViewJobFilesListChildViewHolder, ImageDetail>();
        public event EventHandler<ImageDetail> OnDownloadClick;
        public event EventHandler OnSyncPendingClick;

        private const int POSITION_PENDING_IMAGES = 0;
        private const int POSITION_SYNCED_IMAGES = 1;

        public ViewJobFilesExpandableAdapter(Context context, List<ImageDetail> pendingImages, List<ImageDetail> syncedImages)
        {
            _context = context;
            _pendingImages = pendingImages;
            _syncedImages = syncedImages;
        }

        public override int GroupCount
        {
            get
            {
                // With both lists empty there are no groups at all, so neither header is drawn;
                // otherwise both groups appear, even when one of them is empty.
                if (_pendingImages.Any() || _syncedImages.Any())
                {
                    return 2;
                }

                return 0;
            }
        }

        public override bool HasStableIds
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps the image to fit the Java.Lang.Object return type; an unknown group position wraps
        /// null.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            ImageDetail image = null;

            switch (groupPosition)
            {
                case POSITION_PENDING_IMAGES:
                    image = _pendingImages[childPosition];
                    break;
                case POSITION_SYNCED_IMAGES:
                    image = _syncedImages[childPosition];
                    break;
            }

            return new JavaObjectWrapper<ImageDetail>
            {
                Obj = image
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            int count = 0;

            switch (groupPosition)
            {
                case POSITION_PENDING_IMAGES:
                    count = _pendingImages.Count();
                    break;
                case POSITION_SYNCED_IMAGES:
                    count = _syncedImages.Count();
                    break;
            }

            return count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ViewJobFilesListChildViewHolder viewHolder = null;
            // The switch below replaces this for the two known groups; an unknown position would
            // leave this empty placeholder.
            var item = new ImageDetail();

            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.item_view_job_files_list_child, parent, false);
                // The holder gets DownloadClick as its callback once, at inflation; the row it
                // reports comes from the positions set by UpdatePositon on each bind.
                viewHolder = new ViewJobFilesListChildViewHolder(DownloadClick, convertView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewJobFilesListChildViewHolder;
            }

            // Must run on every bind, because a recycled holder would otherwise report the
            // positions of the row it showed before.
            viewHolder.UpdatePositon(groupPosition, childPosition);

            switch (groupPosition)
            {
                case POSITION_PENDING_IMAGES:
                    item = _pendingImages[childPosition];
                    break;
                case POSITION_SYNCED_IMAGES:
                    item = _syncedImages[childPosition];
                    break;
            }

            viewHolder.TitleTextView.Text = item.Caption;
            viewHolder.DateTextView.Text = item.CreateDate.ToShortDateString();
            viewHolder.ImageNameTextView.Text = item.NameOf;
            // Clears the old picture first, so a recycled row shows blank rather than another
            // image until its own thumbnail arrives.
            viewHolder.ThumbnailImageView.SetImageResource(global::Android.Resource.Color.Transparent);
            // Records the binding before any async work starts; the continuations compare against
            // this entry by reference.
            _boundItems[viewHolder] = item;

            // Fast path: stored thumbnail bytes are decoded as they are, and the result is shown
            // only if the holder is still bound to this item when decoding finishes.
            if (item.ThumbData != null && item.ThumbData.Length > 0)
            {
                BitmapFactory.DecodeByteArrayAsync(item.ThumbData, 0, item.ThumbData.Length)
                    .ContinueWith(task => {
                        if (ReferenceEquals(_boundItems[viewHolder], item))
                            viewHolder.ThumbnailImageView.SetImageBitmap(task.Result);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else if (item.FileData != null || !string.IsNullOrEmpty(item.ImageBase64))
            {
                // Without thumbnail bytes the full image is used. It comes from FileData or,
                // failing that, is decoded from the Base64 string and cached on the item, so the
                // conversion happens once.
                if (item.FileData == null)
                {
                    item.FileData = System.Convert.FromBase64String(item.ImageBase64);
                }

                // A chain of three steps on the current synchronization context: read the image
                // options, load a bitmap scaled to the list thumbnail size, then show it if the
                // holder is still bound to this item.
                GetBitmapOptionsOfImageAsync(item.FileData)
                    .ContinueWith(task =>
                    {
                        LoadScaledDownBitmapForDisplayAsync(item.FileData, task.Result, GetThumbnailWidth(parent.Context), GetThumbnailHeight(parent.Context))
                        .ContinueWith(bitmap =>
                        {
                            if (ReferenceEquals(_boundItems[viewHolder], item))
                                viewHolder.ThumbnailImageView.SetImageBitmap(bitmap.Result);
                            // Compresses the loaded bitmap at quality 25 and stores the bytes in
                            // ThumbData, so the next bind of this item takes the fast path above.
                            // This runs even when the holder has moved on to another item.
                            CompressBitmapAsync(bitmap.Result, 25).ContinueWith(byteArray => item.ThumbData = byteArray.Result, TaskScheduler.FromCurrentSynchronizationContext());
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }

            return convertView;
        }

        void DownloadClick(int groupPosition, int childPosition)
        {
            // Looks up the image by group and child position; an unknown group passes an empty
            // ImageDetail to the handler.
            var item = new ImageDetail();

            switch (groupPosition)
            {
                case POSITION_PENDING_IMAGES:
                    item = _pendingImages[childPosition];
                    break;
                case POSITION_SYNCED_IMAGES:
                    item = _syncedImages[childPosition];
                    break;
            }

            OnDownloadClick?.Invoke(this, item);
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            List<ImageDetail> imageList = new List<ImageDetail>();

            switch (groupPosition)
            {
                case POSITION_PENDING_IMAGES:
                    imageList = _pendingImages;
                    break;
                case POSITION_SYNCED_IMAGES:
                    imageList = _syncedImages;
                    break;
            }

            return new JavaObjectWrapper<List<ImageDetail>>()
            {
                Obj = imageList
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ViewJobFilesListGroupViewHolder viewHolder = null;

            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.item_view_job_files_list_group, parent, false);
                viewHolder = new ViewJobFilesListGroupViewHolder(convertView, SyncClick);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewJobFilesListGroupViewHolder;
            }

            // Titles and button visibility are set per group. After the switch the group is
            // expanded whenever its header is drawn, which keeps both groups open.
            switch (groupPosition)
            {
                case POSITION_PENDING_IMAGES:
                    viewHolder.TitleTextView.Text = "Pending";
                    // The sync button shows only on the pending header, and only while there are
                    // pending images. Invisible keeps the button's space in the layout.
                    viewHolder.SyncButton.Visibility = _pendingImages.Any() ? ViewStates.Visible : ViewStates.Invisible;
                    break;
                case POSITION_SYNCED_IMAGES:
                    viewHolder.TitleTextView.Text = "Synced";
                    viewHolder.SyncButton.Visibility = ViewStates.Invisible;
                    break;
            }

            ((ExpandableListView)parent).ExpandGroup(groupPosition);

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            DownloadClick(groupPosition, childPosition);

            // Returns false, so the click is not marked as consumed.
            return false;
        }

        void SyncClick(int groupPosition)
        {
            // Only pending photos are syncable
            if (groupPosition == POSITION_PENDING_IMAGES)
            {
                OnSyncPendingClick?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both size helpers read fixed dimension resources and return 0 when there is no context.
        /// </summary>
        int GetThumbnailHeight(Context context)
        {
            var size = 0;
            if (context != null)
            {
                size = (int)context.Resources.GetDimension(Resource.Dimension.view_job_files_list_image_height);
            }
            return size;
        }

        int GetThumbnailWidth(Context context)
        {
            var size = 0;
            if (context != null)
            {
                size = (int)context.Resources.GetDimension(Resource.Dimension.view_job_files_list_image_width);
            }
            return size;
        }
    }
}
