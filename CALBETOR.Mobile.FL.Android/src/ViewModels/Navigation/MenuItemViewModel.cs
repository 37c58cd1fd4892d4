/*
 * Tree of menu entries, each holding resource IDs, a MenuAction and its child entries. Select(id)
 * walks the whole tree, marking each node whose ID matches and clearing every other node. Deselect
 * clears a node and its whole subtree.
 */
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Android.Enumerations;

namespace CALBETOR.Mobile.FL.Android.ViewModels.Navigation
{
    public class MenuItemViewModel
    {
        public int ID { get; set; }

        public int TitleResourceID { get; set; }

        public int IconResourceID { get; set; }

        public bool IsSelected { get; set; }

        public MenuAction Action { get; set; }

        public List<MenuItemViewModel> MenuItems { get; set; }

        public MenuItemViewModel(int id, int titleResourceID, int iconResourceID = 0)
        {
            ID = id;

            TitleResourceID = titleResourceID;

            IconResourceID = iconResourceID;

            // Starts empty so the recursive walks have a list to iterate.
            MenuItems = new List<MenuItemViewModel>();

            Action = MenuAction.Default;
        }

        public void Deselect()
        {
            IsSelected = false;
            MenuItems.ForEach(x => x.Deselect());
        }

        public void Select(int id)
        {
            // Non-matching nodes are cleared, so one call replaces the previous selection; if IDs
            // repeat, every match is selected.
            IsSelected = (ID == id);
            MenuItems.ForEach(x => x.Select(id));
        }
    }
}
