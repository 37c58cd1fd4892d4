/*
 * Binds a list of submit items to RecyclerView rows, each showing a titled checkbox and a status
 * image. Every view holder gets two callbacks: a row click goes through OnClick, which inverts the
 * stored state, and a checkbox change goes straight to OnChecked. OnChecked writes the new state
 * into the list item and raises OnItemChecked only when the value actually changes. The list is
 * held by reference, so these changes land in the caller's view model objects.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.ViewHolders.SubmitRecords;
using CALBETOR.Mobile.FL.Android.ViewModels.SubmitRecords;

namespace CALBETOR.Mobile.FL.Android.Adapters.SubmitMenu
{
    public class SubmitMenuAdapter : RecyclerView.Adapter
    {
        #region Variables
        /// <summary>
        /// The caller's own list instance; IsChecked updates made by this adapter are visible to
        /// whoever passed it in.
        /// </summary>
        private List<SubmitItemViewModel> _itemList { get; set; }

        #endregion

        #region Subscribe Events
        /// <summary>
        /// A public delegate field rather than an event; it is invoked with the changed view model
        /// after its IsChecked has already been updated.
        /// </summary>
        public EventHandler<SubmitItemViewModel> OnItemChecked;

        #endregion

        #region Contructors
        public SubmitMenuAdapter(List<SubmitItemViewModel> itemList)
        {
            _itemList = itemList;
        }
        #endregion

        #region Adapter Overrides
        public override int ItemCount
        {
            get
            {
                return _itemList.Count;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_submit_item, parent, false);

            // The holder reports the adapter position back through these two callbacks, which
            // index into the shared list.
            var viewHolder = new SubmitItemViewHolder(itemView, OnClick, OnChecked);

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SubmitItemViewModel submitItemViewModel = _itemList[position];
            
            // The cast relies on every holder coming from OnCreateViewHolder; with `as`, any other
            // holder type would become null here.
            SubmitItemViewHolder submitItemViewHolder = holder as SubmitItemViewHolder;
            submitItemViewHolder.CheckBox.SetText(submitItemViewModel.TitleResourceID);
            // Because OnChecked ignores a value equal to the stored one, reapplying the stored
            // state here cannot raise OnItemChecked, even if the holder reports it.
            submitItemViewHolder.CheckBox.Checked = submitItemViewModel.IsChecked;

            // IsSubmitted has three states: true shows a green checkmark, false a red X, and null
            // no status mark.
            if (submitItemViewModel.IsSubmitted != null)
            {
                if (submitItemViewModel.IsSubmitted == true)
                {
                    submitItemViewHolder.SubmitStatusImageView.SetImageResource(Resource.Drawable.ic_checkmark);
                    submitItemViewHolder.SubmitStatusImageView.SetTint(submitItemViewHolder.ItemView.Context, Resource.Color.green_primary);
                }
                else
                {
                    submitItemViewHolder.SubmitStatusImageView.SetImageResource(Resource.Drawable.ic_x);
                    submitItemViewHolder.SubmitStatusImageView.SetTint(submitItemViewHolder.ItemView.Context, Resource.Color.red_primary);
                }
            }
            else
            {
                // Clears the image so that a recycled row does not keep the previous item's icon.
                submitItemViewHolder.SubmitStatusImageView.SetImageResource(global::Android.Resource.Color.Transparent);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Toggles by inverting the stored value; for example, an unchecked item leads to
        /// OnChecked(position, true).
        /// </summary>
        private void OnClick(int position)
        {
            SubmitItemViewModel submitItemViewModel = _itemList[position];

            OnChecked(position, !submitItemViewModel.IsChecked);
        }

        private void OnChecked(int position, bool isChecked)
        {
            SubmitItemViewModel submitItemViewModel = _itemList[position];

            // Null entries and unchanged values are ignored, so the event fires only on a real
            // change.
            if (submitItemViewModel != null && submitItemViewModel.IsChecked != isChecked)
            {
                submitItemViewModel.IsChecked = isChecked;

                // If there are any subscribing callbacks, call them
                OnItemChecked?.Invoke(this, submitItemViewModel);
            }
        }
        #endregion
    }
}
