using System.Collections.Generic;
using System.Linq;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.UI.ViewModels.CorrectionModule;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.PrintModule
{
    /// <summary>
    /// The corrections to print: each correct word with the incorrect words corrected to it.
    /// </summary>
    public class PrintViewModel : ViewModel
    {
        public PrintViewModel(IHistoricProvider historicProvider)
        {
            ToPrint = historicProvider.GetAll()
                .Select(correction => new PrintWords(correction.CorrectWord, string.Join(", ",
                    correction.CorrectionAttempts.OfType<CorrectionCountViewModel>().Select(attempt => attempt.IncorrectWord))))
                .ToList();
        }

        public IEnumerable<PrintWords> ToPrint { get; }
    }

    public class PrintWords
    {
        public PrintWords(string correct, string incorrect)
        {
            Correct = correct;
            Incorrect = incorrect;
        }

        public string Correct { get; }

        public string Incorrect { get; }
    }
}
