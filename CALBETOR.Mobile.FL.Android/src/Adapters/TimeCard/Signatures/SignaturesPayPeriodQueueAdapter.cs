using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;

using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard.Signatures;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard.Signatures
{
    /// <summary>
    /// Shows the pay periods waiting to be signed as checkable rows, or a single "no time cards"
    /// row when the list is empty. Selection state lives on each PayPeriod's IsSelected, not in the
    /// adapter.
    /// </summary>
    class SignaturesPayPeriodQueueAdapter : RecyclerView.Adapter
    {
        // Keep track of the pay period list
        List<PayPeriod> _payPeriodList;

        // Subscribe to an event so that the activity can handle an item being selected
        public EventHandler<PayPeriod> OnPayPeriodCheck;

        private Context _context;
        /// <summary>
        /// The two view types are kept in step by ItemCount, GetItemViewType and
        /// OnCreateViewHolder, which all test the same emptiness of the list. If that test changes
        /// in one place it must change in all three.
        /// </summary>
        private const int VIEW_TYPE_EMPTY = 0;
        private const int VIEW_TYPE_ITEM = 1;

        public SignaturesPayPeriodQueueAdapter(List<PayPeriod> itemlist, Context context)
        {
            _payPeriodList = itemlist;
            _context = context;
        }

        /// <summary>
        /// Returns a count of 1 if there are no items in the list; otherwise, returns the count of the item list
        ///     P.S. - Returning 1 for no items in the list allows 'No Item' list cell view holder to display..
        ///     if we don't return minimum 1 item count; this will just display a blank list.. 
        ///     this seems to be the 'easist' fix to show the no item view holder, especially when binding the cells in order
        /// </summary>
        public override int ItemCount
        {
            get 
            { 
                // An empty list still reports one row, so the empty-state holder gets created and
                // bound. A null list is not handled and would throw here.
                if(!_payPeriodList.Any()){
                    return 1;
                }
                return _payPeriodList.Count;
            }
        }

        /// <summary>
        /// Binds data to the row holder
        /// </summary>
        /// <param name="holder"></param>
        /// <param name="position"></param>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder.ItemViewType)
            {
                case VIEW_TYPE_EMPTY:
                    {
                        // The cast is sound only because OnCreateViewHolder builds an
                        // EmptyViewHolder exactly when GetItemViewType returns VIEW_TYPE_EMPTY.
                        EmptyViewHolder emptyViewHolder = holder as EmptyViewHolder;
                        emptyViewHolder.MessageTextView.SetText(Resource.String.status_message_no_time_cards_in_queue_message);
                        break;
                    }

                case VIEW_TYPE_ITEM:
                    {
                        // Get the list object being bound to
                        PayPeriod payPeriod = _payPeriodList[position];

                        // Then cast the generic holder to our custom holder
                        SignaturesPayPeriodItemViewHolder viewHolder = holder as SignaturesPayPeriodItemViewHolder;

                        // Set the background color based on the position
                        if (position % 2 == 0)
                        {
                            // Rows alternate white and Gainsboro by position. Both branches must
                            // set a colour, because recycled rows keep whatever background they
                            // had before.
                            viewHolder.Layout.SetBackgroundColor(new Color((int) Color.White));
                        }
                        else
                        {
                            viewHolder.Layout.SetBackgroundColor(new Color(ContextCompat.GetColor(_context, Resource.Color.Gainsboro)));
                        }

                        // Set whether the checkbox is checked
                        viewHolder.CheckBox.Checked = payPeriod.IsSelected;

                        // Update the view with the current item's data
                        if (payPeriod.PayPeriodEndDate != null)
                        {
                            // The formatting of the string will look something like this '01/29/2019 - 02/04/2019 (80.00 hrs)'
                            //     If there is time, you will have the following hours placed next to the date(s) - (80.00 hrs)
                            viewHolder.PayPeriodTimesAndHours.Text = payPeriod.PayPeriodDate.Date.ToShortDateString() + " - " + payPeriod?.PayPeriodEndDate?.ToShortDateString() + " (" + String.Format("{0:0.00}", payPeriod?.Hours) + " hrs)";
                        }
                        else
                        {
                            // With no end date, only the start date and the hours are shown, for
                            // example "01/29/2019 (8.00 hrs)".
                            viewHolder.PayPeriodTimesAndHours.Text = payPeriod.PayPeriodDate.Date.ToShortDateString() + " (" + String.Format("{0:0.00}", payPeriod?.Hours) + " hrs)";
                        }
                       
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
            
        }

        /// <summary>
        /// Inflate the view corresponding the the provided type argument
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="viewType"></param>
        /// <returns></returns>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;
            // The holder type is chosen from the list's state, not from viewType. Adding items
            // without notifying the adapter could bind an item to an EmptyViewHolder or the other
            // way round.
            if(_payPeriodList.Any()){
                View payPeriodItemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PayPeriodListItemLayout, parent, false);
                viewHolder = new SignaturesPayPeriodItemViewHolder(payPeriodItemView,
                                                                        (position) => OnClick(position),
                                                                        (position, isChecked) => OnChecked(position, isChecked));
            }else{
                viewHolder = new EmptyViewHolder(
                    LayoutInflater.From(parent.Context).Inflate(Resource.Layout.EmptyRecyclerViewLayout, parent, false) 
                );
            }
            return viewHolder;

        }

        /// <summary>
        /// A tap on the row is turned into a checkbox toggle, so row taps and checkbox taps go
        /// through the same path.
        /// </summary>
        private void OnClick(int position) 
        {
            // Get the item being clicked
            PayPeriod payPeriod = _payPeriodList[position];

            // The row was selected, but the checkbox was likely not selected, so it needs to become selected
            // If the user *actually* tapped the checkbox / the item was selected already, this will invert the given value
            OnChecked(position, !payPeriod.IsSelected);
        }

        /// <summary>
        /// The event fires only when the state really changes. Setting CheckBox.Checked during
        /// binding can call back here with the same value, and this check stops a duplicate event.
        /// </summary>
        private void OnChecked(int position, bool isChecked) 
        {
            // Get the item being interacted with
            PayPeriod payPeriod = _payPeriodList[position];

            // If the pay period is not null and the given checkbox state is different than the current state
            if (payPeriod != null && payPeriod.IsSelected != isChecked)
            {
                // Set the corresponding item's IsChecked value
                payPeriod.IsSelected = isChecked;

                // Fire the select event and pass the corresponding object
                OnPayPeriodCheck?.Invoke(this, payPeriod);
            }
        }

        public override int GetItemViewType(int position)
        {
            int viewType = VIEW_TYPE_ITEM;

            if (!_payPeriodList.Any())
            {
                viewType = VIEW_TYPE_EMPTY;
            }

            return viewType;
        }
    }
}
