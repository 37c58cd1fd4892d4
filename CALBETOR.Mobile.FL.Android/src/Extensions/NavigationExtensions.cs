/*
 * Looks up a menu item by ID across two menu levels: the top-level list and each item's direct
 * MenuItems children. A child match takes precedence over its parent, deeper levels are not
 * searched, and the bool reports whether anything was found.
 */
using System.Collections.Generic;
using System.Linq;
using CALBETOR.Mobile.FL.Android.Activities;
using CALBETOR.Mobile.FL.Android.ViewModels.Navigation;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class NavigationExtensions
    {
        public static bool FindMenuItem(this List<MenuItemViewModel> menuItems, int menuItemID, out MenuItemViewModel menuItem)
        {
            menuItem = menuItems.FirstOrDefault(x => x.ID == menuItemID || x.MenuItems.Any(y => y.ID == menuItemID));

            if (menuItem != null && menuItem.MenuItems.Any(x => x.ID == menuItemID))
            {
                menuItem = menuItem.MenuItems.FirstOrDefault(x => x.ID == menuItemID);
            }

            return menuItem != null;
        }
    }
}
