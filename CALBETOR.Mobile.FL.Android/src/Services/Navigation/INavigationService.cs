/*
 * Declares a navigation contract with an awaitable initialization step and a separate synchronous
 * call that returns the menu item view models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.ViewModels.Navigation;

namespace CALBETOR.Mobile.FL.Android.Services.Navigation
{
    public interface INavigationService
    {
        Task InitializeAsync();
        List<MenuItemViewModel> GetMenuItems();
    }
}
