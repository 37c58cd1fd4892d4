/*
 * Shows the active timecard images of a BaseImageListViewModel as rows, or one placeholder row
 * with a no-images message when there are none. ItemCount, GetItemViewType and OnCreateViewHolder
 * all check the same active-image count, so the placeholder holder and the item holder match as
 * long as the count does not change between those calls. Images synced to the server are loaded by
 * URL with the view model's SAS token appended, and the others from a local thumbnail file. Row
 * taps are passed on as events carrying the position, and so are delete and download taps when the
 * view model is the add view model.
 */
using Android.Content;
using Android.Net;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Shared;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Java.IO;
using System;
using static Android.Views.View;
using Uri = Android.Net.Uri;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
    class ExpenseImageListAdapter : RecyclerView.Adapter
    {
        private Context _context;
        private BaseImageListViewModel _viewModel;

        private const int VIEW_TYPE_EMPTY = 0;
        private const int VIEW_TYPE_ITEM = 1;
        private bool _showButtons;

        public event EventHandler<int> OnDeleteClick;
        public event EventHandler<int> OnDownloadClick;
        public event EventHandler<int> OnItemClick;

        public ExpenseImageListAdapter(Context context, BaseImageListViewModel viewModel)
        {
            // Compares exact runtime types, so a subclass of AddExpenseImageListViewModel hides
            // the delete and download buttons just as any other view model does.
            _showButtons = viewModel.GetType() == typeof(AddExpenseImageListViewModel);
            _context = context;
            _viewModel = viewModel;
        }

        public override int ItemCount
        {
            get
            {
               // Never below 1: an empty list still yields one row, which GetItemViewType turns
               // into the empty placeholder.
               return Math.Max(_viewModel.GetActiveTimecardImageCount(), 1);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder.ItemViewType)
            {
                case VIEW_TYPE_ITEM:
                    TimecardImage image = _viewModel.GetActiveTimecardImageList()[position];
                    var viewHolder = holder as ExpenseImageListAdapterViewHolder;
                    viewHolder.ImageDisplayText.Text = image.DisplayName;
                    viewHolder.ImageDateText.Text = image.CreateDate.ToShortDateString();
                    viewHolder.ImageDescriptionText.Text = image.Description;

                    //synced with azure blob
                    if (image.Status == (int)CALBETOR.Mobile.FL.Domain.Library.Enums.TimecardImageStatus.Server)
                    {
                        // Builds ImageUrl, a slash and TimecardImageGuid, then appends the token
                        // with no separator between the guid and the token.
                        var imageSource = string.Format("{0}/{1}{2}", image.ImageUrl, image.TimecardImageGuid, _viewModel.GetSasToken());
                        viewHolder.ThumbnailWebView.LoadUrl(imageSource);
                    }
                    else //showing local image or image has new thumbnail
                    {
                        // Every ".jpg" in the path is replaced, so folder/a.jpg becomes
                        // folder/a-thumb.jpg, and a path without ".jpg" is loaded unchanged.
                        var thumbnailUrl = image.ImageUrl.Replace(".jpg", "-thumb.jpg");
                        var imageUri = Uri.FromFile(new File(thumbnailUrl));
                        viewHolder.ThumbnailWebView.LoadUrl(imageUri.ToString());
                    }
                    break;

                case VIEW_TYPE_EMPTY:
                    var emptyViewHolder = holder as EmptyViewHolder;
                    emptyViewHolder.MessageTextView.SetText(Resource.String.no_images_found);
                    break;

                default:
                    break;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Decides by the current image count rather than by viewType, which matches the rule
            // in GetItemViewType.
            if (_viewModel.GetActiveTimecardImageCount() > 0)
            {
                var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.expense_image_list_recyclerview_list, parent, false);

                return new ExpenseImageListAdapterViewHolder(DeleteClick, DownloadClick, ItemClick, view, _showButtons);
            }
            else
            {
                return new EmptyViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_empty_layout, parent, false));
            }
        }

        /// <summary>
        /// Public so the view holder can take it as a callback; it only passes the position on to
        /// subscribers.
        /// </summary>
        public void DeleteClick(int position)
        {
            OnDeleteClick?.Invoke(this, position);
        }

        public void DownloadClick(int position)
        {
            OnDownloadClick?.Invoke(this, position);
        }

        public void ItemClick(int position)
        {
            OnItemClick?.Invoke(this, position);
        }

        public override int GetItemViewType(int position)
        {
            // Every position gets the same type: all rows are items when images exist, otherwise
            // the single row is the placeholder.
            return _viewModel.GetActiveTimecardImageCount() == 0 ? VIEW_TYPE_EMPTY : VIEW_TYPE_ITEM;
        }
    }
}
