using EditBox;
using Bridarix.EditBox;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using System.Xml.Serialization;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
    /// <summary>
    /// XML-serialized into the smart quote file; unknown elements are kept in
    /// __forwardCompatibleElements so a round trip does not drop them.
    /// </summary>
    [Serializable]
    public class CharReplacement
    {
        /// <summary>
        /// Kept out of the XML; the character is stored as the string property below.
        /// </summary>
        [XmlIgnore]
        public char original;

        public string straight
        {
            get { return original.ToString(); }
            // Keeps only the first character, and throws on an empty string.
            set { original = value[0]; }
        }
        /// <summary>
        /// Used when the quote opens a word, for example after whitespace, a placeholder or a left
        /// parenthesis.
        /// </summary>
        public string leftReplacer;
        public string rightReplacer;

        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public CharReplacement()
        {
        }

        public CharReplacement(char c, string left, string right)
        {
            straight = c.ToString();
            leftReplacer = left;
            rightReplacer = right;
        }
    }

    [Serializable]
    public class SmartQuoteLanguageData
    {
        public string LangCode;
        public List<CharReplacement> Replacements;

        [System.Xml.Serialization.XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
    }

    [Serializable]
    public class SmartQuoteData
    {
        public List<SmartQuoteLanguageData> AllData = new List<SmartQuoteLanguageData>();

        [System.Xml.Serialization.XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
    }

    /// <summary>
    /// This is a ResourceInProjectManager that lets us read auto-correct options per-project if the user decides to override
    /// the shared list. It works with the AutoCorrectData used in the AutoCorrect GUI.
    /// </summary>
    public class AutoCorrectController : RentaZo.Controls.ResourceInProjectManager<AutoCorrectData>, EditBox.IAutoCorrectController 
    {
   
        static List<string> smartQuoteLanguages = null;
        /// <summary>
        /// Per-user file; the static constructor seeds it from the machine-wide copy when it is
        /// missing.
        /// </summary>
        public static string SmartQuoteFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\RentaZo\\AutoCorrect\\SmartQuotes.xml";

        List<AutoCorrectData> autoCorrectData = new List<AutoCorrectData>();
        List<CharReplacement> smartquotationList = new List<CharReplacement>();
        private Language myLanguage;
        private System.Globalization.TextInfo ti;

        ExternalAutoCorrectOptions externalOptions = new ExternalAutoCorrectOptions();


        /// <summary>
        /// Copies the common file once, with overwrite off, so an existing per-user file is never
        /// replaced.
        /// </summary>
        static AutoCorrectController()
        {
            // If the user's AppData version (%appdata%/rentaZo/AutoCorrect/SmartQuotes.xml) doesn't exist,
            if (!File.Exists(SmartQuoteFileName))
            {
                string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\AutoCorrect\\SmartQuotes.xml";

                // Use the common name if exists
                if (File.Exists(common))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(SmartQuoteFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(SmartQuoteFileName));
                    }

                    File.Copy(common, SmartQuoteFileName, false);
                }
            }
        }
 
        /// <summary>
        /// This needs to be called with the array of supported language codes so
        /// the AutoCorrectController can initialize its internal structures.
        /// </summary>
        /// <param name="languages">The list of supported languages</param>
        public static void InitializeSupportedLangList(string[] languages)
        {
            // Throws if the resources assembly cannot be loaded.
            System.Reflection.Assembly resourcesAssembly = System.Reflection.Assembly.
                                                                Load("RentaZo.Resources");

            // Get a ResourceManager for the specified Assembly
            ResourceManager rm = new ResourceManager("RentaZo.Resources.AutoCorrectLanguages", resourcesAssembly);


            // Must run before any instance is constructed, because SmartQuoteSupported throws
            // while this list is null.
            smartQuoteLanguages = new List<string>();
            foreach(string lang in languages)
            {
                string majorLang = Language.GetMajorLang(lang);
                // A language counts as supported only if its major language has an entry in the
                // resource table; the major code is stored, as SmartQuoteSupported looks it up.
                string record = rm.GetString(majorLang);
                if(record != null)
                {
                    smartQuoteLanguages.Add(majorLang);
                }
            }
        }

        /// <summary>
        /// Constructor, naturally. It also reads the Smart Quote file if needed.
        /// </summary>
        /// <param name="language">The language of the text that will be corrected.</param>
        public AutoCorrectController(Language language): base("AutoCorrect")
        {
            this.myLanguage = language;
            // When smart quotes are not supported the list stays empty, so no character ever
            // matches a quote.
            if(SmartQuoteSupported(myLanguage))
            {
                ReadSmartQuoteReplaceRules(language.LangCode, ref smartquotationList);
            }

            // Falls back to invariant casing when the code has no locale or the CultureInfo
            // constructor throws.
            CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                ci = new CultureInfo(Bridarix.Utils.LanguageData.GetLocaleCodeFromIsoCode3Letter(language.LangCode));
            }
            catch
            {
            }
            
            ti = ci.TextInfo;
        }

        protected override void onAllResourcesClosed()
        {
            autoCorrectData.Clear();
        }

        /// <summary>
        /// The index-based callbacks below assume this list stays in the same order as the base
        /// manager's resource list.
        /// </summary>
        protected override void onNewResourceAvailable(string objectId, AutoCorrectData data)
        {
            autoCorrectData.Add(data);
        }

        protected override void onResourceDataUpdated(string objectId, int index, AutoCorrectData data)
        {
            autoCorrectData[index] = data;
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            autoCorrectData.RemoveAt(index);
        }

        /// <summary>
        /// Checks whether Smart Quotes are supported for the target language using 
        /// the codes for the given major language.
        /// </summary>
        /// <param name="language">The language to check for.</param>
        /// <returns>Whether there is any Smart Quotes information available for this language.</returns>
        public static bool SmartQuoteSupported(Language language)
        {
            // Throws rather than reporting false, so that a missed initialization is noticed.
            if (smartQuoteLanguages == null)
            {
                throw new ApplicationException("The Smart-Quote languages have not been initialized yet. Call InitializeSupportedLangList() first.");
            }

            // Compares the major language against the stored codes, so only codes stored in their
            // major form will match.
            return (smartQuoteLanguages.Contains(language.MajorLang));
        }

        /// <summary>
        /// Reads in the smart quote replace data for the given language.
        /// </summary>
        private static void ReadSmartQuoteReplaceRules(string language, ref List<CharReplacement> smartquotationList)
        {
            SmartQuoteData SmartQuotes;

            if (SafeSaveLoadFileStream.FileExists(SmartQuoteFileName))
            {
                SmartQuotes = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<SmartQuoteData>(SmartQuoteFileName, true);
            }
            else
            {
                SmartQuotes = new SmartQuoteData();
            }


            // First check for real matches
            bool found = false;
            // An exact language code wins over a major-language entry. For example "eng-US" is
            // tried first, then its major form.
            foreach (SmartQuoteLanguageData slc in SmartQuotes.AllData)
            {
                if (slc.LangCode == language)
                {
                    // Shares the deserialized list rather than copying it. If neither search
                    // matches, the caller's list is left as it was.
                    smartquotationList = slc.Replacements;
                    found = true;
                    break;
                }

            }

            // if that produces no results...
            if (!found)
            {
                // Check for locale-independent matches
                foreach (SmartQuoteLanguageData slc in SmartQuotes.AllData)
                {
                    string majorLang = Language.GetMajorLang(language);
                    if (slc.LangCode == majorLang)
                    {
                        smartquotationList = slc.Replacements;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the longest right-side match. The last character must be a space or punctuation and is
        /// removed before matching, else returns <c>null</c>.
        /// </summary>
        /// <param name="source">The left side of the selection.</param>
        /// <returns>
        /// <c>null</c> if no special right-side autocorrect fits to <c>source</c>; else a replacement pair
        /// which can be applied: the replacement has to replace the string (not case sensitive!) found
        /// in its first element with the second element.
        /// </returns>
        public StringPair LongestRightSideMatch(string source)
        {
            // Discard the last character
            if (source.Length < 2)
            {
                return null;
            }

            char separator = source[source.Length - 1];

            // ...but if it's not a space or punctuation, I'm not interested
            if (!Char.IsSeparator(separator) && !Char.IsPunctuation(separator))
            {
                return null;
            }

            source = source.Substring(0, source.Length - 1);

            // Blocks resource updates from changing autoCorrectData while it is being enumerated.
            lock (lockObject) // lock so that updates aren't working during enumeration
            {
                // Longest match seen right now
                StringPair result = null;
                // Entries are indexed by the lowercase form of their last character, so only one
                // bucket per resource is scanned.
                char lastChar = ti.ToLower(source[source.Length - 1]);

                foreach (AutoCorrectData acData in autoCorrectData)
                {
                    if (acData.ContainsKey(lastChar))
                    {
                        List<AutoCorrectDataItem> matchingItems = acData[lastChar];
                        foreach (StringPair entry in matchingItems)
                        {
                            if (source.Length >= entry.S1.Length
                                && ti.ToLower(source.Substring(source.Length - entry.S1.Length)) == ti.ToLower(entry.S1))
                            {
                                // OK, so this would sort-of work as a replacement...
                                // - the whole source text processed was replaced OR
                                // - we are beginning the member string with a space, tab, new line or a placeholder 
                                bool isMatching = false;
                                // A match counts only on a word boundary: either the whole text
                                // matched, or the character before it is whitespace, punctuation
                                // or a placeholder.
                                if (source.Length == entry.S1.Length)
                                {
                                    isMatching  = true;
                                }
                                else
                                {
                                    char cBeforeword = source[source.Length - entry.S1.Length - 1];
                                    if (CharType.IsWhiteSpace(cBeforeword) ||
                                        CharType.IsPunctuation(cBeforeword) ||
                                        EditContent.IsPlaceholder(cBeforeword))
                                    {
                                        isMatching = true;
                                    }
                                }

                                if (isMatching)
                                {
                                    if (result == null)
                                    {
                                        result = entry;
                                    }
                                    else if (result.S1.Length < entry.S1.Length)
                                    {
                                        result = entry;
                                    }
                                }
                            }
                        }
                    }
                }

                if (result != null)
                {
                    // The separator was stripped before matching, so it is added back to both
                    // sides. For example "teh " becomes "the ".
                    result = new StringPair(result.S1 + separator.ToString(),
                        result.S2 + separator.ToString()); // Restore the separator character
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the index of the first rule for this character, or -1 if there is none.
        /// </summary>
        private int isQuotationMatch(char c)
        {
            for (int i = 0; i < smartquotationList.Count; ++i)
            {
                if (smartquotationList[i].original == c)
                    return i;
            }
            return -1;
        }

        private static char[] leftParentheses = new char[] { '(', '{', '[' };

        private static bool isLeftParenthesis(char c)
        {
            foreach (char c2 in leftParentheses)
            {
                if (c2 == c)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text after the last whitespace or placeholder, or the whole string if
        /// neither appears.
        /// </summary>
        private static string lastWord(string s)
        {
            for (int i = s.Length - 1; i >= 0; i--)
            {
                if (char.IsWhiteSpace(s[i]))
                    return s.Substring(i + 1);
                if (EditContent.IsPlaceholder(s[i]))
                    return s.Substring(i + 1);
            }

            return s;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        [System.Security.SecuritySafeCritical]
        private static extern void keybd_event(byte bVk, byte bScan,
            uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Toggles Caps Lock off by sending a synthetic press and release of the Caps Lock key.
        /// </summary>
        private static void TurnOFFCapsLockKey()
        {
            if (Form.IsKeyLocked(Keys.CapsLock) == true)
            {
                //press caps lock
                keybd_event(0x14, 0x45, 0x1 | 0, (UIntPtr)0);
                //release caps lock
                keybd_event(0x14, 0x45, 0x1 | 0x2, (UIntPtr)0);
            }
        }

        /// <summary>
        /// Does the algorithmic changes which we don't do with the replacement table.
        /// </summary>
        /// <param name="source">The text from the beginning of the source string to the left of the selection.</param>
        /// <returns>
        /// <c>null</c> if no autocorrect fits to <c>source</c>; else a replacement pair
        /// which can be applied: the replacement has to replace the string (not case sensitive!) found
        /// in its first element with the second element.
        /// </returns>
        public StringPair AlgorithmicAutoCorrect(string source)
        {

            // We need this for all checks
            int sl = source.Length;
            if (sl == 0) // before we do anything, check whether this is an empty string at all.
            {
                return null;
            }

            // SMART QUOTES    
            // Do smart-quote handling. Look for " and '.
            if (RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.SmartQuotesEnabled)
            {
                // Scans backwards through the current word only; the last character itself may be
                // whitespace.
                for (int i = sl - 1; i >= 0; --i)
                {
                    if (i < sl - 1 && (char.IsWhiteSpace(source[i]) || EditContent.IsPlaceholder(source[i])))
                    {
                        // we went too far, it's not a quotation
                        break;
                    }
                    int niQuot = isQuotationMatch(source[i]);
                    if (niQuot > -1)
                    {
                        string original = source.Substring(i);
                        string replacement;

                        // Counts as an opening quote at the text start, or after whitespace, a
                        // placeholder or a left parenthesis; anywhere else it is closing.
                        if (i == 0 ||
                            char.IsWhiteSpace(source[i - 1]) ||
                            EditContent.IsPlaceholder(source[i - 1]) || // i - 1 is a placeholder
                            isLeftParenthesis(source[i - 1])            // i - 1 is something like (
                            )
                        {
                            // Everything typed after the quote is kept, so the pair replaces the
                            // quote and the text that follows it.
                            replacement = smartquotationList[niQuot].leftReplacer + source.Substring(i + 1); // user replaced the quotation mark with something
                        }
                        else
                        {
                            replacement = smartquotationList[niQuot].rightReplacer + source.Substring(i + 1); // user replaced the quotation mark with something
                        }

                        return new StringPair(original, replacement);
                    }
                }
            }
            string lw = null;
            // Fires only when the word is exactly three letters long. For example "THe" becomes
            // "The".
            if (RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.TwoCaps && sl >= 3)
            {
                lw = lastWord(source);
                // lw is kept so the Caps Lock check below can reuse it.
                if (lw.Length == 3 &&
                    char.IsUpper(lw[0]) && char.IsUpper(lw[1]) && char.IsLower(lw[2]))
                {
                    string d = source.Substring(sl - lw.Length);
                    return new StringPair(d, ti.ToTitleCase(d));
                }
            }

            if (RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.WrongCapsLock &&
                Form.IsKeyLocked(Keys.CapsLock) &&
                sl >= 3)
            {
                if (lw == null)
                {
                    lw = lastWord(source);
                }

                // Matches "tHE", or "thEE"-shaped four-letter words when TwoCaps is on. Caps Lock
                // is turned off first and the word is title-cased.
                if ((lw.Length == 3 &&
                     char.IsLower(lw[0]) && char.IsUpper(lw[1]) && char.IsUpper(lw[2])) ||
                    (RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.TwoCaps &&
                    lw.Length == 4 && char.IsLower(lw[0]) && char.IsLower(lw[1]) && char.IsUpper(lw[2]) && char.IsUpper(lw[3])))
                {
                    TurnOFFCapsLockKey();

                    string d = source.Substring(sl - lw.Length);
                    return new StringPair(d, ti.ToTitleCase(d));
                }
            }

            // First letter of target answer
            if (sl < LookBack)
            {
                // do this only if this is the first word of a segment
                if (RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.FirstLetterOfTarget)
                {
                    if (!RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.FirstLetterOnlyIfSource || externalOptions.SourceIsCapitalized)
                    {
                        // do not do this if CAPSLOCK is on
                        if (!RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.WrongCapsLock || !Form.IsKeyLocked(Keys.CapsLock))
                        {
                            // do not do this if there are placeholders at the beginning. Placeholders are marked with public
                            // consts in EditBox.

                            // We are searching for the first word which is not placeholder, whitespace, or punctuation.
                            int i = 0;
                            for (i = 0; i < sl; ++i)
                            {
                                if (!EditContent.IsPlaceholder(source[i]) && !Char.IsWhiteSpace(source[i]) && !Char.IsPunctuation(source[i]))
                                {
                                    break;
                                }
                            }

                            // If we went to the end of the string: there was no word start here. If we stopped before the last character,
                            // no need to uppercase, it's already uppercase.

                            if (i == sl - 1 && Char.IsLower(source[sl - 1]))
                            {
                                string d = source.Substring(sl - 1);
                                return new StringPair(d, ti.ToUpper(d));
                            }
                        }
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// The source text for this context can be up to this number of characters back - we won't look for anything before that.
        /// Of course this doesn't count for the one-character Smart Quote checking.
        /// </summary>
        public int LookBack
        {
            // Fixed at 128 characters.
            get { return 128; }
        }

        public ExternalAutoCorrectOptions ExternalOptions
        {
            get { return externalOptions; }
        }
    }
}
