using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using GlobalAutoCorrect.Core.Filters;
using GlobalAutoCorrect.Core.IntelligentWordCorrection;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Windows.IntelligentWordCorrection
{
    /// <summary>
    /// Suggests and makes corrections from the known words of a language database (its Words table),
    /// nearest first by optimal string alignment distance.
    /// </summary>
    public class SpellingEngine : ISpellCheck, IIntelligentSearch
    {
        private const int MaximumAutoCorrectDistance = 2;

        private readonly List<string> words;
        private readonly HashSet<string> knownWords;
        private readonly ISuggestionsFilter suggestionsFilter;

        public SpellingEngine(ISqlExecution languageDatabase)
            : this(languageDatabase, null)
        {
        }

        public SpellingEngine(ISqlExecution languageDatabase, ISuggestionsFilter suggestionsFilter)
        {
            if (languageDatabase == null)
            {
                throw new ArgumentNullException(nameof(languageDatabase));
            }

            this.words = languageDatabase.Execute(ReadWords);
            this.knownWords = new HashSet<string>(this.words);
            this.suggestionsFilter = suggestionsFilter;
        }

        public ISuggestedCorrections GetSuggestedCorrections(string incorrectWord, int quantity, int maxDistance)
        {
            if (incorrectWord == null)
            {
                throw new ArgumentNullException(nameof(incorrectWord));
            }

            var suggestedCorrections = new SuggestedCorrections(FindNearest(incorrectWord.ToLower(), maxDistance), quantity);

            return this.suggestionsFilter == null ? suggestedCorrections : this.suggestionsFilter.ApplyFilter(suggestedCorrections);
        }

        public bool TryAutoCorrect(string possibleIncorrectWord, out string correctedWord)
        {
            if (possibleIncorrectWord == null)
            {
                throw new ArgumentNullException(nameof(possibleIncorrectWord));
            }

            correctedWord = null;
            var word = possibleIncorrectWord.ToLower();

            if (this.knownWords.Contains(word))
            {
                return false;
            }

            var nearest = FindNearest(word, MaximumAutoCorrectDistance);

            if (nearest.Count == 0 || (nearest.Count > 1 && nearest[1].Distance == nearest[0].Distance))
            {
                return false;
            }

            correctedWord = nearest[0].Word;
            return true;
        }

        private static List<string> ReadWords(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand("select Word from Words order by Word", connection))
            using (var reader = command.ExecuteReader())
            {
                var words = new List<string>();

                while (reader.Read())
                {
                    words.Add((string)reader[0]);
                }

                return words;
            }
        }

        /// <summary>
        /// The known words within <paramref name="maxDistance"/> of <paramref name="word"/>, nearest first and
        /// alphabetical among equals.
        /// </summary>
        private List<SuggestedCorrection> FindNearest(string word, int maxDistance)
        {
            var found = new List<SuggestedCorrection>();

            foreach (var knownWord in this.words)
            {
                var distance = Distance(word, knownWord, maxDistance);

                if (distance <= maxDistance)
                {
                    found.Add(new SuggestedCorrection(knownWord, distance));
                }
            }

            return found.OrderBy(suggestion => suggestion.Distance).ToList();
        }

        /// <summary>
        /// The optimal string alignment distance (insert, delete, substitute, transpose two neighbours)
        /// between two words, or more than <paramref name="maxDistance"/> as soon as it must exceed it.
        /// </summary>
        private static int Distance(string source, string target, int maxDistance)
        {
            if (Math.Abs(source.Length - target.Length) > maxDistance)
            {
                return maxDistance + 1;
            }

            var beforePrevious = new int[target.Length + 1];
            var previous = new int[target.Length + 1];
            var current = new int[target.Length + 1];

            for (var j = 0; j <= target.Length; j++)
            {
                previous[j] = j;
            }

            for (var i = 1; i <= source.Length; i++)
            {
                current[0] = i;
                var rowMinimum = i;

                for (var j = 1; j <= target.Length; j++)
                {
                    var cost = source[i - 1] == target[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(previous[j] + 1, current[j - 1] + 1), previous[j - 1] + cost);

                    if (i > 1 && j > 1 && source[i - 1] == target[j - 2] && source[i - 2] == target[j - 1])
                    {
                        current[j] = Math.Min(current[j], beforePrevious[j - 2] + 1);
                    }

                    rowMinimum = Math.Min(rowMinimum, current[j]);
                }

                if (rowMinimum > maxDistance)
                {
                    return maxDistance + 1;
                }

                var reused = beforePrevious;
                beforePrevious = previous;
                previous = current;
                current = reused;
            }

            return previous[target.Length];
        }

        private class SuggestedCorrection : ISuggestedCorrection
        {
            public SuggestedCorrection(string word, int distance)
            {
                Word = word;
                Distance = distance;
            }

            public string Word { get; }

            public int Distance { get; }
        }

        private class SuggestedCorrections : ISuggestedCorrections
        {
            private readonly List<SuggestedCorrection> nearestFirst;
            private readonly int quantity;

            public SuggestedCorrections(List<SuggestedCorrection> nearestFirst, int quantity)
            {
                this.nearestFirst = nearestFirst;
                this.quantity = quantity;
            }

            public IEnumerable<ISuggestedCorrection> More => this.nearestFirst.Skip(this.quantity);

            public IEnumerator<ISuggestedCorrection> GetEnumerator()
            {
                return this.nearestFirst.Take(this.quantity).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
