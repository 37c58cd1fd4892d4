/*
 * Shows release notes in a RecyclerView, one row per note, displaying its title. Each row's holder
 * is given the adapter's OnClick callback when it is created. The holder reports a position back
 * through it, which is turned into the note at that index and raised through OnItemClick.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.About;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.ViewModels.About;

namespace CALBETOR.Mobile.FL.Android.Adapters.Settings
{
    public class ReleaseNotesListAdapter : RecyclerView.Adapter
    {
        private global::Android.Content.Context _context;
        private List<ReleaseNotesViewModel> _items;

        public event EventHandler<ReleaseNotesViewModel> OnItemClick;

        public ReleaseNotesListAdapter(global::Android.Content.Context context, List<ReleaseNotesViewModel> items)
        {
            _context = context;
            _items = items;
        }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        /// <value>The item count.</value>
        public override int ItemCount
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Bind the ViewHolders for each item in the list
        /// </summary>
        /// <param name="holder"></param>
        /// <param name="position"></param>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var releaseNote = _items[position];
            // Assumes every holder was made by OnCreateViewHolder; any other holder type would
            // make this cast null.
            var viewHolder = holder as ReleaseNotesViewHolder;

            viewHolder.TitleTextView.Text = releaseNote.Title;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.settings_release_notes_list_item, parent, false);
            // The holder gets a position-based callback rather than a fixed note, so the note
            // lookup happens at click time against the current list.
            return new ReleaseNotesViewHolder(view, OnClick);
        }

        private void OnClick(int position)
        {
            // The position must still be inside _items when the click arrives; the event is
            // skipped when nothing is subscribed.
            OnItemClick?.Invoke(this, _items[position]);
        }
    }
}
