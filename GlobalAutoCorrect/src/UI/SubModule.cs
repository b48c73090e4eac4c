/*
 * Pairs a title with a view model; the work-in-progress variant supplies a placeholder view model.
 */
using MVVM;

namespace GlobalAutoCorrect.UI
{
    public abstract class SubModule
    {
        public FormatStringCommand Title { get; }

        protected SubModule(FormatStringCommand title)
        {
            Title = title;
        }

        public abstract ViewModel ViewModel { get; }
    }

    public class WorkInProgressSubModule : SubModule
    {
        public WorkInProgressSubModule(FormatStringCommand title) : base(title)
        {
        }

        /// <summary>
        /// Each read creates a new view model instance.
        /// </summary>
        public override ViewModel ViewModel => new ViewModels.WorkInProgressViewModel();
    }
}
