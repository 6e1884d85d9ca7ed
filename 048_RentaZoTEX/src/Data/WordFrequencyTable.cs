using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.TEX.Data
{
    /// <summary>
    /// A table telling which words in a term base are how numerous, grouped by case-insensitive normalized forms.
    /// </summary>
    public class WordFrequencyTable : ICompactSerializable
    {
        private int totalWordCount;

        public int TotalWordCount { get { return totalWordCount; } }

        /// <summary>
        /// Average occurrences per distinct key: 10 occurrences over 4 keys gives 2.5. An empty
        /// table gives 0.0 / 0.0, which is NaN.
        /// </summary>
        public double AvgWordFreq
        {
            get
            {
                double sum = totalWordCount;
                double count = data.Keys.Count;
                return sum / count;
            }
        }

        /// <summary>
        /// collects all needed info about a single abstract word
        /// </summary>
        public class WordInfo
        {
            /// <summary>
            /// Count of occurrences of all surface words together
            /// </summary>
            public int AllCount;

            public List<string> SurfWords = new List<string>();
            public List<int> SurfCounts = new List<int>();

            /// <summary>
            /// A new group starts with the occurrence that created it, so both counts begin at 1.
            /// </summary>
            public WordInfo(string surfWord)
            {
                AllCount = 1;
                SurfWords.Add(surfWord);
                SurfCounts.Add(1);
            }

            public void AddOccurrence(string surfWord)
            {
                int idx = 0;
                // Linear search with exact, case-sensitive comparison, so each distinct spelling
                // gets its own slot.
                for (; idx != SurfWords.Count && SurfWords[idx] != surfWord; ++idx) { }
                if (idx == SurfWords.Count)
                {
                    SurfWords.Add(surfWord);
                    SurfCounts.Add(1);
                }
                else
                    ++SurfCounts[idx];
                ++AllCount;
            }
        }

        //maps the normalized words to a WordInfo containing all needed to normalize them
        Dictionary<string, WordFrequencyTable.WordInfo> data = new Dictionary<string, WordInfo>();

        public WordFrequencyTable()
        {
        }

        /// <summary>
        /// Add a new occurrence of the given word to the data.
        /// </summary>
        /// <param name="surfWord">The surface form of the word.</param>
        public void Add(string surfWord, string normWord)
        {
            // A null or empty word, surface or normalized, is rejected.
            if (string.IsNullOrEmpty(normWord) || string.IsNullOrEmpty(surfWord))
            {
                throw new ArgumentNullException("word");
            }

            if (!data.ContainsKey(normWord))
                data[normWord] = new WordInfo(surfWord);
            else
                data[normWord].AddOccurrence(surfWord);

            // Counts every occurrence, including repeats of the same word.
            ++totalWordCount;
        }

        /// <summary>
        /// For determining the normalization of the most common forms for each normative form.
        /// </summary>
        public void Normalize(Dictionary<string, string> normalizationMap)
        {
            Dictionary<string, WordFrequencyTable.WordInfo> normalizedData = new Dictionary<string, WordInfo>();

            foreach (var pair in data)
            {
                WordInfo work = pair.Value;

                if (work.SurfWords.Count > 1)
                {
                    string chosen = null;
                    int max = 0;
                    bool origContained = false;
                    for (int i = 0; i != work.SurfCounts.Count; ++i)
                    {
                        // Strict comparison keeps the earliest listed form on ties.
                        if (work.SurfCounts[i] > max)
                        {
                            max = work.SurfCounts[i];
                            chosen = work.SurfWords[i];
                        }
                        if (work.SurfWords[i] == pair.Key)
                            origContained = true;
                    }
                    // if the most common form is at least half of all originally occurring, then we are OK,
                    // otherwise roll back to the orig version
                    if (origContained && max < work.AllCount / 2.0)
                        chosen = pair.Key;

                    // If two groups settle on the same form, the group enumerated later replaces
                    // the earlier one.
                    normalizedData[chosen] = work;
                    foreach (string surfWord in work.SurfWords)
                        if (surfWord != chosen)
                            normalizationMap[surfWord] = chosen;
                }
                else
                    normalizedData[work.SurfWords[0]] = work;
            }

            data = normalizedData;
        }

        /// <summary>
        /// Layout: flags, total count, group count, then for each group its key, AllCount, form
        /// count and form/count pairs. The reading constructor depends on this order.
        /// </summary>
        public void CompactSave(ByteBuffer buff)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buff, false, false);
            hlp.SaveFlags();

            buff.WriteCompactNumber(totalWordCount);
            buff.WriteCompactNumber(data.Count);
            foreach (var pair in data)
            {
                buff.WriteString(pair.Key);
                var wordInfo = pair.Value;

                buff.WriteCompactNumber(wordInfo.AllCount);
                buff.WriteCompactNumber(wordInfo.SurfWords.Count);
                for (int i = 0; i != wordInfo.SurfWords.Count; ++i)
                {
                    buff.WriteString(wordInfo.SurfWords[i]);
                    buff.WriteCompactNumber(wordInfo.SurfCounts[i]);
                }
            }
        }

        public WordFrequencyTable(ByteBuffer buff)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buff);
            totalWordCount = buff.ReadCompactNumber();
            int idxCount = buff.ReadCompactNumber();
            for (int i = 0; i < idxCount; ++i)
            {
                string key = buff.ReadString();
                int allCount = buff.ReadCompactNumber();
                // The constructor seeds the lists with the key, so they are cleared and refilled
                // only from the buffer.
                WordInfo ri = new WordInfo(key);
                ri.AllCount = allCount;
                ri.SurfWords.Clear();
                ri.SurfCounts.Clear();
                int surfWordsCount = buff.ReadCompactNumber();
                for (int j = 0; j != surfWordsCount; ++j)
                {
                    string sw = buff.ReadString();
                    int swc = buff.ReadCompactNumber();
                    ri.SurfWords.Add(sw);
                    ri.SurfCounts.Add(swc);
                }
                data[key] = ri;
            }
            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }
    }
}
