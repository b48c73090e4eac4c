/*
 * Swaps the application's merged resource dictionaries between two sets of three XAML pack URIs:
 * text, style and images. LoadXamlResources first fills the two static URI lists, then removes any
 * merged dictionary whose source is in either set, then adds the chosen set. Calling it again
 * switches sets without leaving the old set behind. It works on Application.Current, so an
 * application must be running when it is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GlobalAutoCorrect.Resources
{
    internal class ResourceDictionaryManager
    {
        /// <summary>
        /// Both lists serve only to recognise dictionaries added earlier, so they can be removed;
        /// InitialiseResourceLists fills them on first use.
        /// </summary>
        private static List<string> gacResources = new List<string>();
        private static List<string> rwAcResources = new List<string>();

        private const string RwAutoCorrect_Text = "pack://application:,,,/Resources/RwAutoCorrect Resources/RwAutoCorrectText.xaml";
        private const string RwAutoCorrect_Style = "pack://application:,,,/Resources/RwAutoCorrect Resources/RwAutoCorrectStyle.xaml";
        private const string RwAutoCorrect_Images = "pack://application:,,,/Resources/RwAutoCorrect Resources/RwAutoCorrectImages.xaml";

        private const string Gac_Text = "pack://application:,,,/Resources/Text.xaml";
        private const string Gac_Style = "pack://application:,,,/Resources/Style.xaml";
        private const string Gac_Images = "pack://application:,,,/Resources/gacImages.xaml";

        public static void LoadXamlResources(bool isGAC)
        {
            InitialiseResourceLists();

            // ToList copies the matches first, because removing items while the query is still
            // enumerating the collection would break the enumeration. Matching compares the exact
            // Source string, so only dictionaries added with these same URIs are found.
            Application.Current.Resources.MergedDictionaries.Where(d => gacResources.Contains(d.Source.ToString()) || rwAcResources.Contains(d.Source.ToString()))
                                                             .ToList()
                                                             .ForEach(d => Application.Current.Resources.MergedDictionaries.Remove(d));

            // True loads the Gac set and false the RwAutoCorrect set; when keys clash, the
            // dictionary merged last takes precedence.
            if (isGAC)
            {
                AddMergedDictionary(Gac_Text);
                AddMergedDictionary(Gac_Style);
                AddMergedDictionary(Gac_Images);
            }
            else
            {
                AddMergedDictionary(RwAutoCorrect_Text);
                AddMergedDictionary(RwAutoCorrect_Style);
                AddMergedDictionary(RwAutoCorrect_Images);
            }
        }

        private static void InitialiseResourceLists()
        {
            // The count checks make each list fill only once, so repeat calls add no duplicate
            // URIs.
            if (gacResources.Count == 0)
            {
                gacResources.Add(Gac_Text);
                gacResources.Add(Gac_Style);
                gacResources.Add(Gac_Images);
            }
            if (rwAcResources.Count == 0)
            {
                rwAcResources.Add(RwAutoCorrect_Text);
                rwAcResources.Add(RwAutoCorrect_Style);
                rwAcResources.Add(RwAutoCorrect_Images);
            }
        }

        private static void AddMergedDictionary(string source)
        {
            ResourceDictionary newResource = new ResourceDictionary();
            // Setting Source loads the XAML from the absolute pack URI before the dictionary is
            // merged.
            newResource.Source = new System.Uri(source);
            Application.Current.Resources.MergedDictionaries.Add(newResource);
        }
    }
}
