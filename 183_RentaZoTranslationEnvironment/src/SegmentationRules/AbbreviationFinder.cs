using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    /// <summary>
    /// Holds constants and variables to use in AbbreviationFinder.
    /// </summary>
    public class AbbreviationFinder
    {
        #region Variables
        /// <summary>
        /// Paragraphs in the document the segmentation rules and abbreviation list come from.
        /// </summary>
        private List<Segment> paragraphs;
        /// <summary>
        /// A list of all abbreviation candidates. This is a dictionary, where the key is a string consisting of:
        /// the candidate and the punctuation after it, the value is a lsit of property key and value pairs (Candidate)
        /// </summary>
        private Dictionary<string, Candidate> candidatesDict;
        /// <summary>
        /// A list of candidates accpeted by the procedure. 
        /// </summary>
        private List<string> abbreviations;
        /// <summary>
        /// Score must be higher than this value to qualify as an abbreviation.
        /// </summary>
        private const double SCORE_LIMIT = 0.2;
        /// <summary>
        /// Stem must be shorter than this to be a candidate.
        /// </summary>
        private const int LENGTH_LIMIT = 6;
        /// <summary>
        /// A list of words in each paragraph.
        /// </summary>
        private List<AnalyzedSegment.Word>[] allWords;
        /// <summary>
        /// Abbreviations from list in the project.
        /// </summary>
        private string[][] existingLists;
        /// <summary>
        /// Language of paragraphs and list.
        /// </summary>
        private string languageCode;
        /// <summary>
        /// List of segmentation rules in the project.
        /// </summary>
        private List<Regex> segmentationRules;
        #endregion

        #region Properties
        /// <summary>
        /// Returns the final list of abbreviations, when the process is done.
        /// </summary>
        public List<string> Abbreviations
        {
            get
            {
                return this.abbreviations;
            }
        }
        #endregion

        /// <summary>
        /// Only the first character of a punctuation token is tested, so a token such as "?!" still
        /// qualifies through its '?'.
        /// </summary>
        private char[] endPunctuations = new char[] { '.', '!', '?' };
        /// <summary>
        /// Constructor. Takes segmentation rules, paragraphs and language code as parameters.
        /// </summary>
        /// <param name="pars">Paragraphs the procedure runs on.</param>
        /// <param name="langCode">The language code in which the procedure is run.</param>
        /// <param name="segRules">The list of segmentation rules in the project.</param>
        /// <param name="customLists">The list of abbrevaitons from lists in the project.</param>
        public AbbreviationFinder(List<Segment> pars, string langCode, List<Regex> segRules, params string[][] customLists)
        {
            this.paragraphs = pars;
            this.candidatesDict = new Dictionary<string, Candidate>();
            this.abbreviations = new List<string>();
            // allWords is indexed in step with paragraphs. countCandidatesWithoutPunctuation
            // relies on allWords[i] and paragraphs[i] describing the same text.
            this.allWords = new List<AnalyzedSegment.Word>[this.paragraphs.Count];
            this.languageCode = langCode;
            this.existingLists = customLists;
            this.segmentationRules = segRules;
            // All the work runs here, so Abbreviations is complete once the constructor returns.
            this.abbreviations = this.findAbbreviations();
        }
        /// <summary>
        /// This function contains all the subfunctions, and runs in the constructor.
        /// This way the results shoud be ready when the constructor is done.
        /// </summary>
        private List<string> findAbbreviations()
        {
            // The order matters. The later counts are only taken for keys already in
            // candidatesDict, and the scores read every count.
            this.findAllCandidates(this.paragraphs);
            this.countCandidatesWithoutPunctuation();
            this.countAtSegmentBreaks();
            this.calculateAllScores();

            List<string> abbrs = new List<string>();
            foreach (KeyValuePair<string, Candidate> pair in this.candidatesDict)
            {
                Candidate cand = pair.Value;

                // Scores lie in [0, 1) after the final normalisation in calculateScore, and the
                // limit is exclusive.
                if (cand.Score > SCORE_LIMIT)
                {
                    // Rebuilds the dictionary key. For example, "Dept" plus "." gives "Dept.".
                    abbrs.Add(cand.Word + cand.Punctuation);
                }
            }
            // Sorting afterwards - iteration over dictionary might return values in a
            // slightly different order for different PCs.
            abbrs.Sort();
            return abbrs;
        }


        /// <summary>
        /// Loops through paragraphs to find possible candidates.
        /// </summary>
        /// <param name="pars">A list of paragraphs in the project.</param>
        private void findAllCandidates(List<Segment> pars)
        {
            for (int i = 0; i < this.paragraphs.Count; i++)
            {
                this.findCandidates(paragraphs[i], i);
            }
        }

        /// <summary>
        /// Finds candidates in a paragraph and puts the new candidates into candidatesDict
        /// </summary>
        /// <param name="paragraph">The current paragraph being searched.</param>
        /// <param name="ix">Index of the paragraph.</param>
        private void findCandidates(Segment paragraph, int ix)
        {
            this.allWords[ix] = new List<AnalyzedSegment.Word>();
            this.allWords[ix].AddRange(AnalyzedSegment.BuildWords(paragraph).Words);
            AnalyzedSegment.Word[] words = this.allWords[ix].ToArray();
            int twoPunctNo = 0;
            // Walks from the last token down to index 1 and pairs each token with the one before
            // it. Index 0 is never tested as punctuation.
            for (int j = words.Length - 1; j > 0; j--)
            {
                AnalyzedSegment.Word firstWord = words[j];
                AnalyzedSegment.Word nextWord = words[j - 1];
                string paraString = paragraph.FinalView.PlainText;
                string punctuation = paraString.Substring(firstWord.Start, firstWord.Length);
                // A match needs a punctuation token that starts with '.', '!' or '?', preceded by
                // a non-punctuation word of at most 5 characters.
                if (firstWord.Punctuation &&
                    !nextWord.Punctuation &&
                    this.endPunctuations.Contains(punctuation[0]) &&
                    nextWord.Length < LENGTH_LIMIT)
                {
                    string word = paraString.Substring(nextWord.Start, nextWord.Length);
                    // Candidates already in a supplied list are never added or counted.
                    bool notAlreadyInExistingLists = this.abbrAlreadyExists(word + punctuation) == false;

                    // The first sighting creates the candidate with CountWithPunct = 1; later
                    // sightings increment it.
                    if (notAlreadyInExistingLists && !this.candidatesDict.ContainsKey(word + punctuation))
                    {
                        this.candidatesDict.Add(word + punctuation, new Candidate(word, punctuation, false, "abbr"));
                    }
                    else if (notAlreadyInExistingLists)
                    {
                        this.candidatesDict[word + punctuation].CountWithPunct++;
                    }

                    // twoPunctNo counts the word-and-punctuation pairs just matched to the right.
                    // If the tokens are [e][.][g][.], then at j = 1, twoPunctBreak = 1 + 2 = 3.
                    // The word spans from "e" to the end of "g", giving "e.g", and its punctuation
                    // is words[3], ".". This produces the multi-word candidate "e.g.".
                    if (twoPunctNo > 0)
                    {
                        int twoPunctBreak = j + (2 * twoPunctNo);
                        // The character length from the start of nextWord to the end of the last
                        // word before the closing punctuation.
                        int offset = words[twoPunctBreak - 1].Start + words[twoPunctBreak - 1].Length - nextWord.Start;
                        word = paraString.Substring(nextWord.Start, offset);
                        punctuation = paraString.Substring(words[twoPunctBreak].Start, words[twoPunctBreak].Length);

                        notAlreadyInExistingLists = this.abbrAlreadyExists(word + punctuation) == false;
                        if (notAlreadyInExistingLists && !this.candidatesDict.ContainsKey(word + punctuation))
                        {
                            this.candidatesDict.Add(word + punctuation, new Candidate(word, punctuation, true, "abbr"));
                        }
                        else if (notAlreadyInExistingLists)
                        {
                            this.candidatesDict[word + punctuation].CountWithPunct++;
                        }
                    }
                    twoPunctNo++;
                    // Skips nextWord, since it has already been used. Together with the loop step,
                    // the next iteration starts at the token before it.
                    j--;
                }
                else
                {
                    // Any token that does not match breaks the chain, so only directly adjacent
                    // pairs combine.
                    twoPunctNo = 0;
                }
            }
        }

        /// <summary>
        /// Count the instances without punctuation.
        /// </summary>
        private void countCandidatesWithoutPunctuation()
        {
            foreach (KeyValuePair<string, Candidate> pair in this.candidatesDict)
            {
                AnalyzedSegment.Word wor, nextWor;
                string parString;
                int i, j;
                for (i = 0; i < this.allWords.Length; i++)
                {
                    List<AnalyzedSegment.Word> wordList = this.allWords[i];
                    for (j = 0; j < wordList.Count; j++)
                    {
                        wor = wordList[j];
                        parString = this.paragraphs[i].FinalView.PlainText;
                        if (j != wordList.Count - 1)
                        {
                            nextWor = wordList[j + 1];
                        }
                        else
                        {
                            // A placeholder so that nextWor is assigned. The j != Count - 1 test
                            // below keeps it from being read.
                            nextWor = new AnalyzedSegment.Word();
                        }
                        var cand = pair.Value;
                        // Counts the bare word when it is not followed by the candidate's
                        // punctuation. The last word of a paragraph is never counted. The cost
                        // grows with candidates times all words.
                        if (cand.Word.Length == wor.Length &&
                            cand.Word == parString.Substring(wor.Start, wor.Length) &&
                            j != wordList.Count - 1 &&
                            cand.Punctuation != parString.Substring(nextWor.Start, nextWor.Length))
                        {
                            cand.CountNoPunct++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Count the segment broken by the candidate.
        /// </summary>
        private void countAtSegmentBreaks()
        {
            int segBreakCount = 0;
            int fakeSegBreak = 0;
            foreach (KeyValuePair<string, Candidate> pair in this.candidatesDict)
            {
                foreach (Regex rule in this.segmentationRules)
                {
                    // Puts the escaped candidate into the rule's "(…())" group, so the regex only
                    // matches where this candidate would end a segment under that rule.
                    string newRule = replaceRegex(pair.Key, rule.ToString());
                    Regex reg = new Regex(newRule);
                    // Rules that contain escaped parentheses count as fake breaks; all other rules
                    // count as real breaks.
                    bool isRealSegBreak = this.isRealSegmentBreak(newRule);
                    foreach (Segment par in this.paragraphs)
                    {
                        MatchCollection matches = reg.Matches(par.FinalView.PlainText);
                        if (isRealSegBreak)
                        {
                            segBreakCount += matches.Count;
                        }
                        else
                        {
                            fakeSegBreak += matches.Count;
                        }
                    }
                }
                var cand = pair.Value;
                cand.CountAtSegBreak = segBreakCount;
                cand.CountAtFakeSegBreak = fakeSegBreak;
                // This can go negative when rule matches outnumber sightings. calculateScore never
                // reads it.
                cand.CountAtNonSegBreak = cand.CountWithPunct - segBreakCount - fakeSegBreak;
                // The totals are per candidate and start again at zero for the next key.
                segBreakCount = 0;
                fakeSegBreak = 0;
            }
        }

        /// <summary>
        /// Check if the rule is one that would break a real segment,
        /// i.e. does not contain a rule with parantheses, or not.
        /// </summary>
        /// <param name="rule">The segmentation rule we are checking if it is a real one. </param>
        /// <returns>Boolean whether it is real or not.</returns>
        private bool isRealSegmentBreak(string rule)
        {
            // Matches the literal text \( or \) in the rule's source, that is, escaped
            // parentheses.
            string parRegex = @"\\\(|\\\)";
            Regex reg = new Regex(parRegex);
            MatchCollection matches = reg.Matches(rule);
            if (matches.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Put the current abbreviation into the rule, in preparation of a regex.
        /// </summary>
        /// <param name="abbr">Current abbreviation candidate we are testing.</param>
        /// <param name="regex">Current rule that contains (.*() ).</param>
        private string replaceRegex(string abbr, string regex)
        {
            // \b anchors the candidate at a word start, so "Dr." does not match inside "XDr.".
            string abbreviat = @"\b" + this.replaceAbbrPunct(abbr);
            // Every rule must contain a "(…())" group, because matches[0] is read unconditionally.
            // The greedy .* extends to the last "())" in the rule.
            Regex reg = new Regex(@"\(.*\(\)\)");
            MatchCollection matches = reg.Matches(regex); // Take the special characters from the regex
            string newRegex = regex.Replace(matches[0].ToString(), "(" + abbreviat + ")");
            return newRegex;
        }

        /// <summary>
        /// Replace the punctuations in the abbreviation, so it doesn't break the rule.
        /// </summary>
        /// <param name="abbr">Current abbreviation candidate we are testing.</param>
        /// <returns>A new abbreviation with replaced punctuation marks.</returns>
        private string replaceAbbrPunct(string abbr)
        {
            string about = abbr;
            // Escapes these regex metacharacters. For example, "e.g." becomes "e\.g\.".
            string[] punctMarks = new string[] { "+", "-", ".", "?", "!", "*", ":", ",", ";", "$", ")", "(", "}", "{", "[", "]" };
            foreach (string x in punctMarks)
            {
                about = about.Replace(x, @"\" + x);
            }
            return about;
        }

        /// <summary>
        /// Run through the candidates and calculate all the scores.
        /// </summary>
        private void calculateAllScores()
        {
            foreach (Candidate cand in this.candidatesDict.Values)
            {
                cand.Score = this.calculateScore(cand);
            }
        }

        /// <summary>
        /// Count the score of a candidate.
        /// </summary>
        /// <param name="cand">The current candidate.</param>
        /// <returns>The score of the candidate.</returns>
        private double calculateScore(Candidate cand)
        {
            double score = 1;
            // Single letters are always rejected, whatever their counts.
            if (cand.Word.Length == 1)
            {
                return 0;
            }

            // A candidate that matched no segmentation rule at all is rejected.
            if (cand.CountAtSegBreak + cand.CountAtFakeSegBreak == 0)
            {
                return 0;
            }

            if (this.hasNumber(cand.Word))
            {
                return 0;
            }

            // A single sighting is only enough for a multi-word candidate.
            if (cand.CountWithPunct == 1 && !cand.MultiWord)
            {
                return 0;
            }

            // A word seen bare at least as often as with its punctuation is rejected.
            if (cand.CountWithPunct <= cand.CountNoPunct)
            {
                return 0;
            }

            // For example, take "Dept." seen 4 times with punctuation, 0 times bare, at 1 real and
            // 3 fake breaks. Then positive = 8 + 1 = 9, negative = 1 + 4 = 5, and the raw score is
            // 1.8. Normalised, this is 1.8 / 2.8 ≈ 0.64, which is accepted.
            double positive = 0;
            positive += cand.CountWithPunct * 2;
            // 3.0 keeps this division from becoming integer division.
            positive += cand.CountAtFakeSegBreak / 3.0;
            if (cand.MultiWord)
            {
                positive += cand.CountWithPunct;
            }

            double negative = 0;
            negative += 5 * cand.CountNoPunct;
            negative += cand.CountAtSegBreak;
            // Punctuation other than "." is penalised unless the candidate was seen at least 3
            // times with it.
            if (cand.Punctuation != "." && cand.CountWithPunct < 3)
            {
                negative += 3;
            }

            if (cand.Word.Length > 3)
            {
                negative += cand.Word.Length;
            }

            // With nothing counted against the candidate, the positive total is used as it stands.
            if (negative > 0.0)
            {
                score = positive / negative;
            }
            else
            {
                score = positive;
            }
            // Maps a raw score in [0, ∞) onto [0, 1). For example, a raw score of 1 becomes 0.5.
            score /= 1 + score;
            return score;
        }

        /// <summary>
        /// Checks whether the abbreviation is already in any of the supplied lists.
        /// </summary>
        /// <param name="cand">The candidate string.</param>
        /// <returns>True if any of the lists contains the candidate.</returns>
        private bool abbrAlreadyExists(string cand)
        {
            foreach (string[] existingList in this.existingLists)
            {
                // This is an exact, case-sensitive match of word plus punctuation.
                if (existingList.Contains(cand))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if a candidate has a number in it. We don't want any such abbreviations.
        /// (Searching with \bnumber\b in SDL Editor didn't work).
        /// </summary>
        /// <param name="cand">Candidate</param>
        private bool hasNumber(string cand)
        {
            string str = cand;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                // char.IsNumber accepts any Unicode numeric character, not only 0 to 9.
                if (char.IsNumber(c))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Candidate represents an abbreviation candidate. It holds all the data we acquire on abbreviations.
        /// </summary>
        private class Candidate
        {
            /// <summary>
            /// Gets the word part of a candidate, e.g. for Mo. the word would be Mo.
            /// </summary>
            public string Word
            {
                get;
                private set;
            }
            /// <summary>
            /// Gets the punctuation of a candidate, e.g. for Mo. the punct. would be .
            /// </summary>
            public string Punctuation
            {
                get;
                private set;
            }
            /// <summary>
            /// Gets or sets the score of a candidate.
            /// </summary>
            public double Score
            {
                get;
                set;
            }
            /// <summary>
            /// Gets the list name, useless by now.
            /// </summary>
            public string ListName
            {
                get;
                private set;
            }
            /// <summary>
            /// Gets or sets the count of the candidate with a punctuation.
            /// </summary>
            public int CountWithPunct
            {
                get;
                set;
            }
            /// <summary>
            /// Gets or sets the count of the candidate without a punctuation.
            /// </summary>
            public int CountNoPunct
            {
                get;
                set;
            }
            /// <summary>
            /// Gets or sets the count of the candidate at a segment break.
            /// </summary>
            public int CountAtSegBreak
            {
                get;
                set;
            }
            /// <summary>
            /// Gets or sets the count of the candidate not at a segment break. Useless by now, and has been so for some time.
            /// </summary>
            public int CountAtNonSegBreak
            {
                get;
                set;
            }
            /// <summary>
            /// Gets or sets the count of the candidate at a fake segment break.
            /// </summary>
            public int CountAtFakeSegBreak
            {
                get;
                set;
            }
            /// <summary>
            /// Gets if the candidate consists of 2 words.
            /// </summary>
            public bool MultiWord
            {
                get;
                private set;
            }
            /// <summary>
            /// Constructor for the nested class Candidate.
            /// </summary>
            public Candidate(string word, string punctuation, bool multiword, string listName)
            {
                // Word excludes the final punctuation but keeps inner punctuation: "Mo" for "Mo.",
                // and "e.g" for "e.g.".
                this.Word = word;
                this.Punctuation = punctuation;
                this.Score = 0;
                this.ListName = listName;
                this.MultiWord = multiword;
                this.CountNoPunct = 0;
                // The count starts at 1 because a candidate is only created on its first sighting.
                this.CountWithPunct = 1;
                this.CountAtSegBreak = 0;
                this.CountAtNonSegBreak = 0;
                this.CountAtFakeSegBreak = 0;
            }

            /// <summary>
            /// Function to compare two abbreviation candidates for sorting in descending order.
            /// </summary>
            public static int CompareCandidates(Candidate x, Candidate y)
            {
                if (x == null && y != null)
                {
                    return -1;
                }
                if (x != null && y == null)
                {
                    return 1;
                }
                // Orders by higher Score first, then higher CountWithPunct, then Word using
                // culture-sensitive CompareTo.
                if (x.Score > y.Score)
                {
                    return -1;
                }
                else if (x.Score < y.Score)
                {
                    return 1;
                }
                else
                {
                    if (x.CountWithPunct > y.CountWithPunct)
                    {
                        return -1;
                    }
                    else if (x.CountWithPunct < y.CountWithPunct)
                    {
                        return 1;
                    }
                    else
                    {
                        return x.Word.CompareTo(y.Word);
                    }
                }
            }
        }
    }
}
