// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The program's application object. Creating it starts the program through COM; there is no COM and no such program here, so creation fails as it does where the program is not installed.</summary>
    public class ApplicationClass
    {
        public ApplicationClass()
        {
            // REGDB_E_CLASSNOTREG: the class is not registered.
            throw new COMException("The word processor is not installed.", unchecked((int)0x80040154));
        }

        public string Version { get; }
        public MsoFeatureInstall FeatureInstall { get; set; }
        public WdAlertLevel DisplayAlerts { get; set; }
        public bool Visible { get; set; }
        public Documents Documents { get; }
        public Languages Languages { get; }
        public Dictionaries CustomDictionaries { get; }

        public void Activate()
        {
        }

        /// <summary>Checks a word against the main dictionary given (the language's), as the program does.</summary>
        public bool CheckSpelling(string word, object CustomDictionary = null, object IgnoreUppercase = null, object MainDictionary = null)
        {
            return false;
        }

        public SpellingSuggestions GetSpellingSuggestions(string word, object CustomDictionary = null, object IgnoreUppercase = null, object MainDictionary = null)
        {
            return null;
        }

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }

        /// <summary>The callers also pass the three arguments by value.</summary>
        public void Quit(object saveChanges, object originalFormat, object routeDocument)
        {
        }
    }
}
