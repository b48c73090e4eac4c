using MVVM;

namespace GlobalAutoCorrect.UI.MVVM
{
    public interface IVisualize
    {
        void ShowModalDialog(DialogViewModel dialogViewModel);
    }
}
