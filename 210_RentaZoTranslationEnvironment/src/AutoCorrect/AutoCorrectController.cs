/*
 * Applies auto-correction to text typed in an editor for one language, either from
 * word-replacement rules gathered from project resources or from built-in rules for smart quotes,
 * two leading capitals, accidental Caps Lock and a lowercase first letter. The base class's
 * resource callbacks keep autoCorrectData in step with the open resources, and
 * LongestRightSideMatch reads that list under syncRoot. InitializeSupportedLangList must run
 * before any instance is constructed, because the constructor calls SmartQuoteSupported, which
 * throws while the language list is null. Each instance reads the smart-quote rules for its
 * language once, from the per-user XML file that the static constructor may first copy from the
 * machine-wide folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.ApplicationFramework;

using Bridarix.Utils;
using EditBox;

using UserSettingsView = RentaZo.Controls.Application.UserSettings;
using Language = RentaZo.Languages.Language;
using LanguageData = RentaZo.Languages.LanguageData;
using EditContent = RentaZo.Controls.EditBox.EditContent;

namespace RentaZo.TranslationEnvironment.AutoCorrect 
{
    public class AutoCorrectController : ResourceInProjectManager<AutoCorrectData>, IAutoCorrectController
    {
        private Language myLanguage;
        
        /// <summary>
        /// Culture-specific casing used for every comparison and case conversion below; it stays
        /// the invariant culture when the language has no usable locale.
        /// </summary>
        private TextInfo ti;

        /// <summary>
        /// One entry per available resource, kept in the same order as the base class's indexes so
        /// the update and remove callbacks can address entries by index.
        /// </summary>
        private List<AutoCorrectData> autoCorrectData = new List<AutoCorrectData>();

        // This file contains all languages' replacement formats. 
        public static string SmartQuoteFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\RentaZo\\AutoCorrect\\SmartQuotes.xml";

        /// <summary>
        /// Stays empty when the language has no smart-quote support or no matching entry in the
        /// file, so isQuotationMatch then always returns -1.
        /// </summary>
        List<CharReplacement> smartquotationList = new List<CharReplacement>();

        /// <summary>
        /// Shared by all instances; SmartQuoteSupported throws while it is null.
        /// </summary>
        static List<string> smartQuoteLanguages = null;

        ExternalAutoCorrectOptions externalOptions;

        /// <summary>
        /// Seeds the per-user smart-quote file from the machine-wide copy only when the per-user
        /// file is missing; overwrite is false, so an existing user file is never replaced, and if
        /// neither file exists nothing is copied.
        /// </summary>
        static AutoCorrectController()
        {
            if (!File.Exists(SmartQuoteFileName))
            {
                string appDataSmartQuoteFileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\AutoCorrect\\SmartQuotes.xml";
                if (File.Exists(appDataSmartQuoteFileName))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(SmartQuoteFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(SmartQuoteFileName));
                    }
                    File.Copy(appDataSmartQuoteFileName, SmartQuoteFileName, false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list on each call, keeping the major language of each input for which the
        /// resource table has a non-null string; two inputs with the same major language add it
        /// twice, which Contains tolerates.
        /// </summary>
        public static void InitializeSupportedLangList(string[] languages)
        {
            System.Reflection.Assembly dll = System.Reflection.Assembly.Load("RentaZo.Resources");
            System.Resources.ResourceManager res = new System.Resources.ResourceManager("RentaZo.Resources.AutoCorrectLanguages", dll);

            smartQuoteLanguages = new List<string>();

            foreach (string lang in languages)
            {
                string majorLang  = Language.GetMajorLang(lang);
                string smartquote = res.GetString(majorLang);

                if (smartquote != null)
                {
                    smartQuoteLanguages.Add(majorLang);
                }
            }
        }

        public AutoCorrectController(Language language)
            : base("AutoCorrect")
        {
            this.externalOptions = new ExternalAutoCorrectOptions();

            myLanguage = language;
            if (SmartQuoteSupported(myLanguage))
            {
                ReadSmartQuoteReplaceRules(language.LangCode, ref smartquotationList);
            }

            CultureInfo cultureInfo = CultureInfo.InvariantCulture;
            try
            {
                // If the code lookup or the CultureInfo constructor throws, the invariant culture
                // set above is kept.
                cultureInfo = new CultureInfo(LanguageData.GetLocaleCodeFromIsoCode3Letter(language.LangCode));
            }
            catch { }

            ti = cultureInfo.TextInfo;
        }

        protected override void onAllResourcesClosed()
        {
            autoCorrectData.Clear();
        }

        protected override void onNewResourceAvailable(string objectId, AutoCorrectData data)
        {
            autoCorrectData.Add(data);
        }

        protected override void onResourceDataUpdated(string objectId, int index, AutoCorrectData data)
        {
            // Relies on index matching the position at which the base class added this resource.
            autoCorrectData[index] = data;
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            autoCorrectData.RemoveAt(index);
        }

        public static bool SmartQuoteSupported(Language language)
        {
            if (smartQuoteLanguages == null)
            {
                throw new ApplicationException("The Smart-Quote languages have not been initialized yet. Call InitializeSupportedLangList() first.");
            }

            return smartQuoteLanguages.Contains(language.MajorLang);
        }

        // read all smart-Quote languages and their standard formats from the SmartQuoteFileName
        static void ReadSmartQuoteReplaceRules(string language, ref List<CharReplacement> smartquotationList)
        {
            SmartQuoteData smartQuoteData;
            if (SafeSaveLoadFileStream.FileExists(SmartQuoteFileName))
            {
                smartQuoteData = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<SmartQuoteData>(SmartQuoteFileName, true);
            }
            else
            {
                smartQuoteData = new SmartQuoteData();
            }

            // The exact language code is tried first, then its major language; when neither is
            // present the caller's list is left as it was.
            bool isFound = false;
            foreach (SmartQuoteLanguageData data in smartQuoteData.AllData)
            {
                if (data.LangCode == language)
                {
                    smartquotationList = data.Replacements;
                    isFound = true;
                    break;
                }
            }

            if (!isFound)
            {
                foreach (SmartQuoteLanguageData data in smartQuoteData.AllData)
                {
                    string majorlanguage = Language.GetMajorLang(language);
                    if (data.LangCode == majorlanguage)
                    {
                        smartquotationList = data.Replacements;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fires only when the last typed character is a separator or punctuation: that character
        /// is stripped, the rule whose S1 ends the remaining text case-insensitively at a word
        /// boundary is chosen, the longest S1 wins across all data sets with the first found kept
        /// on a tie, and the trigger character is appended to both halves. Example: "teh " with
        /// rule teh→the gives ("teh ", "the "); "steh " gives null because 's' precedes the match.
        /// </summary>
        public StringPair LongestRightSideMatch(string source)
        {
            if (source.Length < 2)
            {
                return null;
            }

            char lastChar = source[source.Length - 1];
            if (!Char.IsSeparator(lastChar) && !Char.IsPunctuation(lastChar))
            {
                return null;
            }

            source = source.Substring(0, source.Length - 1);
            
            lock (syncRoot)
            {
                StringPair toReturn = null;

                // Only rules stored under the lowercased last character of the text are examined
                // in each data set.
                char ch = ti.ToLower(source[source.Length - 1]);

                foreach (AutoCorrectData data in autoCorrectData)
                {
                    if (!data.ContainsKey(ch))
                    {
                        continue;
                    }
                    List<AutoCorrectDataItem> items = data[ch];

                    foreach (StringPair rule in items)
                    {
                        if (source.Length < rule.S1.Length || ti.ToLower(source.Substring(source.Length - rule.S1.Length)) != ti.ToLower(rule.S1))
                        {
                            continue;
                        }
                        else
                        {
                            bool isMatch = false;
                            // A match that covers the whole remaining text needs no boundary
                            // check.
                            if (source.Length == rule.S1.Length)
                            {
                                isMatch = true;
                            }
                            else
                            {
                                char ch2 = source[source.Length - rule.S1.Length - 1];
                                if (CharType.IsWhiteSpace(ch2) || CharType.IsPunctuation(ch2) || EditContent.IsPlaceholder(ch2))
                                {
                                    isMatch = true;
                                }
                            }

                            if (isMatch)
                            {
                                if (toReturn == null)
                                {
                                    toReturn = rule;
                                }
                                else if (toReturn.S1.Length < rule.S1.Length)
                                {
                                    toReturn = rule;
                                }
                            }
                        }
                    }
                }

                if (toReturn != null)
                {
                    // A new pair is built, so the stored rule is not altered by appending the
                    // trigger character.
                    toReturn = new StringPair(toReturn.S1 + lastChar, toReturn.S2 + lastChar);
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Returns the index of the first rule whose straight character equals c, or -1.
        /// </summary>
        int isQuotationMatch(Char c)
        {
            for (int i = 0; i < smartquotationList.Count; i++)
            {
                if (smartquotationList[i].original == c)
                {
                    return i;
                }
            }
            return -1;
        }

        static char[] leftParentheses = new char[] { '(', '{', '[' };
        static bool isLeftParenthesis(Char c)
        {
            foreach (Char ch in leftParentheses)
            {
                if (ch == c)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the text after the last whitespace or placeholder, the whole string when there
        /// is none, and an empty string when s ends in whitespace.
        /// </summary>
        static string lastWord(string s)
        {
            for (int i = s.Length - 1; i >= 0; i--)
            {
                if (Char.IsWhiteSpace(s[i]))
                {
                    return s.Substring(i + 1);
                }
                else if (EditContent.IsPlaceholder(s[i]))
                {
                    return s.Substring(i + 1);
                }
            }
            return s;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        [System.Security.SecuritySafeCritical]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Acts only when Caps Lock is on, sending a key event and then the same key with the
        /// key-up flag added, so the lock toggles once.
        /// </summary>
        static void TurnOFFCapsLockKey()
        {
            if (Control.IsKeyLocked(Keys.CapsLock))
            {
                keybd_event(0x14, 0x45, 0x1, (UIntPtr)0);
                keybd_event(0x14, 0x45, 0x1 | 0x2, (UIntPtr)0);
            }
        }

        /// <summary>
        /// Tries the smart-quote, TwoCaps, WrongCapsLock and first-letter rules in that order and
        /// returns the first hit as the text to find at the end of source and its replacement, or
        /// null when none applies or source is empty.
        /// </summary>
        public StringPair AlgorithmicAutoCorrect(string source)
        {
          int endlen = source.Length;
          if (0 == endlen)
          {
            return null;
          }

          /////// Smart Quotes //////////
          if (UserSettingsView.EditboxOptions.Instance.SmartQuotesEnabled)
          {
            // search for ' and " only in the last button-press block (after the last space)
            for (int i = endlen - 1; i >= 0; i--)
            {
              // The last character is always examined even if it is whitespace; any earlier
              // whitespace or placeholder ends the backward scan, so only the last word is
              // searched.
              if ((i < endlen - 1) && (Char.IsWhiteSpace(source[i]) || EditContent.IsPlaceholder(source[i])))
              {
                break;
              }

              int match = isQuotationMatch(source[i]);
              if (match > -1)
              {
                // replace the quotation and everything after it
                string lookFor = source.Substring(i);
                string replaceWith;
                // The opening form is used at the start, after whitespace, after a placeholder or
                // after an opening bracket, otherwise the closing form. Example: in `say "hi` the
                // quote follows a space, so lookFor is `"hi` and the replacement is leftReplacer
                // plus "hi"; in it's the apostrophe gets rightReplacer.
                if ((i == 0) || 
                  Char.IsWhiteSpace(source[i - 1]) ||
                  EditContent.IsPlaceholder(source[i - 1]) ||
                  isLeftParenthesis(source[i - 1]))
                {
                  replaceWith = smartquotationList[match].leftReplacer + source.Substring(i + 1);
                }
                else
                {
                  replaceWith = smartquotationList[match].rightReplacer + source.Substring(i + 1);
                }
                return new StringPair(lookFor, replaceWith);
              }
            }
          }

          /////////// TwoCaps //////
          string lastWordForLookback = null;
          if (UserSettingsView.EditboxOptions.Instance.TwoCaps && (endlen >= 3))
          {
            // beginning of lastWord string
            lastWordForLookback = lastWord(source);
            // Only a three-character word of two capitals and a lowercase letter qualifies, e.g.
            // "THe" becomes "The" through ToTitleCase.
            if ((lastWordForLookback.Length == 3) &&
                Char.IsUpper(lastWordForLookback[0]) &&
                Char.IsUpper(lastWordForLookback[1]) &&
                Char.IsLower(lastWordForLookback[2]))
            {
              // beginning of match
              string lookFor = source.Substring(endlen - lastWordForLookback.Length);
              return new StringPair(lookFor, this.ti.ToTitleCase(lookFor));
            }
          }

          ////// WrongCapsLock //////
          if (UserSettingsView.EditboxOptions.Instance.WrongCapsLock && Control.IsKeyLocked(Keys.CapsLock) && (endlen >= 3))
          {
            // Reuses the word already found by the TwoCaps step when that step ran.
            if (lastWordForLookback == null)
            {
              lastWordForLookback = lastWord(source);
            }
            // Because && binds tighter than ||, this is either a three-character lower-upper-upper
            // word such as "tHE", or, with TwoCaps also on, a four-character
            // lower-lower-upper-upper word.
            if ((lastWordForLookback.Length == 3) &&
                Char.IsLower(lastWordForLookback[0]) &&
                Char.IsUpper(lastWordForLookback[1]) &&
                Char.IsUpper(lastWordForLookback[2]) ||
                UserSettingsView.EditboxOptions.Instance.TwoCaps && // TwoCaps required for this extended look-back
                (lastWordForLookback.Length == 4) &&
                Char.IsLower(lastWordForLookback[0]) &&
                Char.IsLower(lastWordForLookback[1]) &&
                Char.IsUpper(lastWordForLookback[2]) &&
                Char.IsUpper(lastWordForLookback[3]))
            {
              // Caps Lock is released before returning so that further typing comes out in the
              // intended case.
              TurnOFFCapsLockKey();
              string lookFor = source.Substring(endlen - lastWordForLookback.Length);
              return new StringPair(lookFor, this.ti.ToTitleCase(lookFor));
            }
          }

          // ** This is at the very end of the list, because it also depends on the length of source **

          // OnlyTargetSentenceStart (and FirstLetterOnlyIfSource)
          if (endlen < this.LookBack && UserSettingsView.EditboxOptions.Instance.FirstLetterOfTarget)
          {
            if (!UserSettingsView.EditboxOptions.Instance.FirstLetterOnlyIfSource || this.externalOptions.SourceIsCapitalized)
            {
              if (!UserSettingsView.EditboxOptions.Instance.WrongCapsLock || !Control.IsKeyLocked(Keys.CapsLock))
              {
                int i = 0;
                // Finds the first character that is not a placeholder, whitespace or punctuation;
                // the rule fires only if that character is the last one and lowercase. Example:
                // `"a` stops at index 1, which is endlen - 1, giving ("a", "A").
                for (i = 0; i < endlen; i++)
                {
                  if (!(EditContent.IsPlaceholder(source[i]) || Char.IsWhiteSpace(source[i]) || Char.IsPunctuation(source[i])))
                  {
                    break;
                  }
                }
                if (i == endlen - 1 && Char.IsLower(source[endlen - 1]))
                {
                  string lookFor = source.Substring(endlen - 1);
                  return new StringPair(lookFor, this.ti.ToUpper(lookFor));
                }
              }
            }
          }

          return null;
        }

        public int LookBack
        {
            // Fixed at 128 characters.
            get { return 128; }
        }

        public ExternalAutoCorrectOptions ExternalOptions
        {
            get { return this.externalOptions; }
        }
    }
}
