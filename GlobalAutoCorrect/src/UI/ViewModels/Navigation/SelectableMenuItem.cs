/*
 * A selectable navigation entry that runs OnSelect when it becomes selected and reports whether
 * its sub-menu should show.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.Navigation
{
    public class SelectableMenuItem : ViewModel
    {
        public FormatStringCommand Description { get; set; }   
        public Action OnSelect { get; set; }

        private bool isSelected;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;

                // Setting true, even when already true, runs OnSelect, so it must be assigned
                // first; setting false only notifies.
                if (isSelected)
                {
                    OnSelect();
                }

                OnPropertyChanged(null);
            }
        }

        private SelectableMenu subMenu;

        public SelectableMenu SubMenu
        {
            get => subMenu;
            set
            {
                subMenu = value;
                // Only items present at assignment are watched; any change in a child raises a
                // null-named change here, so IsSubMenuVisible is re-read.
                foreach (var item in subMenu)
                {
                    item.PropertyChanged += (s, e) => OnPropertyChanged(null);
                }
            }
        }

        public bool IsSubMenuVisible { get => isSelected || SubMenu?.Any(s => s.IsSelected) == true; }
    }
}
