/*
 * Guesses the language of a text from letter statistics. The text is walked twice, once as single
 * letters and once as letter triples, and for each n-gram NGramData supplies per-language
 * frequencies. These are normalised and averaged into a running probability per language.
 * calculateMostProbableLanguage then chooses between the unigram and trigram winners by how far
 * each is ahead of its runner-up. MatchesLanguage accepts a text when detection agrees with the
 * expected language, cannot judge it or gives no answer; otherwise a top-word comparison of the
 * given words decides.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.LanguageDetection
{
    public static class LanguageDetection
    {

        #region fields

        /// <summary>
        /// Caps the loop in calculateProbabilities at 2000 steps for each n-gram kind, so only the
        /// start of a long text is analysed.
        /// </summary>
        private const int ngramNbr = 2000; //We set the number of analyzed Unigrams or Trigrams
        private const float difference = 0.05f;

        #endregion

        #region builds

        #endregion

        #region public methods

        /// <summary>
        /// Null or empty text throws ArgumentNullException. Otherwise it returns a language code
        /// from the n-gram data, or null when no language scores above zero or the two statistics
        /// pick different languages with equal margins.
        /// </summary>
        public static string DetectLanguage(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // The exception is given the parameter name of the text.
                throw new ArgumentNullException("text");
            }

            return calculateMostProbableLanguage(
                calculateProbabilities<Unigram>(text),
                calculateProbabilities<Trigram>(text));
        }

        /// <summary>
        /// words must be non-empty and langCode non-empty, or ArgumentNullException is thrown.
        /// minWordNum is passed on to compareProbabilities, where fewer words than that keep the
        /// expected language.
        /// </summary>
        public static bool MatchesLanguage(string text, string[] words, string langCode, int minWordNum = 0)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }

            if (words == null || words.Length == 0)
            {
                throw new ArgumentNullException("words");
            }

            if (string.IsNullOrEmpty(langCode))
            {
                throw new ArgumentNullException("langCode");
            }

            // A hyphen as the fourth character marks a code that is reduced to its main code
            // before the lookup; a code with its hyphen at index 2 is passed on unchanged.
            if (langCode.Length > 3 && langCode[3] == '-')
            {
                langCode = Languages.LangCodeHelper.GetMainLangCode(langCode);
            }

            // A language missing from any of the three tables cannot be checked, so the text is
            // accepted.
            if (!NGramData.Instance.IsKnownLanguage(langCode))
            {
                return true;
            }

            var detectedLangCode = DetectLanguage(text);

            if (detectedLangCode == langCode)
            {
                return true;
            }

            // Null means detection gave no answer (see DetectLanguage), and the text is then
            // accepted.
            if (detectedLangCode == null)
            {
                return true;
            }

            // A tie in the top-word scores returns null, which never equals langCode, so a tie
            // gives false.
            var resultLangCode = compareProbabilities(words, detectedLangCode, langCode, minWordNum);

            if (resultLangCode == langCode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scores the words against both top-word lists and returns the higher-scoring code, or
        /// null on equal scores. With fewer words than minWordNumber it returns supposedLangCode
        /// without scoring, so three words with a minimum of five keep the expected language. The
        /// default of 0 always scores.
        /// </summary>
        private static string compareProbabilities(string[] words, string detectedLangCode, string supposedLangCode, int minWordNumber = 0)
        {
            if (detectedLangCode == null)
            {
                throw new ArgumentNullException("detectedLangCode");
            }

            if (words.Length >= minWordNumber)
            {
                var likelyhoodsBasedOnSupposedLangCode = NGramData.Instance.GetWordsProbability(words, supposedLangCode);
                var likelyhoodsBasedOnDetectedLangCode = NGramData.Instance.GetWordsProbability(words, detectedLangCode);

                if (likelyhoodsBasedOnSupposedLangCode == likelyhoodsBasedOnDetectedLangCode)
                {
                    return null;
                }

                if (likelyhoodsBasedOnSupposedLangCode > likelyhoodsBasedOnDetectedLangCode)
                {
                    return supposedLangCode;
                }

                return detectedLangCode;
            }

            return supposedLangCode;
        }

        #endregion

        #region containers

        #endregion

        #region helpers

        #region [calculation]

        /// <summary>
        /// Each winner's margin is its probability minus the runner-up's, or minus 0 when there is
        /// none. Example: unigrams give A 0.4 and B 0.3 (margin 0.1), trigrams give B 0.5 and A 0.2
        /// (margin 0.3), so B is returned. Different winners with equal margins give null.
        /// </summary>
        private static string calculateMostProbableLanguage(Dictionary<string, float> calculatedProbabilitiesByUnigrams, Dictionary<string, float> calculatedProbabilitiesByTrigrams)
        {
            var mostProbableLanguageOfUnigrams = getMostProbableLangugage(calculatedProbabilitiesByUnigrams);
            float differenceOfMostAndSecondMostProbableLanguageByUnigram = 0;
            if (mostProbableLanguageOfUnigrams != null)
            {
                differenceOfMostAndSecondMostProbableLanguageByUnigram = calculatedProbabilitiesByUnigrams[mostProbableLanguageOfUnigrams]
                - ((getSecondMostProbableLanguage(calculatedProbabilitiesByUnigrams) == null) ? 0F : calculatedProbabilitiesByUnigrams[getSecondMostProbableLanguage(calculatedProbabilitiesByUnigrams)]);
            }

            var mostProbableLanguageOfTrigrams = getMostProbableLangugage(calculatedProbabilitiesByTrigrams);
            float differenceOfMostAndSecondMostProbableLanguageByTrigram = 0;
            if (mostProbableLanguageOfTrigrams != null)
            {
                differenceOfMostAndSecondMostProbableLanguageByTrigram = calculatedProbabilitiesByTrigrams[mostProbableLanguageOfTrigrams]
                - ((getSecondMostProbableLanguage(calculatedProbabilitiesByTrigrams) == null) ? 0F : calculatedProbabilitiesByTrigrams[getSecondMostProbableLanguage(calculatedProbabilitiesByTrigrams)]);
            }

            if (mostProbableLanguageOfUnigrams == null || ((mostProbableLanguageOfUnigrams == mostProbableLanguageOfTrigrams) || differenceOfMostAndSecondMostProbableLanguageByTrigram > differenceOfMostAndSecondMostProbableLanguageByUnigram))
            {
                return mostProbableLanguageOfTrigrams;
            }

            if (mostProbableLanguageOfTrigrams == null || differenceOfMostAndSecondMostProbableLanguageByUnigram > differenceOfMostAndSecondMostProbableLanguageByTrigram)
            {
                return mostProbableLanguageOfUnigrams;
            }

            return null;
        }

        /// <summary>
        /// The scan starts from a null key with value 0, so only a strictly positive value can win.
        /// An empty dictionary or all zeros gives null, and of equal maxima the first one
        /// enumerated is kept.
        /// </summary>
        private static string getMostProbableLangugage(Dictionary<string, float> probabilities)
        {
            KeyValuePair<string, float> maxProbability = new KeyValuePair<string, float>(null, 0);

            foreach (KeyValuePair<string, float> kvp in probabilities)
            {
                if (kvp.Value > maxProbability.Value)
                {
                    maxProbability = kvp;
                }
            }
            return maxProbability.Key;
        }

        /// <summary>
        /// Takes the highest value strictly below the maximum, so entries tied with the winner are
        /// passed over. With A 0.4, B 0.4 and C 0.2 the runner-up is C, and the winner's margin is
        /// 0.2.
        /// </summary>
        private static string getSecondMostProbableLanguage(Dictionary<string, float> probabilities)
        {
            KeyValuePair<string, float> maxProbability = new KeyValuePair<string, float>(null, 0);

            if (getMostProbableLangugage(probabilities) != null)
            {
                float mostProbableValue = probabilities[getMostProbableLangugage(probabilities)];
                foreach (KeyValuePair<string, float> kvp in probabilities)
                {
                    if (kvp.Value > maxProbability.Value && kvp.Value < mostProbableValue)
                    {
                        maxProbability = kvp;
                    }
                }
            }
            return maxProbability.Key;
        }

        /// <summary>
        /// Each accepted n-gram's per-language frequencies are normalised to sum to 1 and folded
        /// into a running mean, which is then normalised again. The loop stops at the first
        /// position that yields no n-gram, or after ngramNbr steps.
        /// </summary>
        private static Dictionary<string, float> calculateProbabilities<T>(string textToAnalyse)
        {
            var dictionaryOfProbabilities = new Dictionary<string, float>();
            var dictionaryOfFrequencies = new Dictionary<string, float>();
            int gramCounter = 0;
            int lastReachedPosition = 0;
            // Held as object so that one loop serves both n-gram types. A T other than Unigram or
            // Trigram leaves it null, and the method returns an empty dictionary.
            Object nGram = null;
            if (typeof(T) == typeof(Unigram))
            {
                // The copy constructor turns a null result into an n-gram of '\0' characters, so
                // nGram is not null when the loop first checks it.
                nGram = new Unigram(getNextUnigram(gramCounter, textToAnalyse, out lastReachedPosition));
            }
            else if (typeof(T) == typeof(Trigram))
            {
                nGram = new Trigram(getNextTrigram(gramCounter, textToAnalyse, out lastReachedPosition));
            }

            while (nGram != null && gramCounter < ngramNbr)
            {
                if (typeof(T) == typeof(Unigram))
                {
                    dictionaryOfFrequencies = NGramData.Instance.GetUnigramFrequencies(nGram as Unigram);
                }
                else if (typeof(T) == typeof(Trigram))
                {
                    dictionaryOfFrequencies = NGramData.Instance.GetTrigramFrequencies(nGram as Trigram);
                }

                // Null means NGramData rejected the n-gram. The step adds nothing but still counts
                // towards ngramNbr and the averaging counter.
                if (dictionaryOfFrequencies != null)
                {
                    // Normalising first makes each n-gram contribute a distribution summing to 1,
                    // however common it is. All-zero frequencies divide 0 by 0 and give NaN, which
                    // addFrequencyToProbabilities skips.
                    smoothProbabilities(dictionaryOfFrequencies);
                    addFrequencyToProbabilities(dictionaryOfFrequencies, dictionaryOfProbabilities, gramCounter);
                    smoothProbabilities(dictionaryOfProbabilities);
                }

                gramCounter++;
                // For unigrams the search resumes one past the character just read, so each letter
                // or space is used once.
                lastReachedPosition++;
                if (typeof(T) == typeof(Unigram))
                {
                    nGram = getNextUnigram(lastReachedPosition, textToAnalyse, out lastReachedPosition);
                }
                else if (typeof(T) == typeof(Trigram))
                {
                    // Trigrams start their search at index gramCounter, so step n reads the first
                    // triple found at or after index n of the text.
                    nGram = getNextTrigram(gramCounter, textToAnalyse, out lastReachedPosition);
                }
            }
            smoothProbabilities(dictionaryOfProbabilities);
            return dictionaryOfProbabilities;
        }

        /// <summary>
        /// Divides every value by the sum, so {A 2, B 6} becomes {A 0.25, B 0.75}. It iterates over
        /// a copy so that values can be replaced during the loop; an empty dictionary is left as it
        /// is.
        /// </summary>
        private static void smoothProbabilities(Dictionary<string, float> probabilities)
        {
            var sum = getSumOfValues(probabilities);
            foreach (KeyValuePair<string, float> kvp in new Dictionary<string, float>(probabilities))
            {
                probabilities[kvp.Key] = kvp.Value / sum;
            }
        }

        /// <summary>
        /// Starting at i, skips characters that are neither letters nor a plain space and returns
        /// the first one found, in lower case, with lastPos set to its index. At the end of the
        /// text lastPos is the text length and the result is null. For "3 Ab" from 0 it skips '3'
        /// and returns the space at index 1.
        /// </summary>
        private static Unigram getNextUnigram(int i, string text, out int lastPos)
        {
            Char actual = '\0';
            Char letterData = '\0';
            int length = text.Length;

            if (i < length)
            {
                letterData = text[i];
                // Only the plain space counts, so tabs, newlines, digits and punctuation are
                // skipped.
                while (!char.IsLetter(letterData) && letterData != ' ' && i < length)
                {
                    i++;
                    if (i<length)
                        letterData = text[i];
                }
                if (i < length)
                    actual = char.ToLower(letterData);
                
            }
            lastPos = i;
            return (actual == 0 ? null : new Unigram(actual));
        }

        /// <summary>
        /// Finds three characters at or after i, each a letter or a plain space, skipping anything
        /// else between them, and lowercases them; lastPos is set to the index of the first. For
        /// "a-bc" from 0 it returns a, b, c. Null is returned when fewer than three such characters
        /// remain.
        /// </summary>
        private static Trigram getNextTrigram(int i, string text, out int lastPos)
        {
            Char first = '\0';
            Char second = '\0';
            Char third = '\0';
            Char letterData = '\0';
            int length = text.Length;

            int j = i + 1;
            int k = j + 1;

            if (i < length - 2)
            {
                letterData = text[i];
                while (!char.IsLetter(letterData) && letterData != ' ' && i < length - 2)
                {
                    i++;
                    if (i != length - 2)
                        letterData = text[i];
                }
                if (i < length - 2)
                {
                    first = char.ToLower(letterData);
                    j = i + 1;
                    letterData = text[j];
                    while (!char.IsLetter(letterData) && letterData != ' ' && j < length - 1)
                    {
                        j++;
                        if ( j < length - 1 )
                            letterData = text[j];
                    }
                    if (j < length - 1 )
                    {
                        second = char.ToLower(letterData);
                        k = j + 1;
                        letterData = text[k];
                        while (!char.IsLetter(letterData) && letterData != ' ' && k < length)
                        {
                            k++;
                            if(k < length)
                                letterData = text[k];
                        }
                        if (k < length)
                            third = char.ToLower(letterData);
                    }
                }
            }
            lastPos = i;

            // A slot still holding '\0' means the search ran out of text before filling it.
            return (first == 0 || second == 0 || third == 0 ? null : new Trigram(first, second, third));
        }

        /// <summary>
        /// With counter steps already averaged, each value p becomes (p·counter + f)/(counter + 1).
        /// For example, p 0.5 after 2 steps with f 0.2 gives (1.0 + 0.2)/3 = 0.4, and a new
        /// language starts at f/(counter + 1).
        /// </summary>
        private static void addFrequencyToProbabilities(Dictionary<string, float> actualFrequency, Dictionary<string, float> calculatedProbability, int counter)
        {
            // A language missing from this step's frequencies is averaged with zero for this step.
            foreach (var key in calculatedProbability.Keys.Where(k => !actualFrequency.ContainsKey(k)).ToList())
            {
                calculatedProbability[key] = (calculatedProbability[key] * counter) / (counter + 1);
            }
            foreach (KeyValuePair<string, float> kvp in actualFrequency)
            {
                // The key of a NaN value is present in this step, so the first loop did not decay
                // it, and that language's running value stays unchanged.
                if (float.IsNaN(kvp.Value))
                    continue;
                else if (calculatedProbability.ContainsKey(kvp.Key))
                {
                    calculatedProbability[kvp.Key] = ((calculatedProbability[kvp.Key] * counter) + kvp.Value) / (counter + 1);
                }
                else
                {
                    calculatedProbability.Add(kvp.Key, kvp.Value / (counter + 1));
                }
            }
        }

        private static float getSumOfValues(Dictionary<string, float> dictionary)
        {
            float sum = 0;
            foreach (float value in dictionary.Values)
            {
                sum += value;
            }
            return sum;
        }

        private static void removeLowerPart(Dictionary<string, float> dictionaryOfProbabilities, double lowerPart)
        {
            if (dictionaryOfProbabilities.Count > 0)
            {
                var maximumProbability = dictionaryOfProbabilities.Max(kvp => kvp.Value);
                foreach (KeyValuePair<string, float> kvp in new Dictionary<string, float>(dictionaryOfProbabilities))
                {
                    if (kvp.Value < maximumProbability * lowerPart)
                    {
                        dictionaryOfProbabilities.Remove(kvp.Key);
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
