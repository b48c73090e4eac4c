/*
 * Ordered, append-only list of selectable menu items; Add together with IEnumerable lets a menu be
 * filled with collection-initializer syntax.
 */
using System.Collections;
using System.Collections.Generic;

namespace GlobalAutoCorrect.UI.ViewModels.Navigation
{
    public class SelectableMenu : IEnumerable<SelectableMenuItem>    
    {
        private readonly List<SelectableMenuItem> menuItems = new List<SelectableMenuItem>();

        /// <summary>
        /// Duplicates are kept; nothing is deduplicated.
        /// </summary>
        public void Add(SelectableMenuItem menuItem)
        {
            menuItems.Add(menuItem);
        }

        public IEnumerator<SelectableMenuItem> GetEnumerator()
        {
            return menuItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
