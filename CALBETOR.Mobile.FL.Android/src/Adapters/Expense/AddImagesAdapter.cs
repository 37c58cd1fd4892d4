/*
 * Binds each image held by an AddImageViewModel to a row that shows the image file in a WebView,
 * with its editable note, display name and creation date. Row count and row data both come from
 * the view model by index. Note edits are written straight back onto the same TimecardImage
 * object. Delete taps are only passed on as OnDeleteClick with the row position, and the
 * subscriber does the removal.
 */
using Android.Content;
using Android.Net;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense;
using CALBETOR.Mobile.FL.Android.ViewHolders.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Java.IO;
using System;
using static Android.Views.View;
using Uri = Android.Net.Uri;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
    class AddImagesAdapter : RecyclerView.Adapter
    {
        Context _context;
        AddImageViewModel _viewModel;

        /// <summary>
        /// Raised with the adapter position of the row whose delete control was tapped.
        /// </summary>
        public event EventHandler<int> OnDeleteClick;

        public AddImagesAdapter(Context context, AddImageViewModel viewModel)
        {
            _context = context;
            _viewModel = viewModel;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TimecardImage image = _viewModel.GetImageFromIndex(position);
            var adapterViewHolder = holder as AddImagesAdapterViewHolder;

            // ImageUrl is used as a local file path, and turning it into a file URI lets the
            // WebView load it.
            var imageUri = Uri.FromFile(new File(image.ImageUrl));

            adapterViewHolder.ImageWebView.LoadUrl(imageUri.ToString());
            adapterViewHolder.NoteEditText.Text = image.Description ?? string.Empty;
            adapterViewHolder.FileNameTextView.Text = image.DisplayName ?? string.Empty;
            // Shows month/day/year followed by the abbreviated weekday name.
            adapterViewHolder.FileDateTextView.Text = image.CreateDate.ToString("MM/dd/yyyy - ddd");
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.add_images_page_recyclerview_list, parent, false);

            return new AddImagesAdapterViewHolder(view, OnClick, OnTextChanged);
        }

        private void OnClick(int position)
        {
            OnDeleteClick?.Invoke(this, position);
        }

        private void OnTextChanged(int position, string text)
        {
            // The position comes from the view holder and indexes the view model, so the text
            // lands on the image currently bound to that row.
            TimecardImage image = _viewModel.GetImageFromIndex(position);
            image.Description = text;
        }

        public override int ItemCount => _viewModel.GetImageListCount();
    }
}
