/*
 * Shows a list of employee queue entries in a RecyclerView. Each row shows one employee's display
 * text and how many pay periods they have. When the list is empty, a single placeholder row shows
 * a no-records message instead. ItemCount, GetItemViewType and OnCreateViewHolder all use the same
 * Any() test to choose between empty and item, so the three always agree. A tapped row reports its
 * position through the holder's callback to OnClick, which raises EmployeeClick with the matching
 * entry.
 */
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
    internal class SignaturesEmployeeQueueAdapter : RecyclerView.Adapter
    {
        #region Private Variables

        private List<EmployeeQueue> _employeeList;
        /// <summary>
        /// Raised from OnClick with the entry at the tapped position. The null-conditional call
        /// means no subscriber is required.
        /// </summary>
        public EventHandler<EmployeeQueue> EmployeeClick;
        public Context _context;

        /// <summary>
        /// These values are returned by GetItemViewType and read back from holder.ItemViewType in
        /// OnBindViewHolder.
        /// </summary>
        const int VIEW_TYPE_EMPTY = 0;
        const int VIEW_TYPE_ITEM = 1;

        #endregion Private Variables

        #region Constructor

        public SignaturesEmployeeQueueAdapter(List<EmployeeQueue> data, Context context)
        {
            _employeeList = data;
            _context = context;
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Chooses the holder from the list state rather than from viewType. This matches because
        /// GetItemViewType applies the same Any() test.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder holder = null;

            if (_employeeList.Any())
            {
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SignaturesEmployeeQueueRowLayout, parent, false);
                // OnClick is passed in as the callback so the holder can report which position was
                // tapped.
                holder = new SignaturesEmployeeQueueViewHolder(itemView, OnClick);
            } else
            {
                holder = new EmptyViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.EmptyRowLayout, parent, false));
            }

            return holder;
        }



        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder.ItemViewType)
            {

                case VIEW_TYPE_EMPTY:
                    var emptyViewHolder = holder as EmptyViewHolder;
                    emptyViewHolder.MessageTextView.SetText(Resource.String.no_records_to_sign);
                    break;
                case VIEW_TYPE_ITEM:
                    // Indexing by position is valid here because ItemCount equals the list count
                    // whenever item rows are shown.
                    EmployeeQueue employee = _employeeList[position];
                    SignaturesEmployeeQueueViewHolder employeeHolder = holder as SignaturesEmployeeQueueViewHolder;

                    // Rows alternate colours: even positions (0, 2, 4) are white and odd ones use
                    // the accent colour, so position 3 gets the accent.
                    if (position % 2 == 0)
                    {
                        employeeHolder.Layout.SetBackgroundColor(new Color((int)Color.White));
                    }
                    else
                    {
                        employeeHolder.Layout.SetBackgroundColor(new Color(ContextCompat.GetColor(_context, Resource.Color.List_Row_Accent)));
                    }
                    employeeHolder.EmployeeFullDescriptionTextView.Text = employee.DisplayText;
                    // Shows the employee's pay period count, so an employee with 3 periods shows
                    // "3".
                    employeeHolder.PeriodCountTextView.Text = employee.PayPeriods.Count.ToString();

                    break;
            }

        }

        public override int GetItemViewType(int position)
        {
            if (!_employeeList.Any())
                return VIEW_TYPE_EMPTY;
            return VIEW_TYPE_ITEM;
        }

        /// <summary>
        /// Returns 1 for an empty list so the placeholder row appears; otherwise there is one row
        /// per employee.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (!_employeeList.Any())
                {
                    return 1;
                }
                return _employeeList.Count();
            }
        }

        private void OnClick(int position)
        {
            EmployeeClick?.Invoke(this, _employeeList[position]);
        }

        #endregion Private Methods
    }
}
