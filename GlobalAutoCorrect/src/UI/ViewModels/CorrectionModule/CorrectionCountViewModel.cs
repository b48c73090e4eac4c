using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.CorrectionModule
{
    public interface ICorrectionCount
    {
        int? Count { get; }
    }

    /// <summary>
    /// One incorrect word of a correction, with how often it was corrected and by which source.
    /// A change of case only is not counted.
    /// </summary>
    public class CorrectionCountViewModel : ViewModel, ICorrectionCount
    {
        private readonly int count;

        public CorrectionCountViewModel(string incorrectWord, int count, string source, bool isCaseInsensitiveMatch)
        {
            IncorrectWord = incorrectWord;
            Source = source;
            IsCaseInsensitiveMatch = isCaseInsensitiveMatch;
            this.count = count;
        }

        public string IncorrectWord { get; }

        public string Source { get; }

        public bool IsCaseInsensitiveMatch { get; }

        public int? Count => IsCaseInsensitiveMatch ? (int?)null : count;
    }
}
