/*
 * Shows the initial prompt about sharing data.
 */
namespace GlobalAutoCorrect.Core.ShareMyDataPrompt
{
    public interface IShareMyData
    {
        void ShowInitialShareDataPrompt();
    }
}
