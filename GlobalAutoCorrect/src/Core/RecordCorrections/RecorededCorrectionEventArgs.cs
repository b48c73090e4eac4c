using System;

namespace GlobalAutoCorrect.Core.RecordCorrections
{
    public class RecorededCorrectionEventArgs : EventArgs
    {
        public RecorededCorrectionEventArgs(string incorrectWord, string correctWord, string source)
        {
            IncorrectWord = incorrectWord;
            CorrectWord = correctWord;
            Source = source;
        }

        public RecorededCorrectionEventArgs(string correctWord)
        {
            CorrectWord = correctWord;
        }

        public RecorededCorrectionEventArgs(int ammountToAdd)
        {
            AmmountToAdd = ammountToAdd;
        }

        public string IncorrectWord { get; }

        public string CorrectWord { get; }

        public string Source { get; }

        public int AmmountToAdd { get; }
    }
}
