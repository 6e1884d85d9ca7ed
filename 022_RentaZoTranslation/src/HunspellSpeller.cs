using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using RentaZo.Common.Interfaces;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.SpellCheck;
using RentaZo.TranslationEnvironment.SpellCheck.Hunspell;

using WeCantSpell.Hunspell;

namespace RentaZo.Translation
{
    /// <summary>
    /// Spell checker works with Hunspell dictionaries.
    /// </summary>
    public class HunspellSpeller : ISpeller
    {
        #region private fields

        /// <summary>
        /// Keyed by dictionary name. A word counts as correct if any one loaded list accepts it.
        /// </summary>
        private readonly ConcurrentDictionary<string, WordList> wordLists = new ConcurrentDictionary<string, WordList>();
        private string lastWordTrimmed;
        private string lastWordPre;
        private string lastWordPost;

        #endregion

        #region public methods

        /// <summary>
        /// Initializes the Hunspell spellchecker engine.
        /// </summary>
        /// <param name="lang">ISO 639-3 language code.</param>
        /// <returns>Returns RentaZo.API.InitResult.Success, if the initialization succesful and the engine is available to use. If any error occurs, returns with InitResult.CriticalError.</returns>
        public InitResult Initialize(string lang)
        {
            // Settings are keyed by two-letter code, while lang is three-letter.
            string langCode = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(lang);
            var dictionaryNames = HunspellSettingsController.Instance.GetCheckedDictionaries(langCode);
            // Null and empty both mean that no dictionary is chosen for this language.
            if (dictionaryNames == null || dictionaryNames.Count == 0)
            {
                return InitResult.HunspellNoDictionary;
            }

            foreach (var dictionary in dictionaryNames)
            {
                string affFilePath = Path.Combine(HunspellSettingsController.DictionaryPath, dictionary + ".aff");
                string dicFilePath = Path.Combine(HunspellSettingsController.DictionaryPath, dictionary + ".dic");
                // A dictionary with either file missing is skipped; the counts below report it.
                if (File.Exists(affFilePath) && File.Exists(dicFilePath))
                {
                    WordList wordList = WordList.CreateFromFiles(dicFilePath, affFilePath);
                    // TryAdd keeps a list already loaded under this name, so calling Initialize
                    // again does not replace it.
                    wordLists.TryAdd(dictionary, wordList);
                }
            }

            if (wordLists.Count == 0)
            {
                return InitResult.HunspellAllDictionariesFailed;
            }

            // On a partial load, e.g. 3 checked and 2 found, the result is
            // SomeDictionaryFilesNotChecked, but the 2 loaded lists remain in use.
            if (wordLists.Count != dictionaryNames.Count)
            {
                return InitResult.HunspellSomeDictionariesFailed;
            }

            return InitResult.Success;
        }

        /// <summary>
        /// Checks the next word.
        /// </summary>
        /// <param name="word">Word to check.</param>
        /// <returns>Returns true if word has no spelling mistake, otherwise return false.</returns>
        public bool CheckNextWord(string word)
        {
            WordTrimmer.TrimWord(word, out var trimmedWord, out var wordPrefix, out var wordPostfix, out bool hadTrailingPeriod);

            // A word that is empty after trimming, such as punctuation only, counts as correct.
            if (trimmedWord == string.Empty)
            {
                return true;
            }

            // All-uppercase words and words containing any digit are accepted without a dictionary
            // lookup.
            if (HunspellHelper.IsAllUpperCase(trimmedWord))
            {
                return true;
            }

            if (trimmedWord.Any(char.IsNumber))
            {
                return true;
            }

            // Stored only for words that reach the dictionaries, so the parameterless
            // GetSuggestions uses the last word looked up, not the last word passed in.
            this.lastWordTrimmed = trimmedWord;
            this.lastWordPre = wordPrefix;
            this.lastWordPost = wordPostfix;

            // In hunspell, checking a word with all the punctuation stripped off is faster, but not thorough
            // enough for most spell check scenarios.  Example: "blue-green" and "bluegreen" are both correct
            // while just checking the m_Hunspell.Spell("blue"); would return true if spelled like "blueish".
            // For this reason, we will check for all possible permutations.
            // Divide it into multiple parts if it contains any dash

            // Check all divided and full words
            foreach (var wordList in this.wordLists.Values)
            {
                IReadOnlyList<string> wordsToCheck = HunspellHelper.GetWordsToCheck(trimmedWord);
                // Every part must pass in the same list; parts accepted by different lists do not
                // add up to a match.
                if (wordsToCheck.All(wordList.Check))
                {
                    return true;
                }
            }

            // Retries with the period kept, for entries whose dictionary form ends in a period,
            // e.g. "etc.".
            if (hadTrailingPeriod)
            {
                // Check the full word with period
                var wordWithPeriod = trimmedWord + ".";
                foreach (var wordList in this.wordLists.Values)
                {
                    if (wordList.Check(wordWithPeriod))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Invokes the Hunspell Suggest method on the currently checked word.
        /// </summary>
        /// <returns>List of suggestions.</returns>
        public List<string> GetSuggestions() => this.GetSuggestions(this.lastWordTrimmed, this.lastWordPre, this.lastWordPost);

        /// <summary>
        /// Invokes the Hunspell Suggest method on the inputted word.
        /// </summary>
        /// <param name="word">Word to get suggestions for.</param>
        /// <returns>List of suggestions.</returns>
        public List<string> GetSuggestions(string word)
        {
            WordTrimmer.TrimWord(word, out var trimmedWord, out var wordPrefix, out var wordPostfix, out bool hadTrailingPeriod);
            return this.GetSuggestions(trimmedWord, wordPrefix, wordPostfix);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Invokes the Hunspell Suggest method on the currently checked word with injection of its prefix and postfix.
        /// </summary>
        /// <param name="word">Trimmed word to get suggestions for.</param>
        /// <param name="wordPrefix">Word prefix to precede suggestion words.</param>
        /// <param name="wordPostfix">Word postfix to append to suggestion words.</param>
        /// <returns>List of suggestions.</returns>
        private List<string> GetSuggestions(string word, string wordPrefix, string wordPostfix)
        {
            // Returns null rather than an empty list for a null or empty word.
            if (string.IsNullOrEmpty(word))
            {
                return null;
            }

            var suggestions = new List<string>();

            // Unlike with CheckNextWord, we don't have a way to dehyphenate strings during suggestions.
            // For instance, m_Hunspell.Suggest("one-thr") returns 0 values, while m_Hunspell.Suggest("one") returns my desired values.
            // So, gather the suggestions up into a List and return the list when we're done.
            foreach (var wordList in this.wordLists.Values)
            {
                var wordSuggestions = wordList.Suggest(word);

                foreach (var suggestion in wordSuggestions)
                {
                    // The trimmed prefix and postfix are put back around each suggestion, e.g.
                    // "(teh)" gives "(the)". Duplicates across lists are dropped, and the first
                    // list's order is kept.
                    var temporarySuggestion = wordPrefix + suggestion + wordPostfix;
                    if (!suggestions.Contains(temporarySuggestion))
                    {
                        suggestions.Add(temporarySuggestion);
                    }
                }
            }

            return suggestions;
        }

        /// <summary>
        /// Uninitializes the speller engine.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        public void UnInitialize(bool disposing)
        {
            // With no lists left, words that reach the dictionaries fail and suggestions come back
            // empty until Initialize runs again.
            this.wordLists.Clear();
        }

        #endregion
    }
}
