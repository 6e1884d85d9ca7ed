/*
 * Checks spelling against one or more Hunspell dictionaries. Initialize loads the native library
 * if needed and opens a wrapper for each checked dictionary whose .aff and .dic files both exist
 * under the common application data folder. CheckNextWord trims leading and trailing punctuation
 * and applies the all-uppercase and digit ignore settings. It accepts a word when any single
 * dictionary accepts every part split on colon, slash and no-break space, retrying once with a
 * trailing period. It remembers the last checked word and its punctuation, so GetSuggestions can
 * wrap suggestions the same way, and UnInitialize disposes every wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RentaZo.Common;
using RentaZo.Common.Application;

using RentaZo.Common.Interfaces;

using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;
using CharType = RentaZo.CoreStructures.CharType;
namespace RentaZo.Translation.Legacy
{
   public class HunspellSpeller : ISpeller
    {
        /// <summary>
        /// These three fields hold the last word that reached the dictionary check and the
        /// punctuation trimmed from its front and back; words accepted early (empty or ignored)
        /// leave them unchanged.
        /// </summary>
        string lastWordTrimmed;
        string lastWordPre;
        string lastWordPost;

        /// <summary>
        /// Initialize appends to this list, so calling it again without UnInitialize keeps the
        /// earlier wrappers.
        /// </summary>
        List<HunSpellWrapper> wrappers;

        public HunspellSpeller()
        { 
            wrappers = new List<HunSpellWrapper>();
        }

        /// <summary>
        /// Returns HunspellEngineNotFound when the native library cannot be loaded and
        /// HunspellNoDictionary when no dictionary is checked for the language. It returns
        /// HunspellAllDictionariesFailed when the list holds no wrapper at all,
        /// HunspellSomeDictionariesFailed when fewer wrappers were opened than dictionaries
        /// checked, and Success otherwise.
        /// </summary>
        public InitResult Initialize(string lang)
        {
            //base dir for the hunspell library
            string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) 
                + "\\RentaZo\\Spelling\\Hunspell\\";

            if (!HunSpellWrapper.IsLibraryLoaded())
            {
                HunSpellWrapper.LoadLibrary();
            }

            if (!HunSpellWrapper.IsLibraryLoaded())
                return InitResult.HunspellEngineNotFound;

            //hunspell language
            LanguageCodeMapper.GetHunspellFromIsoCode3Letter(lang);


            //iso language
            string isoLang = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(lang);

            //get checked dictionaries -- one in iso format
            List<string> checkedDics = HunspellSettingsController.Instance.GetCheckedDictionaries(isoLang);

            if (checkedDics == null || checkedDics.Count == 0)
            {
                //no dictionaries for hunspell
                return InitResult.HunspellNoDictionary;
            }

            // Only wrappers added by this call are compared with the checked count. With three
            // dictionaries checked and two opened, the result is HunspellSomeDictionariesFailed.
            int startCount = wrappers.Count;
            foreach (string oneDic in checkedDics)
            {
                //affixfile
                string affFile = baseDir + oneDic + ".aff";
                string dicFile = baseDir + oneDic + ".dic";

                // A dictionary missing either file is skipped silently and counted only through
                // the final comparison; CreateWrapper receives just the dictionary name.
                if (File.Exists(affFile) && File.Exists(dicFile))
                {
                    //create wrapper
                    HunSpellWrapper newWrapper = HunSpellWrapper.CreateWrapper(oneDic);
                    if (newWrapper != null)
                    {
                        wrappers.Add(newWrapper);
                    }
                }
            }

            if (wrappers.Count == 0)
            {
                return InitResult.HunspellAllDictionariesFailed;
            }

            if (wrappers.Count - startCount != checkedDics.Count)
            {
                return InitResult.HunspellSomeDictionariesFailed;
            }

            return InitResult.Success;
        }

        

        /// <summary>
        /// Moves leading pre-punctuation characters into pre and trailing post-punctuation
        /// characters into post, keeping their order. lastWasPeriod reflects only the innermost
        /// trailing character removed. If '.' counts as post-punctuation, "word." gives "word",
        /// post "." and true; an empty word gives empty parts and false.
        /// </summary>
        void trimWord( string word,
            out string trimmed, out string pre, out string post, out bool lastWasPeriod )
        {
            trimmed = word;

            pre = "";
            post = "";

            while ( trimmed.Length > 0 && CharType.IsPrePunctuation( trimmed[ 0 ] ) )
            {
                pre += trimmed[ 0 ];
                trimmed = trimmed.Substring( 1 );
            }

            lastWasPeriod = false;
            while ( trimmed.Length > 0 && CharType.IsPostPunctuation( trimmed[ trimmed.Length - 1 ] ) )
            {
                post = trimmed[ trimmed.Length - 1 ] + post;

                lastWasPeriod = trimmed[ trimmed.Length - 1] == '.';

                trimmed = trimmed.Substring( 0, trimmed.Length - 1 );
            }
        }

        /// <summary>
        /// gets the trimmed word fordict check. For instance xxx. with tryWithPeriod=true
        /// </summary>
        public void GetTrimmedWord(string word, out string trimmedWord, out bool tryWithPeriod)
        {
            // do nothing with these, except tryWithPeriod
            string pre, post;
            trimWord( word,
                out trimmedWord, out pre, out post, out tryWithPeriod );
        }

        /// <summary>
        /// Returns true without consulting any dictionary for words that are empty after trimming
        /// and for words skipped by the ignore settings.
        /// </summary>
        public bool CheckNextWord( string word )
        {
            string trimmed, pre, post;
            bool lastWasPeriod;
            trimWord( word, out trimmed, out pre, out post, out lastWasPeriod );

            // we do not want to spell check empty words. 
            // we consider them spelled correctly to get a quicker response
            if ( trimmed == "" )
                return true;

            // ignore all upercase
            if ( HunspellSettingsController.Instance.IgnoreAllUpperCase )
            {
                int upperCount = 0;
                int lowerCount = 0;
                foreach ( char c in trimmed )
                {
                    if ( Char.IsUpper( c ) )
                        upperCount++;
                    if ( Char.IsLower( c ) )
                        lowerCount++;
                }

                // A word counts as all uppercase when it has at least one uppercase letter and no
                // lowercase ones, so "NATO2" is ignored but "123" is not.
                if ( upperCount > 0 && lowerCount == 0 )
                    return true;
            }

            // ignore numbers
            if ( HunspellSettingsController.Instance.IgnoreWordsWithNumbers )
            {
                bool contains = false;
                foreach ( char c in trimmed )
                {
                    if ( Char.IsNumber( c ) )
                    {
                        contains = true;
                        break;
                    }
                }

                if ( contains )
                    return true;
            }

            lastWordTrimmed = trimmed;
            lastWordPre = pre;
            lastWordPost = post;

            //finally -- check things using hunspell



            foreach ( HunSpellWrapper oneWrapper in wrappers )
            {
                //check the word
                string[] words = trimmed.Split(new char[] { ':', '/', '\u00A0' });

                bool isSpelledCorrect = true;
                foreach (string oneOfTheWords in words)
                {
                    if (oneOfTheWords.Length == 0)
                        continue;

                    if (!oneWrapper.IsWordSpelledCorrect(oneOfTheWords))
                    {
                        isSpelledCorrect = false;
                        break;
                    }
                }

                if (isSpelledCorrect)
                    return true;
            }

            // The period retry checks the whole trimmed word plus "." without splitting it, so a
            // dictionary entry such as an abbreviation ending in a period is accepted.
            if (lastWasPeriod)
            {
                string word2 = trimmed + ".";

                foreach (HunSpellWrapper oneWrapper in wrappers)
                {
                    if (oneWrapper.IsWordSpelledCorrect(word2))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when no word has reached the dictionary check. Otherwise it merges each
        /// dictionary's suggestions in wrapper order, re-wraps them in the remembered punctuation
        /// and drops duplicates. After checking "(teh,", a suggestion "the" becomes "(the,".
        /// </summary>
        public List<string> GetSuggestions()
        {
            if (String.IsNullOrEmpty(lastWordTrimmed))
                return null;

            List<string> outList = new List<string>();

            foreach (HunSpellWrapper oneWrapper in wrappers)
            {
                List<string> localSuggestions = oneWrapper.GetSuggestions(lastWordTrimmed);

                foreach (string suggestion in localSuggestions)
                {
                    string suggestion2 = lastWordPre + suggestion + lastWordPost;
                    if (!outList.Contains(suggestion2))
                    {
                        outList.Add(suggestion2);
                    }
                }
            }

            return outList; 
        }

        /// <summary>
        /// Disposes wrappers from last to first, removing each one from the list before disposing
        /// it; the speller can then be initialized again.
        /// </summary>
        public void UnInitialize(bool disposing)
        {
            while (wrappers.Count > 0) 
            {
                HunSpellWrapper oneWrapper = wrappers[wrappers.Count - 1];
                wrappers.RemoveAt(wrappers.Count - 1);

                oneWrapper.Dispose();
            }
        }
    }
}
