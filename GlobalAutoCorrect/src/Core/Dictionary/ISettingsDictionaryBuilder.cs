/*
 * Writes a word list to an output location as a dic file or a text file, with an event for each
 * kind built. Either file can be deleted given its location without an extension.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Dictionary
{
    public interface ISettingsDictionaryBuilder
    {
        Task BuildDictionaryDicFile(List<string> wordsList, string outputLocation);

        Task BuildDictionaryTextFile(List<string> wordsList, string outputLocation);

        event EventHandler DictionaryDicFileBuilt;

        event EventHandler DictionaryTextFileBuilt;

        void DeleteDictionaryTextFile(string outputLocationWithoutExtension);

        void DeleteDictionaryDicFile(string outputLocationWithoutExtension);
    }
}
