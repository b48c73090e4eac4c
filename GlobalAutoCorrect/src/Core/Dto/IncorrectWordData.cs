namespace GlobalAutoCorrect.Core.Dto
{
    public class IncorrectWordData
    {
        public IncorrectWordData(string incorrectWord, int count)
        {
            IncorrectWord = incorrectWord;
            Count = count;
        }

        public string IncorrectWord { get; }

        public int Count { get; }
    }
}
