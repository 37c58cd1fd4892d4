/*
 * Base view model that keeps a complete list of timecard images and an active list of the images
 * not flagged deleted. It also keeps a SAS object fetched from the expense service. GetSasToken
 * returns an empty string until SetSasObject has completed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Models;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Shared
{
    public class BaseImageListViewModel : ViewModel
    {
        #region Protected Fields

        protected List<TimecardImage> _completeImageList;

        protected List<TimecardImage> _activeImageList;

        protected SasObject _sasObj;

        protected IExpenseService _expenseService;

        #endregion

        #region Constructor

        public BaseImageListViewModel(IExpenseService expenseService)
        {
            _expenseService = expenseService;
            _completeImageList = new List<TimecardImage>();
            _activeImageList = new List<TimecardImage>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The index refers to the active list and must be below GetActiveTimecardImageCount.
        /// </summary>
        public TimecardImage GetActiveTcImageAtIndex(int index)
        {
            return _activeImageList[index];
        }

        public int GetActiveTimecardImageCount()
        {
            return _activeImageList?.Count() ?? 0;
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by the caller affect this view model.
        /// </summary>
        public List<TimecardImage> GetActiveTimecardImageList()
        {
            return _activeImageList;
        }

        /// <summary>
        /// Keeps the caller's list by reference and rebuilds the active list from it. For example,
        /// three images with one deleted leave two active. A later change to IsDeleted is not seen
        /// until this is called again.
        /// </summary>
        public void SetTimecardImageList(List<TimecardImage> timecardImages)
        {
            _completeImageList = timecardImages;
            _activeImageList.Clear();
            _activeImageList.AddRange(_completeImageList.Where(x => x.IsDeleted == false));
        }

        public string GetSasToken()
        {
            var returnData = string.Empty;
            if (_sasObj != null)
            {
                returnData = _sasObj.SasToken;
            }
            return returnData;
        }

        public async Task SetSasObject()
        {
            _sasObj = await _expenseService.GetSasObjectAsync();
        }

        #endregion
    }
}
