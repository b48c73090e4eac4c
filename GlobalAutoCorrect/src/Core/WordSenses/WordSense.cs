/*
 * Bindable word sense that raises PropertyChanged for its definition, example usage, similar words
 * and their comma-separated text, and returns text with the first letter upper-cased.
 * AddSimilarWord appends to the list and rebuilds SimilarWordsCsv, whereas assigning SimilarWords
 * directly does not rebuild it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GlobalAutoCorrect.Core.WordSenses
{
    public class WordSense: INotifyPropertyChanged
    {
        public WordSense()
        {
            SimilarWords = new List<string>();
        }

        public WordSense(int wordType, int senseNo, int id): this()
        {
            WordType = wordType;
            SenseNo = senseNo;
            Id = id;
        }

        /// <summary>
        /// These three properties raise no PropertyChanged.
        /// </summary>
        public int WordType { get; set; }
        public int SenseNo { get; set; }
        public int Id { get; set; }

        private string definition;
        public string Definition
        {
            get
            {
                // The stored text is left as given; only the getter capitalises, and null becomes
                // "".
                return UppercaseFirstLetter(definition);
            }
            set
            {
                definition = value;
                OnPropertyChanged("Definition");
            }
        }

        private string exampleUsage;

        public string ExampleUsage
        {
            get { 
                return UppercaseFirstLetter(exampleUsage);
            }
            set
            {
                exampleUsage = value;
                OnPropertyChanged("ExampleUsage");
            }
        }

        private List<string> similarWords;

        public List<string> SimilarWords
        {
            get
            {
                return similarWords;
            }
            set
            {
                similarWords = value;
                OnPropertyChanged("SimilarWords");
            }
        }

        public void AddSimilarWord(string word)
        {
            if (String.IsNullOrEmpty(word))
                return;

            // Adding to the list raises no SimilarWords change; only SimilarWordsCsv notifies,
            // through the rebuild.
            similarWords.Add(word);
            CalculateSimilarWordsCsv();
        }

        private string similarWordsCsv = "";

        public string SimilarWordsCsv
        {
            get
            {
                return similarWordsCsv;
            }
            set
            {
                similarWordsCsv = value;
                OnPropertyChanged("SimilarWordsCsv");
            }
        }

        /// <summary>
        /// For example ["cat", "dog"] becomes "Cat, Dog"; an empty list yields "" through the
        /// setter.
        /// </summary>
        private void CalculateSimilarWordsCsv()
        {
            if (SimilarWords.Count ==0)
            {
                similarWordsCsv = "";
            }
            bool firstTime = true;
            string csvWords = "";
            foreach (string word in SimilarWords)
            {
                if (firstTime)
                {
                    csvWords += UppercaseFirstLetter(word);
                    firstTime = false;
                }
                else
                {
                    csvWords += ", " + UppercaseFirstLetter(word);
                }
            }
            SimilarWordsCsv = csvWords;
        }

        private string UppercaseFirstLetter(string word)

        {
            // Whitespace-only text also returns "".
            if (string.IsNullOrWhiteSpace(word))
            {
                return "";
            }

            return char.ToUpper(word[0]) + word.Substring(1);
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name when it is omitted; the setters here pass
        /// the name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
