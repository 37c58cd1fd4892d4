/*
 * Binds a list of job file view models to RecyclerView rows, each showing an editable caption, the
 * file name, the creation date and a scaled-down image preview. OnCreateViewHolder gives each
 * holder the OnClick and OnTextChanged callbacks, both keyed by row position. Clicks are passed on
 * as OnDeleteClick. Caption edits are written straight into the shared view model list, so the
 * caller's list always holds the current captions.
 */
using Android;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.ViewHolders.JobFiles;
using CALBETOR.Mobile.FL.Android.ViewModels.JobFiles;
using System;
using System.Collections.Generic;
using static CALBETOR.Mobile.FL.Android.Shared.Utils.ImageUtils;

namespace CALBETOR.Mobile.FL.Android.Adapters.JobFiles
{
    public class AddJobFilesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Held by reference, not copied, so the caller's removals and the adapter's caption edits
        /// act on the same list, and ItemCount reads its Count each time.
        /// </summary>
        protected List<AddJobFileItemViewModel> _files;
        public event EventHandler<int> OnDeleteClick;

        public AddJobFilesAdapter(List<AddJobFileItemViewModel> files)
        {
            _files = files;
        }

        public override int ItemCount
        {
            get
            {
                return _files.Count;
            }
        }

        /// <summary>
        /// Declared async void so the image decode can be awaited; the text fields are set before
        /// the first await, so they appear at once and the picture follows.
        /// </summary>
        public async override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _files[position];
            var viewHolder = holder as AddJobFileItemViewHolder;
            viewHolder.NoteEditText.Text = item.Caption ?? string.Empty;
            viewHolder.FileNameTextView.Text = item.FileName ?? string.Empty;
            viewHolder.FileDateTextView.Text = item.CreatedDateTime.ToString("MM/dd/yyyy - ddd");
            // Only non-empty byte arrays are decoded. Otherwise a transparent resource is set, so
            // a recycled holder stops showing the previous row's picture.
            if (item.Data != null && item.Data.Length > 0)
            {
                var options = await GetBitmapOptionsOfImageAsync(item.Data);
                using (var image = await LoadScaledDownBitmapForDisplayAsync(item.Data, options, GetThumbnailWidth(viewHolder.ItemView.Context), GetThumbnailHeight(viewHolder.ItemView.Context)))
                    viewHolder.ImageView.SetImageBitmap(image);
            }
            else
            {
                viewHolder.ImageView.SetImageResource(global::Android.Resource.Color.Transparent);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_list_media_add, parent, false);

            return new AddJobFileItemViewHolder(itemView, OnClick, OnTextChanged);
        }

        void OnClick(int position)
        {
            OnDeleteClick?.Invoke(this, position);
        }

        void OnTextChanged(int position, string text)
        {
            AddJobFileItemViewModel model = _files[position];
            model.Caption = text;
        }

        int GetThumbnailHeight(Context context)
        {
            var size = 0;
            if (context != null)
            {
                size = (int)context.Resources.GetDimension(Resource.Dimension.append_job_files_list_image_height);
            }
            return size;
        }

        int GetThumbnailWidth(Context context)
        {
            var size = 0;
            if (context != null)
            {
                var displayMetrics = context.Resources.DisplayMetrics;
                var cardViewMargin = ConvertDpToPixel(context.Resources.GetDimension(Resource.Dimension.card_view_margin));
                // Converts screen width from pixels to dp by dividing by density (1080 px at
                // density 3 gives 360), then subtracts the converted card margin twice, once for
                // each side.
                size = (int)(displayMetrics.WidthPixels / displayMetrics.Density);
                size -= (cardViewMargin * 2);
            }
            return size;
        }
    }
}
