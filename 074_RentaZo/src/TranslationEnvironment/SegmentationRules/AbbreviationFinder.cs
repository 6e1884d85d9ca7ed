using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
	/// <summary>
	/// Finds the abbreviation candidates in a document and keeps those with a high enough score.
	/// </summary>
	public class AbbreviationFinder
	{
		class Candidate
		{
			///<summary>Gets or sets the candidate.</summary>
			public string Word { get; private set; }

			/// <summary>
			/// Gets or sets the punctuation of the candicate.
			/// e.g.: '.' or '!' or '?' or '. '
			/// </summary>
			public string Punctuation { get; private set; }

			/// <summary>
			/// Gets or sets the score of the candidate
			/// </summary>
			public double Score { get; set; }

			/// <summary>
			/// Gets or sets the name of the list that the actual candidate is in
			/// latin2, latin1, etc.
			/// </summary>
			public string ListName { get; private set; }

			/// <summary>
			/// Gets or sets how many times do a candidate and its punctuations occur in the text together
			/// </summary>
			public int CountWithPunct { get; set; }

			/// <summary>
			/// Gets or sets how many times do a candidate occur in the text without its punctuation
			/// </summary>
			public int CountNoPunct { get; set; }

			/// <summary>
			/// Gets or sets how many times does a candidate and its punctuation occur in the text
			/// at a real segment break by the segmentation rules.
			/// </summary>
			public int CountAtSegBreak { get; set; }

			/// <summary>
			/// Gets or sets how many times a candidate is not at the end of the segment in the whole text.
			/// </summary>
			public int CountAtNonSegBreak { get; set; }

			/// <summary>
			/// Gets or sets how many times does a candidate and its punctuation occur in the text, at the end of a segment but
			/// this end is no segment end by the segmentation rules
			/// eg: Mr. Sandler |went| out for lunch.
			/// "Mr." is not the end of a segment although it is ended by a "." which "eats up" the space after it. While it is
			/// at the end the segment by the standard segmentation rule it is not at the end of the segment in a real sense
			/// </summary>
			public int CountAtFakeSegBreak { get; set; }

			/// <summary>
			/// Gets or sets whether the abbreviation is a Multi word abbreviation
			/// </summary>
			public bool MultiWord { get; private set; }

			public Candidate(string word, string punctuation, bool multiword, string listName)
			{
				Word = word;
				Punctuation = punctuation;
				Score = 0.0;
				ListName = listName;
				MultiWord = multiword;
				CountNoPunct = 0;
				// A candidate is created on its first sighting with punctuation, so CountWithPunct
				// starts at 1.
				CountWithPunct = 1;
				CountAtSegBreak = 0;
				CountAtNonSegBreak = 0;
				CountAtFakeSegBreak = 0;
			}

			///<summary>
			///Compares two candidates.
			///</summary>
			///<param name="x">The first candidate</param>
			///<param name="y">The second candidate</param>
			///<returns>
			///1, if x is greater than y<br/>
			///-1, if x is less than y<br/>
			///0, otherwise</returns>
			public static int CompareCandidates(Candidate x, Candidate y)
			{
				if (x == null && y != null)
				{
					return -1;
				}
				else if (x != null && y == null)
				{
					return 1;
				}

				// the score determines greater and less
				if (x.Score > y.Score)
				{
					// Sorting with this comparer puts higher scores first, then higher
					// frequencies, then words in ordinal order.
					return -1;
				}
				else if (x.Score < y.Score)
				{
					return 1;
				}
				// the bigger frequency determines greater
				else if (x.CountWithPunct > y.CountWithPunct)
				{
					return -1;
				}
				else if (x.CountWithPunct < y.CountWithPunct)
				{
					return 1;
				}
				else
				{
					// same scores, same frquencies, compare the candidates
					return x.Word.CompareTo(y.Word);
				}

			}

		}
		private List<Segment> paragraphs;
		private Dictionary<string, Candidate> candidatesDict;
		private List<string> abbreviations;



		/// <summary>
		/// Only candidates with a score strictly above 0.2 are kept.
		/// </summary>
		private const double SCORE_LIMIT = 0.2;	// candidates smaller than this are not abbreviations
		private const int LENGTH_LIMIT = 6;		// longer words are not abbreviations

		///<summary>Gets the abbreviation canidates, sorted alphabetically</summary>
		public List<string> Abbreviations
		{
			get { return abbreviations; }
		}

		private char[] endPunctuations = new char[] { '.', '!', '?' };
		private List<RentaZo.CoreStructures.AnalyzedSegment.Word>[] allWords;
		private string[][] existingLists;
		private string languageCode;
		private List<Regex> segmentationRules;

		///<summary>Initializes a new Abbreviaion Finder</summary>
		///<param name="pars">The Segments to find the abbreviations in.</param>
		///<param name="langCode">The language code.</param>
		///<param name="segRules">The regexes for segmentation.</param>
		///<param name="customLists">The existing abbreviation lists.</param>
		public AbbreviationFinder(List<Segment> pars, string langCode, List<Regex> segRules, params string[][] customLists)
		{
			paragraphs = pars;

			candidatesDict = new Dictionary<string, Candidate>();
			abbreviations = new List<string>();

			allWords = new List<CoreStructures.AnalyzedSegment.Word>[paragraphs.Count];
			languageCode = langCode;
			existingLists = customLists;
			this.segmentationRules = segRules;
			// All the work runs in the constructor, so Abbreviations is ready as soon as the
			// object exists.
			abbreviations = findAbbreviations();
		}

		///<summary>Creates an abbreviation list from the document.</summary>
		///<returns>An abbreviation list from the document.</returns>
		private List<string> findAbbreviations()
		{
			// find all candidate phrases (not just one-word ones)
			findAllCandidates(paragraphs);

			// count the candidates on their own without their punctuation
			countCandidatesWithoutPunctuation();

			// count how many times the candidates occur at segemnt breaks
			// and how many times at not segment breaks
			countAtSegmentBreaks();

			// calculate scores for candidates
			calculateAllScores();

			// keep only the candidates with score above the given limit
			List<string> result = new List<string>();
			foreach (KeyValuePair<string, Candidate> kvp in candidatesDict)
			{
				Candidate cand = kvp.Value;
				// The dictionary key and the returned entry are the word followed by its
				// punctuation, e.g. "Dr" and "." give "Dr.".
				if (cand.Score > SCORE_LIMIT)
				{
					result.Add(cand.Word + cand.Punctuation);
				}
			}
			result.Sort();
			return result;
		}

		/// <summary>
		/// Finds all possible candidates for abbreviations in the document.
		/// </summary>
		/// <param name="pars">The paragraphs where the candidates may appear.</param>
		private void findAllCandidates(List<Segment> pars)
		{
			for (int i = 0; i < paragraphs.Count; i++)
			{
				findCandidates(paragraphs[i], i);
			}
		}

		/// <summary>
		/// Finds the candidates in a Segment.
		/// </summary>
		/// <param name="paragraph">The Segment we search in.</param>
		private void findCandidates(Segment paragraph, int ix)
		{
			allWords[ix] = new List<CoreStructures.AnalyzedSegment.Word>();
			allWords[ix].AddRange(CoreStructures.AnalyzedSegment.BuildWords((SegmentFinalView)paragraph).Words);
			CoreStructures.AnalyzedSegment.Word[] words = allWords[ix].ToArray();

			int sequence = 0;

			string wholeSegm;
			// Words are walked from the end; i stops at 1 because each step pairs a word with the
			// one before it.
			for (int i = words.Length - 1; i > 0; i--)
			{
				CoreStructures.AnalyzedSegment.Word curWord = words[i];
				CoreStructures.AnalyzedSegment.Word prevWord = words[i - 1];
				wholeSegm = paragraph.FinalView.PlainText;
				string curWordString = wholeSegm.Substring(curWord.Start, curWord.Length);
				// A pair counts only when the current word is punctuation opening with '.', '!' or
				// '?' and the previous word is a non-punctuation word shorter than 6 characters;
				// anything else breaks a running sequence.
				if (!curWord.Punctuation || prevWord.Punctuation || !endPunctuations.Contains(curWordString[0]) || prevWord.Length >= LENGTH_LIMIT)
				{

					//If there is no sequence, this list counts the determets only
					sequence = 0;
					continue;
				}
				//X.  				-	cand is just the words before
				//Dr...				-	cand is the words before, with punctuation
				string cand = wholeSegm.Substring(prevWord.Start, prevWord.Length);
				// Entries already in one of the existing lists are neither added nor counted.
				bool alreadyInList = abbrAlreadyExists(cand + curWordString);
				if (!alreadyInList && !candidatesDict.ContainsKey(cand + curWordString))
				{
					candidatesDict.Add(cand + curWordString, new Candidate(cand, curWordString, false, "abbr"));
				}
				else if (!alreadyInList)
				{
					candidatesDict[cand + curWordString].CountWithPunct++;
				}

				//X. Y. Z.			-	cand is more words
				//Dr... Phil...		-	cand is another type
				if (sequence > 0)
				{
					//curword is the end of this abbreviation entry
					int prevWordIx = i + 2 * sequence;
					// prevWordIx points back to the punctuation that closed the sequence; e.g. in
					// "X. Y." with sequence 1, cand spans "X. Y" and curWordString is the final
					// ".".
					int len = (words[prevWordIx - 1].Start + words[prevWordIx - 1].Length) - prevWord.Start;
					cand = wholeSegm.Substring(prevWord.Start, len);
					curWordString = wholeSegm.Substring(words[prevWordIx].Start, words[prevWordIx].Length);
					alreadyInList = abbrAlreadyExists(cand + curWordString);
					if (!alreadyInList && !candidatesDict.ContainsKey(cand + curWordString))
					{
						candidatesDict.Add(cand + curWordString, new Candidate(cand, curWordString, true, "abbr"));
					}
					else if (!alreadyInList)
					{
						candidatesDict[cand + curWordString].CountWithPunct++;
					}

				}
				sequence++;
				// The extra decrement skips the word just used as prevWord, so consecutive
				// abbreviations are read in steps of two.
				i--;

			}

		}

		///<summary>
		/// Calculate the number of occurences of each candidate without the punctuation
		///</summary>
		private void countCandidatesWithoutPunctuation()
		{
			Candidate cand;
			CoreStructures.AnalyzedSegment.Word curWord;
			CoreStructures.AnalyzedSegment.Word nextWord;
			string wholeSegm;
			foreach (KeyValuePair<string, Candidate> kvp in candidatesDict)
			{
				for (int segmIx = 0; segmIx < allWords.Length; segmIx++)
				{
					List<CoreStructures.AnalyzedSegment.Word> curWords = allWords[segmIx];
					for (int i = 0; i < curWords.Count; i++)
					{
						curWord = curWords[i];
						wholeSegm = paragraphs[segmIx].FinalView.PlainText;
						if (i != curWords.Count - 1)
						{
							nextWord = curWords[i + 1];
						}
						else
						{
							nextWord = default(CoreStructures.AnalyzedSegment.Word);
						}
						cand = kvp.Value;
						// This counts the bare word when it is not followed by its own
						// punctuation; the last word of a segment is never counted.
						if (cand.Word.Length == curWord.Length &&
							cand.Word == wholeSegm.Substring(curWord.Start, curWord.Length) &&
							i != curWords.Count - 1 &&
							cand.Punctuation != (wholeSegm.Substring(nextWord.Start, nextWord.Length)))
						{
							//Determine if the abbreviations without punctuation exists in text
							cand.CountNoPunct++;
						}
					}
				}
			}
		}

		///<summary>
		/// Determines the segmentation breaks from the regexes given.
		///</summary>
		private void countAtSegmentBreaks()
		{
			int countWithBreak = 0;
			int countWithoutBreak = 0;
			MatchCollection matches;
			foreach (KeyValuePair<string, Candidate> kvp in candidatesDict)
			{
				foreach (Regex r in segmentationRules)
				{
					// Each rule has its abbreviation slot replaced by this candidate, then is
					// matched against every paragraph.
					string finalRegex = replaceRegex(kvp.Key, r.ToString());
					Regex regLatin2 = new Regex(finalRegex);
					bool isRealSegmentBreak = this.isRealSegmentBreak(finalRegex);
					foreach (Segment par in paragraphs)
					{
						matches = regLatin2.Matches(par.FinalView.PlainText);
						if (isRealSegmentBreak)
						{
							countWithBreak += matches.Count;
						}
						else
						{
							countWithoutBreak += matches.Count;
						}
					}

				}
				Candidate cand = kvp.Value;
				cand.CountAtSegBreak = countWithBreak;
				cand.CountAtFakeSegBreak = countWithoutBreak;
				// Matches beyond the punctuated count can make this negative; the value is not
				// used in scoring.
				cand.CountAtNonSegBreak = cand.CountWithPunct - countWithBreak - countWithoutBreak;
				// The counters are shared across candidates and must be reset after each one.
				countWithBreak = 0;
				countWithoutBreak = 0;
			}
		}

		/// <summary>
		/// Determines if a break is a real segment break, not a fake one.
		/// </summary>
		/// <param name="rule">The regex we determine</param>
		/// <returns>a bool indicating whether a break is a real segment break (true) or not (false)</returns>
		private bool isRealSegmentBreak(string rule)
		{
			// If the regular rule we want to check contains a backslash before '(' or ')' it means, that it was
			// a <BEFOREBREAK> or <AFTERBREAK> and the break is not a real segment break.
			string pattern = @"\\\(|\\\)";
			Regex reg = new Regex(pattern);
			MatchCollection matches = reg.Matches(rule);
			if (matches.Count > 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Replace the '<ABBREVIATION>' tag to the required regex expression
		/// </summary>
		/// <param name="abbr">The abbreviation we search for</param>
		/// <param name="regex">The regex we check</param>
		/// <returns>The regex using the actual abbreviation</returns>
		private string replaceRegex(string abbr, string regex)
		{
			string abbrEscaped = @"\b" + replaceAbbrPunct(abbr);
			// The rule text must contain a group matching "(...())"; otherwise matches[0] throws.
			MatchCollection matches = new Regex(@"\(.*\(\)\)").Matches(regex);
			string replacedRegex = regex.Replace(matches[0].ToString(), "(" + abbrEscaped + ")");
			return replacedRegex;
		}

		///<summary>Changes special punctuation chracters from an abbreviation to their container with \' notation</summary>
		///<param name="abbr">The abbreviation to examine</param>
		///<returns>The abbreviation containing the punctuation with the \' notation</returns>
		private string replaceAbbrPunct(string abbr)
		{
			string newAbbr = abbr;
			string[] chars = new string[] { "+", "-", ".", "?", "!", "*", ":", ",", ";", "$", ")", "(", "}", "{", "[", "]" };
			foreach (string sp in chars)
			{
				// Each listed character is escaped so the abbreviation matches literally inside
				// the generated regex.
				newAbbr = newAbbr.Replace(sp, @"\" + sp);
			}
			return newAbbr;
		}

		/// <summary>
		/// Calculates scores for all candidates.
		/// </summary>
		private void calculateAllScores()
		{
			foreach (Candidate cand in candidatesDict.Values)
			{
				cand.Score = calculateScore(cand);
			}
		}

		/// <summary>
		/// Rates a candidate in terms of score.
		/// </summary>
		/// <param name="cand">The candidate to be rated.</param>
		/// <returns>The score of the candidate.</returns>
		private double calculateScore(Candidate cand)
		{
			double result = 1.0;

			//hungarian single words can be in the list:

			if (cand.Word.Length == 1)
			{
				return 0;
			}
			// A candidate never found at a segment break by any rule scores 0.
			if ((cand.CountAtSegBreak + cand.CountAtFakeSegBreak) == 0)
			{
				return 0;
			}

			if (hasNumber(cand.Word))
			{
				return 0;
			}

			if (cand.CountWithPunct == 1 && !cand.MultiWord)
			{
				return 0;
			}

			// A word that appears bare at least as often as with punctuation scores 0.
			if (cand.CountWithPunct <= cand.CountNoPunct)
			{
				return 0;
			}

			// Example: CountWithPunct 4, fake breaks 3, no bare uses, real breaks 2, punctuation
			// ".", word length 2 give factor1 = 9, factor2 = 2, ratio 4.5, score 4.5 / 5.5 = 0.82.
			double factor1 = 0.0;
			factor1 += (cand.CountWithPunct * 2);
			factor1 += (cand.CountAtFakeSegBreak / 3.0);

			if (cand.MultiWord)
			{
				factor1 += cand.CountWithPunct;
			}

			double factor2 = 0;
			factor2 += (5 * cand.CountNoPunct);
			factor2 += (cand.CountAtSegBreak);

			if (cand.Punctuation != "." && cand.CountWithPunct < 3)
			{
				factor2 += (3);
			}

			if (cand.Word.Length > 3)
			{
				factor2 += (cand.Word.Length);
			}

			if (factor2 > 0)
			{
				result = factor1 / factor2;
			}
			else
			{
				result = factor1;
			}

			// Maps any non-negative ratio into the range 0 to 1 so it can be compared with
			// SCORE_LIMIT.
			result = (result) / (1 + result);
			return result;
		}

		/// <summary>
		/// Determines whether the given cand exist in the abbreviation lists as abbreviation or not.
		/// </summary>
		/// <param name="cand">The abbreviatio candidate we are searching for</param>
		/// <returns>A boolean value, whether the cand exists or not</returns>
		private bool abbrAlreadyExists(string cand)
		{
			foreach (string[] s in existingLists)
			{
				// The match is exact and case-sensitive against the word with its punctuation.
				if (s.Contains(cand))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the given candidate, contains a number or not.
		/// </summary>
		/// <param name="cand">The candidate to check.</param>
		/// <returns>true, if there is a number in the candidate. false, otherwise.</returns>
		private bool hasNumber(string cand)
		{
			foreach (char c in cand)
			{
				if (Char.IsNumber(c))
				{
					return true;
				}
			}

			return false;
		}
	}
}
