/*
 * Gathers statistics about digit-bearing words in text segments and writes them as tab-separated
 * frequency tables to fixed files. ProcessSegment skips segments without any ASCII digit, builds
 * the segment's words, flags which words contain a digit, and passes that flag list to
 * collectEntities, which adds to the instance dictionaries. DumpInfo later sorts those counts and
 * writes them through dumpEntities. collectNaive and dumpNaive follow the same collect-then-dump
 * pattern for neighbour words and runs of adjacent numbers. All counts live in one shared object
 * reached through Instance until Reset replaces it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace RentaZo.Common.Diagnostics
{
    /// <summary>
    /// Counters only grow and are never cleared in place, so a dump covers every segment processed
    /// since this object was created.
    /// </summary>
    public class TMNumberCollector
    {
        /// <summary>
        /// Occurrence count of each digit-bearing word, keyed by its exact text with case kept,
        /// filled by collectNaive.
        /// </summary>
        private Dictionary<string, int> numberFreqs = new Dictionary<string, int>();
        /// <summary>
        /// Runs of two or more consecutive digit words, keyed by the text span from the first
        /// word's start to the last word's end, so separators between the words are part of the
        /// key.
        /// </summary>
        private Dictionary<string, AdjacentNumberInfo> adjNums = new Dictionary<string, AdjacentNumberInfo>();
        /// <summary>
        /// Lowercased word directly before a run of digit words, with how often it appeared there.
        /// </summary>
        private Dictionary<string, int> wordBefore = new Dictionary<string, int>();
        /// <summary>
        /// Lowercased word directly after a run of digit words, with how often it appeared there.
        /// </summary>
        private Dictionary<string, int> wordAfter = new Dictionary<string, int>();
        /// <summary>
        /// Number of words tagged with each entity type other than EntityWordTypes.None.
        /// </summary>
        private Dictionary<uint, int> entityTypeCounts = new Dictionary<uint, int>();
        /// <summary>
        /// Digit words whose entity type is None, keyed by exact text.
        /// </summary>
        private Dictionary<string, int> unrecognizedFreqs = new Dictionary<string, int>();
        /// <summary>
        /// Per entity type, None included, the count of each non-punctuation word text; only
        /// None-typed words are lowercased before counting.
        /// </summary>
        private Dictionary<uint, Dictionary<string, int>> entityInstances = new Dictionary<uint,Dictionary<string,int>>();

        /// <summary>
        /// Unit suffixes found after a number by reMeas1, e.g. "kg" from "12kg".
        /// </summary>
        private Dictionary<string, int> potMeas1 = new Dictionary<string, int>();
        /// <summary>
        /// Compound units found by reMeas2, e.g. "km/h" from "60km/h".
        /// </summary>
        private Dictionary<string, int> potMeas2 = new Dictionary<string, int>();

        /// <summary>
        /// Parts holds each word of the run separately and comes from the first occurrence only;
        /// later occurrences only raise Freq.
        /// </summary>
        class AdjacentNumberInfo
        {
            public List<string> Parts;
            public int Freq;

            public AdjacentNumberInfo(List<string> parts, int freq)
            {
                Parts = parts;
                Freq = freq;
            }
        }

        /// <summary>
        /// Each dump opens these without append, so every dump replaces the earlier contents; files
        /// 1 to 4 are written by dumpNaive and 5 to 8 by dumpEntities.
        /// </summary>
        private static string dumpFile1Name = @"D:\Numbers1.txt";
        private static string dumpFile2Name = @"D:\Numbers2.txt";
        private static string dumpFile3Name = @"D:\Numbers3.txt";
        private static string dumpFile4Name = @"D:\Numbers4.txt";
        private static string dumpFile5Name = @"D:\Numbers5.txt";
        private static string dumpFile6Name = @"D:\Numbers6.txt";
        private static string dumpFile7Name = @"D:\Numbers7.txt";
        private static string dumpFile8Name = @"D:\Numbers8.txt";

        /// <summary>
        /// Created at type initialization; after Reset swaps in a fresh object, any reference taken
        /// from Instance earlier still points at the old counters.
        /// </summary>
        private static TMNumberCollector instance = new TMNumberCollector();
        public static TMNumberCollector Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The same ASCII digits isDigit accepts; ProcessSegment uses it for a quick whole-text
        /// check before splitting into words.
        /// </summary>
        private static char[] digits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// A number with an optional decimal part using dot or comma, followed directly by a suffix
        /// with no digits, signs, slash, dot, comma, angle brackets or colon; the last group
        /// captures the suffix, so "1,5m" yields "m" while "12-kg" does not match.
        /// </summary>
        private static Regex reMeas1 = new Regex(@"^\d+([\.,]\d+)?([^\d\-+/\.,<>:]+)$");
        /// <summary>
        /// Same number prefix, but the suffix must be two such runs joined by one slash, so
        /// "60km/h" gives "km/h", "12kg" matches only reMeas1 and "1/2" matches neither.
        /// </summary>
        private static Regex reMeas2 = new Regex(@"^\d+([\.,]\d+)?([^\d\-+/\.,<>:]+/[^\d\-+/\.,<>:]+)$");

        /// <summary>
        /// Only ASCII '0' to '9' count, matching the digits array.
        /// </summary>
        private bool isDigit(char c)
        {
            if (c >= '0' && c <= '9') return true;
            return false;
        }

        public static void Reset()
        {
            instance = new TMNumberCollector();
        }

        /// <summary>
        /// Word.Start is treated as 1-based: a word with Start 3 and Length 2 yields Text[2] and
        /// Text[3]. Every word must lie inside Text or the indexing throws.
        /// </summary>
        private string getWordStr(Segment s, Word w)
        {
            string ret = "";
            for (int i = w.Start - 1; i != w.Start - 1 + w.Length; ++i)
            {
                ret = ret + s.Text[i];
            }
            return ret;
        }

        /// <summary>
        /// Counts the lowercased word at pos as appearing just before a run of digit words.
        /// </summary>
        private void storeAsBefore(Segment s, int pos)
        {
            string wdStr = getWordStr(s, s.Words[pos]);
            wdStr = wdStr.ToLower();

            if (wordBefore.ContainsKey(wdStr))
                ++wordBefore[wdStr];
            else
                wordBefore[wdStr] = 1;
        }

        /// <summary>
        /// Counts the lowercased word at pos as appearing just after a run of digit words.
        /// </summary>
        private void storeAsAfter(Segment s, int pos)
        {
            string wdStr = getWordStr(s, s.Words[pos]);
            wdStr = wdStr.ToLower();

            if (wordAfter.ContainsKey(wdStr))
                ++wordAfter[wdStr];
            else
                wordAfter[wdStr] = 1;
        }

        /// <summary>
        /// lastPos is the index of the run's final word and rangeLength its word count, so firstPos
        /// is lastPos - rangeLength + 1; e.g. lastPos 4 with length 3 covers words 2 to 4.
        /// </summary>
        private void storeRange(Segment s, int lastPos, int rangeLength)
        {
            int firstPos = lastPos - rangeLength + 1;

            Word wLast = s.Words[firstPos + rangeLength - 1];
            Word wFirst = s.Words[firstPos];
            // With 1-based starts, rStart is the 0-based index of the first character and rEnd the
            // index just past the last word; first word Start 1 and last word Start 4 Length 3
            // give Substring(0, 6).
            int rStart = wFirst.Start - 1;
            int rEnd = wLast.Start + wLast.Length - 1;
            string rFull = s.Text.Substring(rStart, rEnd - rStart);

            List<string> parts = new List<string>();
            for (int i = firstPos; i != firstPos + rangeLength; ++i)
            {
                string part = getWordStr(s, s.Words[i]);
                parts.Add(part);
            }

            if (adjNums.ContainsKey(rFull))
                adjNums[rFull].Freq++;
            else
                adjNums[rFull] = new AdjacentNumberInfo(parts, 1);
        }

        /// <summary>
        /// nums runs parallel to s.Words, nums[i] telling whether word i contains a digit. The
        /// first pass counts each digit word; the second walks runs of consecutive digit words.
        /// </summary>
        private void collectNaive(Segment s, List<bool> nums)
        {
            for (int i = 0; i != nums.Count; ++i)
            {
                if (nums[i])
                {
                    string wdStr = getWordStr(s, s.Words[i]);

                    if (numberFreqs.ContainsKey(wdStr))
                        ++numberFreqs[wdStr];
                    else
                        numberFreqs[wdStr] = 1;
                }
            }

            // groupLength counts the current run. For nums [F,T,T,F]: at i=1 word 0 is stored as
            // the before-word, at i=2 the run reaches 2, and at i=3 word 3 is stored as the
            // after-word and words 1 to 2 as a range.
            int groupLength = 0;
            for (int i = 0; i < nums.Count; ++i)
            {
                if (nums[i])
                {
                    // A run starting at word 0 has no preceding word, so no before-word is stored.
                    if (groupLength == 0)
                        if (i - 1 >= 0)
                            storeAsBefore(s, i - 1);

                    ++groupLength;
                }
                else
                {
                    if (groupLength != 0)
                        storeAsAfter(s, i);

                    if (groupLength > 1)
                        storeRange(s, i-1, groupLength);

                    groupLength = 0;
                }
            }
            // A run that reaches the last word has no following word, so only its range is stored
            // here.
            if (groupLength > 1)
                storeRange(s, nums.Count - 1, groupLength);
        }

        private void incEntityCount(uint ewt)
        {
            if (entityTypeCounts.ContainsKey(ewt))
                ++entityTypeCounts[ewt];
            else
                entityTypeCounts[ewt] = 1;
        }

        /// <summary>
        /// Walks every word, not only digit words: tagged words are counted by entity type, and
        /// non-punctuation words are checked for number-plus-unit shapes and tallied per entity
        /// type. s.EntityWordInfos is read at each word index, so it must have at least as many
        /// entries as nums.
        /// </summary>
        private void collectEntities(Segment s, List<bool> nums)
        {
            for (int i = 0; i != nums.Count; ++i)
            {
                string wdStr = getWordStr(s, s.Words[i]);
                // Digit words the entity tagging left as None.
                if (nums[i] && s.EntityWordInfos[i] == EntityWordTypes.None)
                {
                    
                    if (unrecognizedFreqs.ContainsKey(wdStr))
                        ++unrecognizedFreqs[wdStr];
                    else
                        unrecognizedFreqs[wdStr] = 1;
                }
                if (s.EntityWordInfos[i] != EntityWordTypes.None)
                {
                    incEntityCount(s.EntityWordInfos[i]);
                }
                string outWdStr = wdStr;
                if (!s.Words[i].Punctuation)
                {
                    // check for number + measure
                    Match m = reMeas1.Match(wdStr);
                    // Both patterns are anchored and need at least one digit, so a match is never
                    // empty and Length 0 means no match.
                    if (m.Length != 0)
                    {
                        // The last group is the unit suffix; the decimal group before it may be
                        // empty.
                        string meas = m.Groups[m.Groups.Count - 1].Value;
                        if (potMeas1.ContainsKey(meas))
                            ++potMeas1[meas];
                        else
                            potMeas1[meas] = 1;
                    }
                    // check for number + compound measure (unit/unit)
                    m = reMeas2.Match(wdStr);
                    if (m.Length != 0)
                    {
                        string meas = m.Groups[m.Groups.Count - 1].Value;
                        if (potMeas2.ContainsKey(meas))
                            ++potMeas2[meas];
                        else
                            potMeas2[meas] = 1;
                    }

                    // Tagged words keep their case so distinct spellings stay apart; untagged
                    // words are merged case-insensitively.
                    if (s.EntityWordInfos[i] == EntityWordTypes.None)
                        outWdStr = outWdStr.ToLower();
                    // The inner dictionary is created the first time each entity type is seen.
                    Dictionary<string, int> entityDic;
                    if (entityInstances.ContainsKey(s.EntityWordInfos[i]))
                    {
                        entityDic = entityInstances[s.EntityWordInfos[i]];
                    }
                    else
                    {
                        entityDic = new Dictionary<string, int>();
                        entityInstances[s.EntityWordInfos[i]] = entityDic;
                    }

                    if (entityDic.ContainsKey(outWdStr))
                        ++(entityDic[outWdStr]);
                    else
                        entityDic[outWdStr] = 1;
                }
            }
        }

        /// <summary>
        /// Segments with no ASCII digit anywhere return before BuildWordsForTM, so their words are
        /// neither built nor counted. BuildWordsForTM has to run before s.Words is read.
        /// </summary>
        public void ProcessSegment(Segment s)
        {
            if (s.Text.IndexOfAny(digits) == -1)
                return;

            s.BuildWordsForTM();
            // One flag per word in s.Words order, true if any character of the word is a digit.
            List<bool> nums = new List<bool>();
            foreach(Word w in s.Words)
            {
                bool hasDigit = false;
                for (int i = w.Start - 1; i != w.Start - 1 + w.Length; ++i)
                {
                    if (isDigit(s.Text[i]))
                    {
                        hasDigit = true;
                        break;
                    }
                }
                nums.Add(hasDigit);
            }

            collectEntities(s, nums);
        }

        class NumFreqItem
        {
            public string NumWd;
            public int Freq;

            public NumFreqItem(string numWd, int freq)
            {
                NumWd = numWd;
                Freq = freq;
            }
        }

        class AdjFreqItem
        {
            public string RangeInOne;
            public List<string> Parts;
            public int Freq;

            public AdjFreqItem(string rangeInOne, AdjacentNumberInfo adj)
            {
                RangeInOne = rangeInOne;
                Parts = adj.Parts;
                Freq = adj.Freq;
            }
        }

        /// <summary>
        /// Higher frequency first; equal frequencies fall back to ascending culture-sensitive
        /// string order, so the same counts always give the same output order.
        /// </summary>
        private static int cmpNumFreqItem(NumFreqItem a, NumFreqItem b)
        {
            if (a.Freq.CompareTo(b.Freq) != 0) return -a.Freq.CompareTo(b.Freq);
            return a.NumWd.CompareTo(b.NumWd);
        }

        /// <summary>
        /// Sorts by frequency descending only; List.Sort is unstable, so ranges with equal counts
        /// may come out in any order.
        /// </summary>
        private static int cmpAdjFreqInfo(AdjFreqItem a, AdjFreqItem b)
        {
            return -a.Freq.CompareTo(b.Freq);
        }

        /// <summary>
        /// Writes numberFreqs, wordBefore and wordAfter as "count TAB word" lines sorted by
        /// cmpNumFreqItem to files 1 to 3, then the ranges to file 4 as count, spanned text and the
        /// parts joined by single spaces.
        /// </summary>
        private void dumpNaive()
        {
            List<NumFreqItem> lst = new List<NumFreqItem>();
            foreach (KeyValuePair<string, int> kvp in numberFreqs)
            {
                lst.Add(new NumFreqItem(kvp.Key, kvp.Value));
            }
            lst.Sort(cmpNumFreqItem);
            StreamWriter sw = new StreamWriter(dumpFile1Name);
            foreach (NumFreqItem itm in lst)
            {
                sw.WriteLine(itm.Freq.ToString() + "\t" + itm.NumWd);
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();

            lst.Clear();
            foreach (KeyValuePair<string, int> kvp in wordBefore)
            {
                lst.Add(new NumFreqItem(kvp.Key, kvp.Value));
            }
            lst.Sort(cmpNumFreqItem);
            sw = new StreamWriter(dumpFile2Name);
            foreach (NumFreqItem itm in lst)
            {
                sw.WriteLine(itm.Freq.ToString() + "\t" + itm.NumWd);
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();

            lst.Clear();
            foreach (KeyValuePair<string, int> kvp in wordAfter)
            {
                lst.Add(new NumFreqItem(kvp.Key, kvp.Value));
            }
            lst.Sort(cmpNumFreqItem);
            sw = new StreamWriter(dumpFile3Name);
            foreach (NumFreqItem itm in lst)
            {
                sw.WriteLine(itm.Freq.ToString() + "\t" + itm.NumWd);
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();

            List<AdjFreqItem> adj = new List<AdjFreqItem>();
            foreach (KeyValuePair<string, AdjacentNumberInfo> kvp in adjNums)
            {
                adj.Add(new AdjFreqItem(kvp.Key, kvp.Value));
            }
            adj.Sort(cmpAdjFreqInfo);
            sw = new StreamWriter(dumpFile4Name);
            foreach (AdjFreqItem adji in adj)
            {
                sw.Write( adji.Freq.ToString() + "\t" + adji.RangeInOne + "\t");
                for (int i = 0; i != adji.Parts.Count; ++i)
                {
                    if (i != 0) sw.Write(" ");
                    sw.Write(adji.Parts[i]);
                }
                sw.WriteLine();
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// Writes untagged digit words to file 5, raw per-type counts in dictionary enumeration
        /// order to file 6, a side-by-side table of words per entity type to file 7, and single and
        /// compound units as two column pairs to file 8.
        /// </summary>
        private void dumpEntities()
        {
            List<NumFreqItem> lst = new List<NumFreqItem>();
            foreach (KeyValuePair<string, int> kvp in unrecognizedFreqs)
            {
                lst.Add(new NumFreqItem(kvp.Key, kvp.Value));
            }
            lst.Sort(cmpNumFreqItem);
            StreamWriter sw = new StreamWriter(dumpFile5Name, false);
            foreach (NumFreqItem itm in lst)
            {
                sw.WriteLine(itm.Freq.ToString() + "\t" + itm.NumWd);
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();

            sw = new StreamWriter(dumpFile6Name, false);
            foreach (KeyValuePair<uint, int> kvp in entityTypeCounts)
            {
                sw.WriteLine(kvp.Key.ToString() + "\t" + kvp.Value);
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();

            // Only type ids 0 through 38 go into the table, so counts stored under a higher id
            // show in file 6 but not in file 7. maxListsCount ends as the longest list length,
            // which is the number of data rows.
            int NEtypes = 39;
            List<List<NumFreqItem>> lists = new List<List<NumFreqItem>>();
            int maxListsCount = 0;
            for (int i = 0; i != NEtypes; ++i)
            {
                uint type = (uint)i;
                lists.Add(new List<NumFreqItem>());
                if (entityInstances.ContainsKey(type))
                {
                    foreach (KeyValuePair<string, int> kvp in entityInstances[type])
                    {
                        lists[i].Add(new NumFreqItem(kvp.Key, kvp.Value));
                    }
                    if (lists[i].Count > maxListsCount) maxListsCount = lists[i].Count;
                }
                lists[i].Sort(cmpNumFreqItem);
            }

            sw = new StreamWriter(dumpFile7Name, false);
            string line = "";
            // Each type takes two header columns, "Count" and then the type id, with one tab
            // between types.
            for (int i = 0; i != NEtypes; ++i)
            {
                uint type = (uint)i;
                if (line != "")
                    line = line + '\t';
                line = line + "Count\t" + type.ToString();
            }
            sw.WriteLine(line);
            for (int j = 0; j != maxListsCount; ++j)
            {
                line = "";
                for (int i = 0; i != NEtypes; ++i)
                {
                    if (line != "")
                        line = line + '\t';
                    // A type with fewer words than row j writes one tab for its empty count and
                    // word cells, keeping later columns aligned; with type A holding one word and
                    // type B three, row 1 becomes "\t\t5\tfoo".
                    if (lists[i].Count <= j)
                    {
                        line = line + "\t";
                    }
                    else
                    {
                        line = line + lists[i][j].Freq + "\t" + lists[i][j].NumWd;
                    }
                }
                sw.WriteLine(line);
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();

            List<NumFreqItem> meas1 = new List<NumFreqItem>();
            foreach (KeyValuePair<string, int> kvp in potMeas1)
            {
                meas1.Add(new NumFreqItem(kvp.Key, kvp.Value));
            }
            meas1.Sort(cmpNumFreqItem);
            List<NumFreqItem> meas2 = new List<NumFreqItem>();
            foreach (KeyValuePair<string, int> kvp in potMeas2)
            {
                meas2.Add(new NumFreqItem(kvp.Key, kvp.Value));
            }
            meas2.Sort(cmpNumFreqItem);

            sw = new StreamWriter(dumpFile8Name, false);
            // Rows run to the longer list; the shorter side gets an empty pair, and a fixed tab
            // separates the two pairs.
            maxListsCount = Math.Max(meas1.Count, meas2.Count);
            for (int j = 0; j != maxListsCount; ++j)
            {
                line = "";
                if (meas1.Count <= j) line += "\t";
                else line = line + meas1[j].Freq.ToString() + "\t" + meas1[j].NumWd;
                line += "\t";
                if (meas2.Count <= j) line += "\t";
                else line = line + meas2[j].Freq.ToString() + "\t" + meas2[j].NumWd;
                sw.WriteLine(line);
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();

        }

        /// <summary>
        /// Writes only the entity and unit tables, files 5 to 8; the counts kept by collectNaive
        /// are not written here.
        /// </summary>
        public void DumpInfo()
        {
            dumpEntities();
        }
    }
}
