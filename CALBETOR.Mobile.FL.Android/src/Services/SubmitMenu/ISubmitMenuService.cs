/*
 * Declares an internal, single asynchronous call that builds the list of submit item view models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.ViewModels.SubmitRecords;

namespace CALBETOR.Mobile.FL.Android.Services.SubmitMenu
{
    internal interface ISubmitMenuService
    {
        Task<List<SubmitItemViewModel>> GetSubmitModulesListAsync();
    }
}
