/*
 * Binds one attachment row in a RecyclerView. It looks up the note field, web-view thumbnail, file
 * name and date labels and delete button from the inflated item view, then sets up the note field
 * and thumbnail. Delete taps and note edits go to the adapter's callbacks along with the row's
 * current adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Expense
{
    internal class AddImagesAdapterViewHolder : RecyclerView.ViewHolder
    {
        public EditText NoteEditText { get; set; }
        public WebView ImageWebView { get; set; }
        public TextView FileNameTextView { get; set; }
        public TextView FileDateTextView { get; set; }
        public ImageButton DeleteButton { get; set; }

        public AddImagesAdapterViewHolder(View itemView, Action<int> clickListener, Action<int, string> textChangedListener) : base(itemView)
        {
            NoteEditText = itemView.FindViewById<EditText>(Resource.Id.edit_text_notes);
            FileNameTextView = itemView.FindViewById<TextView>(Resource.Id.text_file_name);
            FileDateTextView = itemView.FindViewById<TextView>(Resource.Id.text_file_timestamp);
            ImageWebView = itemView.FindViewById<WebView>(Resource.Id.image_view_thumbnail);
            DeleteButton = itemView.FindViewById<ImageButton>(Resource.Id.button_delete);

            // Together these zoom the loaded page out to fit the web view's width rather than
            // showing it at natural scale.
            ImageWebView.Settings.LoadWithOverviewMode = true;
            ImageWebView.Settings.UseWideViewPort = true;

            // Sentence-capitalised text that wraps instead of scrolling sideways, growing to at
            // most 100 lines.
            NoteEditText.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            NoteEditText.SetHorizontallyScrolling(false);
            NoteEditText.SetMaxLines(100);

            // AdapterPosition is read at tap time, not captured here, so the index follows the row
            // after rebinding; it can be -1 while the row is unbound.
            DeleteButton.Click += delegate
            {
                clickListener(AdapterPosition);
            };

            // Fires on every change, including text set in code during binding, so the listener
            // also receives binding-time values.
            NoteEditText.TextChanged += delegate(object sender, global::Android.Text.TextChangedEventArgs args)
            {
                textChangedListener(AdapterPosition, args.Text.ToString());
            };
        }
    }
}
