/*
 * Turns segments into word n-grams that contain a keyword and, during training, counts where each
 * one occurs. CreateAndAddExpressions splits a segment's words into runs of words the word store
 * knows; entities, punctuation and unknown words break a run. createAllExpressions emits every
 * window of 1 to 6 words in a run that holds a keyword and is at least four characters long. With
 * a segment index the windows are also stored in the hash-keyed dictionary and counted in the
 * shared statistics; with the default -1 they are only returned, which is how lookup uses it.
 * RemoveInfrequentExpressions prunes entries by frequency, and DumpResults writes the table sorted
 * by frequency.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Muse.Engine
{
	/// <summary>
	/// Stores and counts the distinct expressions of the training data.
	/// </summary>
	class ExpressionStore
	{
        #region Local classes

        /// <summary>
        /// One distinct expression: its text plus the occurrence data inherited from
        /// OccurenceStore, whose frequency and occurenceList the pruning and dump code read.
        /// </summary>
        public class MyExpression : OccurenceStore
        {
            public string text;

            /// <summary>
            /// Built on the first sighting of an expression, so that first occurrence is recorded
            /// here; later sightings call AddOccurence on the existing entry.
            /// </summary>
            public MyExpression(string myText, int occuranceLocation)
            {
                this.text = myText;
                this.AddOccurence(occuranceLocation);
            }
        }

        #endregion

        #region Persistent settings

        /// <summary>
        /// Keyed by the StringHasher hash of the expression text; the stored text is the one first
        /// added under that hash.
        /// </summary>
        private Dictionary<int, MyExpression> myExpressions = new Dictionary<int, MyExpression>();
        public Dictionary<int, MyExpression> Expressions { get { return myExpressions; } }

        #endregion

        #region Non-persistent results

        /// <summary>
        /// May be null, because lookup passes null; it is only touched when a segment index of 0 or
        /// more is given.
        /// </summary>
        private ExpressionProcessingDetails statistics;
        private WordStore wStore;

        #endregion

        #region Construction and reset

        /// <summary>
        /// The word store decides which words may join an expression and which count as keywords.
        /// MuseEngine passes it in after NormaliseWords or after loading.
        /// </summary>
        public ExpressionStore(WordStore myWordStore, ExpressionProcessingDetails myStatistics)
        {
            statistics = myStatistics;
            wStore = myWordStore;
        }

        #endregion

		#region Properties

        public int DifferentExpressions { get { return myExpressions.Count; } }

		#endregion

		#region Public methods

        /// <summary>
        /// Returns every kept expression of the segment, including duplicates when the same window
        /// occurs twice. lineNumber is the segment index, stored as the occurrence location; the
        /// default -1 means return only, with nothing stored or counted.
        /// </summary>
        public List<string> CreateAndAddExpressions(Segment s, int lineNumber = -1)
        {
            List<string> result = new List<string>();

            // Word boundaries come from the analysed view, and each word's text is cut back out of
            // PlainText by its start and length.
            AnalyzedSegment segment = AnalyzedSegment.BuildWordsForTM(s.FinalView);
            List<string> cachedNormalisedWordList = new List<string>();
            for (int i = 0; i < segment.Words.Length; i++)
            {
                // A true flag ends the current run of known words. Entity words and punctuation
                // always set it; a word unknown to the store ends the run by falling through both
                // lookups below.
                bool normaliseAndDiscardCachedHitherto = false;

                if(segment.EntityWordInfos[i] != 0)
                    normaliseAndDiscardCachedHitherto = true;

                if(segment.Words[i].Punctuation)
                    normaliseAndDiscardCachedHitherto = true;

                if (!normaliseAndDiscardCachedHitherto)
                {
                    // The exact form is tried first, then the lower-cased form. So 'Paris' is kept
                    // as-is when the store knows it with its capital, and 'The' becomes 'the' when
                    // only the lower case is known.
                    string wordString = s.FinalView.PlainText.Substring(segment.Words[i].Start, 
                        segment.Words[i].Length);
                    int wordHash = StringHasher.GetHash(wordString);
                    if (wStore.ContainsKey(wordHash))
                    {
                        // A leading asterisk marks a keyword inside the cache;
                        // createAllExpressions strips it again.
                        if (wStore.IsKeyWord(wordHash))
                            wordString = "*" + wordString;
                        cachedNormalisedWordList.Add(wordString);
                        continue;
                    }

                    wordString = wordString.ToLower();
                    wordHash = StringHasher.GetHash(wordString);
                    if (wStore.ContainsKey(wordHash))
                    {
                        if (wStore.IsKeyWord(wordHash))
                            wordString = "*" + wordString;
                        cachedNormalisedWordList.Add(wordString);
                        continue;
                    }
                }

                //word was unknown, was punctuation or was entity: current label should be stored if any
                createAllExpressions(cachedNormalisedWordList, result, lineNumber);
                // The current word is never added, so it splits the run: for 'a b , c' the runs
                // are 'a b' and 'c'.
                cachedNormalisedWordList.Clear();
            }
            if (cachedNormalisedWordList.Count > 0)
            {
                //end of record reached with expression unstored
                createAllExpressions(cachedNormalisedWordList, result, lineNumber);
            }

            // Memory guard: above four million distinct entries, the store is pruned to frequency
            // 3 or more without progress reporting, then a full collection is forced to reclaim
            // the dropped entries.
            if (myExpressions.Count > 4000000)
            {
                this.RemoveInfrequentExpressions(null, 3);
                GC.Collect();
            }

            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Emits every contiguous window of 1 up to 6 words. For the run [a, *bb, c] it builds a,
        /// bb, c, 'a bb', 'bb c' and 'a bb c'. It keeps only windows with a keyword and four or
        /// more characters: 'a bb', 'bb c' and 'a bb c'. An empty run produces nothing.
        /// </summary>
        private void createAllExpressions(List<string> normalisedExpWordList, List<string> result, int lineNumber)
        {
            int maxLen = normalisedExpWordList.Count;
            if (maxLen > 6)
                maxLen = 6;

            StringBuilder sb = new StringBuilder();

            for (int currLen = 1; currLen <= maxLen; currLen++)
                for (int i = 0; i <= normalisedExpWordList.Count - currLen; i++)
                {
                    bool hasKeyWord = false;
                    sb.Length = 0;
                    for (int j = 0; j < currLen; j++)
                    {
                        if (j != 0)
                            sb.Append(' ');
                        string s = normalisedExpWordList[i + j];
                        // A single marked word sets hasKeyWord for the whole window.
                        if (s[0] == '*')
                        {
                            hasKeyWord = true;
                            sb.Append(s.Substring(1));
                        }
                        else
                            sb.Append(s);
                    }
                    // Counts every generated window, whether or not it passes the filter below.
                    if (lineNumber > -1)
                        statistics.generatedExpresssions++;

                    // Length is measured after the markers are removed, with the joining spaces
                    // included.
                    if (hasKeyWord && sb.Length >= 4)
                    {
                        string stored = sb.ToString();
                        if (lineNumber > -1)
                        {
                            int hash = StringHasher.GetHash(stored);
                            if (!myExpressions.ContainsKey(hash))
                            {
                                MyExpression me = new MyExpression(stored, lineNumber);
                                myExpressions.Add(hash, me);
                            }
                            else
                            {
                                myExpressions[hash].AddOccurence(lineNumber);
                            }
                        }
                        // Added to the result even when nothing is stored, which is what lookup
                        // relies on.
                        result.Add(stored);
                    }
                }
            return;
        }

        /// <summary>
        /// Pairs a dictionary key with its frequency, so the keys can be ordered without touching
        /// the dictionary.
        /// </summary>
        private class KeySorter : IComparable<KeySorter>
        {
            public int keyInOriginal;
            public int frequency;

            #region IComparable<KeySorter> Members

            public int CompareTo(KeySorter other)
            {
                // Negated so List.Sort orders from most to least frequent; the sort leaves the
                // order of equal frequencies undefined.
                return -frequency.CompareTo(other.frequency);
            }
            #endregion

        }

        private List<KeySorter> createFequencySortedKeyList()
        {
            // create sorted key list
            List<KeySorter> sort = new List<KeySorter>();
            foreach (int i in myExpressions.Keys)
            {
                sort.Add(new KeySorter { frequency = myExpressions[i].frequency, keyInOriginal = i });
            }
            sort.Sort();

            return sort;
        }

        /// <summary>
        /// Drops every expression whose frequency is below expressionCutFreq, so a cut of 3 removes
        /// those seen once or twice. Keys are gathered in batches of at most 50,001 and removed
        /// after the scan, since a Dictionary cannot be changed while it is being enumerated. Each
        /// new batch restarts the scan from the beginning.
        /// </summary>
        public void RemoveInfrequentExpressions(MuseProgressHelper myProgressContext, int expressionCutFreq)
        {
            List<int> itemsToRemove = new List<int>(); //the list is reused and emptied for each processing round
            bool allInfrequentProcessed;
            do //the two phase cleanup is used to avoid modifying the collection we are currently counting
            {
                int cntr = 0;
                allInfrequentProcessed = true;
                foreach (int i in myExpressions.Keys)
                {
                    if (myProgressContext != null)
                    {
                        // cntr is post-incremented, so progress is checked at the first key and
                        // then every 1000 keys. A cancel returns at once and leaves the keys
                        // gathered so far in place.
                        if ((cntr++ % 1000 == 0) &&
                            myProgressContext.CheckCancelAndSetProgress(cntr, myExpressions.Keys.Count))
                        {
                            return;
                        }
                    }
                    if (myExpressions[i].frequency < expressionCutFreq)
                        itemsToRemove.Add(i);
                    if (itemsToRemove.Count > 50000)
                    {
                        allInfrequentProcessed = false;
                        break;
                    }
                }

                //Because deleting a pair will lower the count as well, checking must be immediately followed by element removal
                foreach (int i in itemsToRemove)
                {
                    myExpressions.Remove(i);
                }
                itemsToRemove.Clear();
                
            } while (!allInfrequentProcessed); //infrequent records might be left if the above list size is exceeded
        }

        #endregion

        #region Dumping

        /// <summary>
        /// Writes one line per expression, most frequent first: frequency; cumulative share of all
        /// occurrences; text; then its occurrence locations, each followed by a comma. For
        /// frequencies 5, 3 and 2 the shares are 50%, 80% and 100%, truncated by integer division.
        /// </summary>
        public void DumpResults(System.IO.TextWriter logStream)
        {
            List<KeySorter> frequencySortedList = createFequencySortedKeyList();

            // calculate allfrequency
            int allFrequency = 0;
            foreach (KeyValuePair<int, MyExpression> p in myExpressions)
            {
                allFrequency += p.Value.frequency;
            }

            //dump ordered table
            int processedFrequency = 0;
            foreach (KeySorter ks in frequencySortedList)
            {
                MyExpression me = myExpressions[ks.keyInOriginal];
                processedFrequency += me.frequency;
                // The running sum is widened to long before multiplying by 100, so large totals do
                // not overflow int.
                logStream.Write(me.frequency.ToString() + ";" + ((long)processedFrequency * 100 / allFrequency).ToString() + "%;" + me.text + ";");

                for (int i = 0; i < me.frequency; i++)
                {
                    logStream.Write(me.occurenceList[i]);
                    logStream.Write(",");
                }
                logStream.WriteLine();
            }

            // Needs a non-null statistics object, so this only works for stores built during
            // training.
            statistics.DumpResults(logStream);
        }

        #endregion
    }
}
