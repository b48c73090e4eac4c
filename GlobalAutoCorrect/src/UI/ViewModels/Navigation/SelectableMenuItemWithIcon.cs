/*
 * Adds an icon string to a selectable navigation entry.
 */
namespace GlobalAutoCorrect.UI.ViewModels.Navigation
{
    public class SelectableMenuItemWithIcon : SelectableMenuItem
    {
        public string Icon { get; set; }
    }
}
