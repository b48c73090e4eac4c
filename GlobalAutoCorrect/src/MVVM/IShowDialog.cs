using System;
using System.Threading.Tasks;

namespace MVVM
{
    public interface IShowDialog
    {
        Task ShowDialog(FormatStringCommand title, FormatStringCommand message, params DialogAction[] actions);

        Task<bool> ShowConfirmDialog(FormatStringCommand title, FormatStringCommand body, FormatStringCommand yes, FormatStringCommand no);
    }

    public class DialogAction
    {
        public DialogAction(FormatStringCommand caption, Action onClick)
        {
            Caption = caption;
            OnClick = onClick;
        }

        public FormatStringCommand Caption { get; }

        public Action OnClick { get; }
    }
}
