/*
 * Holds the reference statistics for language detection: per-language unigram and trigram
 * frequency tables and a ranked top-word list per language, loaded from a binary file when the
 * singleton is created. The n-gram lookups return, for one n-gram, a frequency for every language
 * in the matching table. GetWordsProbability scores words by their rank in one language's list.
 * The file has three sections in order (unigrams, trigrams, top words), each a language count
 * followed by one block per language, and reading and writing must keep that layout in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Languages;
using System.Resources;

namespace RentaZo.Common.LanguageDetection
{
    public class NGramData
    {
        /// <summary>
        /// Static initializers run in textual order, so this path is set before _instance's
        /// constructor reads it; placed below _instance it would still be null when the file is
        /// opened.
        /// </summary>
        private static string dataFilePath = Path.Combine(AppDefines.AppDataBasePath, "LangDetect.dat");

        /// <summary>
        /// Keyed by language codes already converted during loading. These initial empty
        /// dictionaries are replaced by the ones the loader creates.
        /// </summary>
        private Dictionary<string, Dictionary<Trigram, float>> trigramDataDict = new Dictionary<string, Dictionary<Trigram, float>>();
        private Dictionary<string, Dictionary<Unigram, float>> unigramDataDict = new Dictionary<string, Dictionary<Unigram, float>>();
        private Dictionary<string, List<string>> topwordsList = new Dictionary<string, List<string>>();

        #region [singleton]

        /// <summary>
        /// Created during type initialization, so a missing or unreadable data file surfaces as a
        /// TypeInitializationException when the class is first used.
        /// </summary>
        private static readonly NGramData _instance = new NGramData();

        private NGramData()
        {
            loadDataFromFile();
        }

        public static NGramData Instance
        {
            get { return _instance; }
        }

        #endregion

        #region [accessors]

        #endregion

        #region [service functions]

        /// <summary>
        /// A language counts as known only if it is in all three tables; the dictionary keys are
        /// compared exactly and case-sensitively.
        /// </summary>
        public bool IsKnownLanguage(string langCode)
        {
            return topwordsList.ContainsKey(langCode) && unigramDataDict.ContainsKey(langCode) && trigramDataDict.ContainsKey(langCode);
        }

        /// <summary>
        /// Returns null for a character that is neither a letter nor whitespace, which callers
        /// skip. Otherwise the result has one entry per language; TryGetValue leaves frequency at 0
        /// for a language without this character.
        /// </summary>
        public Dictionary<string,float> GetUnigramFrequencies(Unigram actualUnigram)
        {
            if (actualUnigram.IsProper())
            {
                var result = new Dictionary<string, float>();
                float frequency;
                foreach (KeyValuePair<string, Dictionary<Unigram, float>> dictionaryFromLangauge in unigramDataDict)
                {
                    dictionaryFromLangauge.Value.TryGetValue(actualUnigram, out frequency);
                    result.Add(dictionaryFromLangauge.Key, frequency);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Works like the unigram lookup, but only a triple of three spaces is rejected, and
        /// matching uses Trigram's equality on all three characters.
        /// </summary>
        public Dictionary<string, float> GetTrigramFrequencies(Trigram actualTrigram)
        {
            if (actualTrigram.IsProper())
            {
                var result = new Dictionary<string, float>();
                float frequency;
                foreach (KeyValuePair<string, Dictionary<Trigram, float>> dictionaryFromLangauge in trigramDataDict)
                {
                    dictionaryFromLangauge.Value.TryGetValue(actualTrigram, out frequency);
                    result.Add(dictionaryFromLangauge.Key, frequency);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// A word at index k of a list of n words earns n - k, so the first word of a 100-word list
        /// earns 100 and unlisted words earn 0. The sum is divided by the word count and by n,
        /// giving 0 to 1. For example, a first-ranked word plus an unlisted word give 100/2/100 =
        /// 0.5, and an empty sequence gives 0.
        /// </summary>
        public float GetWordsProbability(IEnumerable<string> words, string langCode)
        {
            if (words == null)
            {
                throw new ArgumentNullException("segment");
            }
            if (langCode == null)
            {
                throw new ArgumentNullException("langCode");
            }
            if (!topwordsList.ContainsKey(langCode))
            {
                throw new ArgumentException("unknown language code");
            }

            var sumLikelyhood = 0f;
            var wordCount = 0;

            foreach (var word in words)
            {
                wordCount++;

                // Only the word is lowercased, so list entries match only if they are stored in
                // lower case.
                string wordInLower = word.ToLowerInvariant();
                if (topwordsList[langCode].Contains(wordInLower))
                {
                    sumLikelyhood += topwordsList[langCode].Count - topwordsList[langCode].IndexOf(wordInLower);
                }
            }

            if (wordCount == 0)
            {
                return 0f;
            }
            return sumLikelyhood / wordCount / topwordsList[langCode].Count;
        }

        #endregion

        #region [internals]

        private void saveDataToFile()
        {
            serializeNgramDictionaries(dataFilePath, unigramDataDict, trigramDataDict, topwordsList);
        }

        /// <summary>
        /// Replaces all three tables with the dictionaries built from the file.
        /// </summary>
        private void loadDataFromFile()
        {
            deserializeNgramDictionaries(dataFilePath, out unigramDataDict, out trigramDataDict, out topwordsList);
        }

        void serializeNgramDictionaries(string filename,
             Dictionary<string, Dictionary<Unigram, float>> unigramDictionary,
             Dictionary<string, Dictionary<Trigram, float>> trigramDictionary,
             Dictionary<string, List<string>> topwordsList)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(filename)))
            {
                writer.Write(unigramDictionary.Values.Count);
                foreach (var actualLangaugeUnigramData in unigramDictionary)
                {
                    writer.Write(actualLangaugeUnigramData.Key);
                    writer.Write(actualLangaugeUnigramData.Value.Count);
                    foreach (var actualUnigramData in actualLangaugeUnigramData.Value)
                    {
                        writer.Write(actualUnigramData.Key.FirstChar);
                        writer.Write(actualUnigramData.Value);
                    }
                }
                writer.Write(trigramDictionary.Values.Count);
                foreach (var actualLangaugeTrigramData in trigramDictionary)
                {
                    writer.Write(actualLangaugeTrigramData.Key);
                    writer.Write(actualLangaugeTrigramData.Value.Count);
                    foreach (var actualTrigramData in actualLangaugeTrigramData.Value)
                    {
                        writer.Write(actualTrigramData.Key.FirstChar);
                        writer.Write(actualTrigramData.Key.SecondChar);
                        writer.Write(actualTrigramData.Key.ThirdChar);
                        writer.Write(actualTrigramData.Value);
                    }
                }
                writer.Write(topwordsList.Values.Count);
                foreach (var languageData in topwordsList)
                {
                    writer.Write(languageData.Key);
                    writer.Write(languageData.Value.Count);
                    foreach (var word in languageData.Value)
                    {
                        writer.Write(word);
                    }
                }
            }
        }

        /// <summary>
        /// Each loop also stops once the stream is exhausted, so a short file ends the sections
        /// early and leaves partial tables. A section count or string read at the very end still
        /// throws EndOfStreamException.
        /// </summary>
        void deserializeNgramDictionaries(string filename,
            out Dictionary<string, Dictionary<Unigram, float>> unigramDictionary,
            out Dictionary<string, Dictionary<Trigram, float>> trigramDictionary,
            out Dictionary<string, List<string>> topwordsList)
        {
            // Closed by the reader's using block, since disposing a BinaryReader closes its
            // stream.
            FileStream stream = File.OpenRead(filename);
            unigramDictionary = new Dictionary<string, Dictionary<Unigram, float>>();
            trigramDictionary = new Dictionary<string, Dictionary<Trigram, float>>();
            topwordsList = new Dictionary<string, List<string>>();
            using (var reader = new BinaryReader(stream))
            {
                int firstLangaugeTableSize = reader.ReadInt32();
                for (int i = 0; i < firstLangaugeTableSize && stream.Position<stream.Length; i++)
                {
                    string langauge = reader.ReadString();
                    // File codes are mapped to the program's codes before they become keys; two
                    // file codes mapping to the same code make Add throw ArgumentException.
                    string rentazoLangauge = LanguageData.GetRentaZoLangCodeFromNGramDataFileLangCode(langauge);

                    int unigramCount = reader.ReadInt32();
                    unigramDictionary.Add(rentazoLangauge, new Dictionary<Unigram, float>());
                    for (int j = 0; j < unigramCount && stream.Position<stream.Length; j++)
                    {
                        // C# evaluates arguments left to right, so the character is read before
                        // its float, matching the record order in the file.
                        unigramDictionary[rentazoLangauge].Add(new Unigram(reader.ReadChar()), reader.ReadSingle());
                    }
                }
                
                int secondLanguageTableSize = reader.ReadInt32();
                for (int i = 0; i < secondLanguageTableSize && stream.Position < stream.Length; i++)
                {
                    string langauge = reader.ReadString();
                    string rentazoLangauge = LanguageData.GetRentaZoLangCodeFromNGramDataFileLangCode(langauge);
                    int trigramCount = reader.ReadInt32();
                    trigramDictionary.Add(rentazoLangauge, new Dictionary<Trigram, float>());
                    for (int j = 0; j < trigramCount && stream.Position < stream.Length; j++)
                    {
                        // Three characters are read in order, then the float, matching each
                        // record's layout.
                        trigramDictionary[rentazoLangauge].Add(new Trigram(reader.ReadChar(), reader.ReadChar(), reader.ReadChar()), reader.ReadSingle());
                    }
                }

                int thirdLanguageTableSize = reader.ReadInt32();
                for (int i = 0; i < thirdLanguageTableSize && stream.Position < stream.Length; i++)
                {
                    string langauge = reader.ReadString();
                    string rentazoLangauge = LanguageData.GetRentaZoLangCodeFromNGramDataFileLangCode(langauge);
                    // Words keep their file order, which GetWordsProbability treats as rank.
                    topwordsList.Add(rentazoLangauge, new List<string>());
                    int wordCount = reader.ReadInt32();
                    for (int j = 0; j < wordCount && stream.Position < stream.Length; j++)
                    {
                        topwordsList[rentazoLangauge].Add(reader.ReadString());
                    }
                }
            }
        }

        #endregion
    }
}
