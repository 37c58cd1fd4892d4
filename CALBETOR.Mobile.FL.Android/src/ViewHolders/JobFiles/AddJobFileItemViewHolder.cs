/*
 * Row of a job-file upload list. It finds the note field, thumbnail, file name and timestamp
 * labels and delete button, and sets the note field up for wrapped multi-line text. Delete taps
 * and note edits go to the adapter's callbacks with the row's current adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Util;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.JobFiles
{
    public class AddJobFileItemViewHolder : RecyclerView.ViewHolder
    {
        public EditText NoteEditText { get; set; }
        public ImageView ImageView { get; set; }
        public TextView FileNameTextView { get; set; }
        public TextView FileDateTextView { get; set; }
        public ImageButton DeleteButton { get; set; }

        public AddJobFileItemViewHolder(View itemView, Action<int> clickListener, Action<int, string> textChangedListener) : base(itemView)
        {
            NoteEditText = itemView.FindViewById<EditText>(Resource.Id.edit_text_job_file_notes);
            ImageView = itemView.FindViewById<ImageView>(Resource.Id.image_view_job_file_thumbnail);
            FileNameTextView = itemView.FindViewById<TextView>(Resource.Id.text_job_file_name);
            FileDateTextView = itemView.FindViewById<TextView>(Resource.Id.text_job_file_timestamp);
            // base.ItemView is the same view passed in as itemView, so this lookup searches the
            // same tree as the others.
            DeleteButton = base.ItemView.FindViewById<ImageButton>(Resource.Id.button_delete_job_file);

            // Sentence-capitalised text that wraps instead of scrolling sideways, up to 100 lines.
            NoteEditText.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            NoteEditText.SetHorizontallyScrolling(false);
            NoteEditText.SetMaxLines(100);

            DeleteButton.Click += delegate
            {
                clickListener(AdapterPosition);
            };

            // Text set in code during binding also triggers this, so the callback sees those
            // values as well as typed ones.
            NoteEditText.TextChanged += delegate(object sender, global::Android.Text.TextChangedEventArgs args)
            {
                textChangedListener(AdapterPosition, args.Text.ToString());
            };
        }
    }
}
