/*
 * Accumulates fuzzy-match statistics for one file and serializes them to XML. AddStatistics
 * records one segment at a time: its fuzzy score picks a column from 2 to 7, and its match type
 * and match rate pick which status row receives the words. The same column also feeds the totals
 * row and the character, tag, segment and word subtotals. Every status row is an 8-entry list
 * indexed by CurrentStatus: slots 0 and 1 hold segment and word counts, and slots 2 to 7 hold
 * words per fuzzy-score band. Add and Clone combine or copy these rows,
 * UpdateStatisticsFromCustomMinorResult overwrites them from another report, and WriteToXML reads
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Project.POVReports;
using RentaZo.Common;

using System.Xml.Linq;

namespace RentaZo.Project.LogicAndData.POVReports
{
    using EditDistanceDiffFileResults = RentaZo.Project.POVReports.EditDistanceDiffFileResults;

    /// <summary>
    /// Marked for runtime serialization, so every field, including all the lists and the two
    /// version results, is part of the serialized form.
    /// </summary>
    [Serializable()]
    public class FuzzyEditDistanceFileResults : IEditDistanceFileResults
    {
        public Guid DocumentGuid { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// Per-band character subtotals. There are seven slots, but AddStatistics and
        /// UpdateStatisticsFromCustomMinorResult only write slots 0 to 5, one per fuzzy column 2 to
        /// 7 (slot = column - 2). The other four subtotal lists below use the same layout.
        /// </summary>
        private List<long> characterTotals = new List<long>();

        public List<long> CharacterTotals
        {
            get { return characterTotals; }
        }

        private List<long> asianCharacterTotals = new List<long>();

        public List<long> AsianCharacterTotals
        {
            get { return asianCharacterTotals; }
        }

        private List<long> tagTotals = new List<long>();

        public List<long> TagTotals
        {
            get { return tagTotals; }
        }

        private List<long> wordTotals = new List<long>();

        public List<long> WordTotals
        {
            get { return wordTotals; }
        }

        private List<long> segmentTotals = new List<long>();

        public List<long> SegmentTotals
        {
            get { return segmentTotals; }
        }

        /// <summary>
        /// Totals row. Slot 0 counts every segment passed to AddStatistics, slot 1 sums all their
        /// words, and slots 2 to 7 sum words per fuzzy column whatever the match type. The nine
        /// rows after it use the same slots, but only for segments of their own status. For
        /// example, a Regular segment with match rate 88 and fuzzy score 97 adds its words to
        /// Rate94_85Stats[3] and Rate94_85Stats[1], and adds one to Rate94_85Stats[0].
        /// </summary>
        public List<int> TotalStats = new List<int>();
        public List<int> XTransStats = new List<int>();
        public List<int> Rate101Stats = new List<int>();
        public List<int> Rate100Stats = new List<int>();
        public List<int> Rate99_95Stats = new List<int>();
        public List<int> Rate94_85Stats = new List<int>();
        public List<int> Rate84_75Stats = new List<int>();
        public List<int> Rate74_50Stats = new List<int>();
        public List<int> RateMTStats = new List<int>();
        /// <summary>
        /// Receives Regular segments whose match rate is above 101 or below 50.
        /// </summary>
        public List<int> RateNoInsStats = new List<int>();

        /// <summary>
        /// Gets one entry per AddStatistics call: the match rate, or 0 when no match type was
        /// given. GetAverageMatchRate averages it.
        /// </summary>
        private List<int> matchRateList = new List<int>();

        /// <summary>
        /// Running sum of fuzzy score times word count. Divided by the total word count, it gives a
        /// word-weighted average fuzzy score.
        /// </summary>
        public double FuzzyScoreDotNrOfWords;

        public List<int> MatchRateList
        {
            get { return matchRateList; }
        }

        /// <summary>
        /// -1 is a sentinel meaning no value was taken from a custom-minor report. Any other value
        /// makes GetAverageFuzzyDistance return it instead of the computed average.
        /// </summary>
        public double AvgFuzzyDistanceCustomMinors = -1;

        /// <summary>
        /// Mean of matchRateList, rounded to two decimals with halves away from zero. An empty list
        /// returns NaN instead of letting Average throw. Example: rates 100, 0 and 95 give 65.
        /// </summary>
        public double GetAverageMatchRate()
        {
            if (matchRateList.Count > 0)
            {
                return Math.Round(matchRateList.Average(),2, MidpointRounding.AwayFromZero);
            }
            return Double.NaN;
        }

        /// <summary>
        /// Example: 10 words at score 100 and 30 words at score 80 give (1000 + 2400) / 40 = 85.
        /// With no words the division is skipped and NaN is returned. A stored custom-minor value
        /// is only rounded.
        /// </summary>
        public double GetAverageFuzzyDistance()
        {
            if (AvgFuzzyDistanceCustomMinors == -1)
            {
                if (GetTotalWords() > 0)
                {
                    return Math.Round((FuzzyScoreDotNrOfWords / GetTotalWords()),2, MidpointRounding.AwayFromZero);
                }
                return Double.NaN;
            }
            return Math.Round(AvgFuzzyDistanceCustomMinors, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Positions inside every 8-entry stat row. findColumnIndex returns values 2 to 7 of this
        /// enum, and addRates writes its XML elements in this order.
        /// </summary>
        public enum CurrentStatus
        {
            Segments, Words, Rate_100, Rate_95_99, Rate_85_94, Rate_75_84, Rate_50_74, NoMatch
        }

        /// <summary>
        /// Language of the target document.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Each of the ten status rows gets eight zero slots to match CurrentStatus, and each
        /// subtotal list gets seven. The indexers elsewhere rely on these sizes and never grow the
        /// lists.
        /// </summary>
        public FuzzyEditDistanceFileResults()
        {
            for (int i = 0; i < 8; ++i)
            {
                TotalStats.Add(0);
                XTransStats.Add(0);
                Rate101Stats.Add(0);
                Rate100Stats.Add(0);
                Rate99_95Stats.Add(0);
                Rate94_85Stats.Add(0);
                Rate84_75Stats.Add(0);
                Rate74_50Stats.Add(0);
                RateMTStats.Add(0);
                RateNoInsStats.Add(0);
            }

            matchRateList = new List<int>();
            for (int i = 0; i < 7; ++i)
            {
                characterTotals.Add(0L);
                asianCharacterTotals.Add(0L);
                tagTotals.Add(0L);
                segmentTotals.Add(0L);
                wordTotals.Add(0L);
            }
        }


        public int GetTotalSegments()
        {
            return TotalStats[(int)CurrentStatus.Segments];
        }

        public int GetTotalWords()
        {
            return TotalStats[(int)CurrentStatus.Words];
        }

        /// <summary>
        /// Slots 2 to 7 of the totals row hold word counts, not segment counts, because
        /// AddStatistics adds nrOfWords there.
        /// </summary>
        public int GetTotal100()
        {
            return TotalStats[(int)CurrentStatus.Rate_100];
        }

        public int GetTotal95_99()
        {
            return TotalStats[(int)CurrentStatus.Rate_95_99];
        }

        public int GetTotal85_94()
        {
            return TotalStats[(int)CurrentStatus.Rate_85_94];
        }

        public int GetTotal75_84()
        {
            return TotalStats[(int)CurrentStatus.Rate_75_84];
        }

        public int GetTotal50_74()
        {
            return TotalStats[(int)CurrentStatus.Rate_50_74];
        }

        public int GetTotalNoMatch()
        {
            return TotalStats[(int)CurrentStatus.NoMatch];
        }

        public long GetTotalAsianCharacters()
        {
            return asianCharacterTotals.Sum();
        }

        public long GetTotalCharacters()
        {
            return characterTotals.Sum();
        }

        public long GetTotalTags()
        {
            return tagTotals.Sum();
        }

        /// <summary>
        /// Records one segment. The fuzzy score, not the match rate, picks the column. The match
        /// type chooses between the Regular, XTrans and MT paths, and for Regular the match rate
        /// picks the rate row. Any other type reaches only the totals row, the subtotals and the
        /// two averages. Example: fuzzy score 60 gives column 6 and subtotal slot 4.
        /// </summary>
        public void AddStatistics(int nrOfWords, uint fuzzyScore, int matchRate, byte? matchType, int nrOfChars, int nrOfAsianChars, int nrOfTags)
        {

            int idx = findColumnIndex(fuzzyScore);
            // A null match type is passed on as 0 and is then handled by whichever MatchType case,
            // if any, has that value.
            if (matchType != null)
            {
                updateStatistics(idx, matchType, matchRate, nrOfWords);
            }
            else
            {
                updateStatistics(idx, 0, matchRate, nrOfWords);
            }

            // Maps column 2 to 7 onto subtotal slot 0 to 5.
            asianCharacterTotals[idx - 2] += nrOfAsianChars;
            characterTotals[idx - 2] += nrOfChars;
            tagTotals[idx - 2] += nrOfTags;
            segmentTotals[idx - 2] += 1;
            wordTotals[idx - 2] += nrOfWords;

            TotalStats[idx] += nrOfWords; // we add the number of words to the corresponding column
            ++TotalStats[(int)CurrentStatus.Segments]; // the number of segments
            TotalStats[(int)CurrentStatus.Words] += nrOfWords; // the number of words

            // A null match type counts as rate 0 in the average, whatever matchRate was passed.
            matchRateList.Add(matchType == null ? 0 : matchRate);
            // uint times int is computed as long before it is added to the double, so large
            // products don't wrap.
            FuzzyScoreDotNrOfWords += fuzzyScore * nrOfWords;
        }

        /// <summary>
        /// Write this result set to an XML. The result is a &quot;File&quot; element that contains a &quot;Stat&quot;
        /// and a &quot;FuzzyResults&quot; element.
        /// </summary>
        /// <returns />
        public XElement WriteToXML()
        {
            var root = new XElement("File");

            // When there is no data, either average is NaN, and that value goes into the element
            // text.
            var statElement = new XElement("Stat",
                                           new XElement("AvgMatchRate", GetAverageMatchRate()),
                                           new XElement("AvgFuzzyEditDistance", GetAverageFuzzyDistance()));
            root.Add(statElement);


            // Creating "FuzzyResults"
            XElement fuzzyResultsRoot = new XElement("FuzzyResults");
            // Each row is labeled with a localized string fetched by key. The order of these calls
            // fixes the order of the FuzzyResult elements.
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Total"), TotalStats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Xtrans"), XTransStats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate_101"), Rate101Stats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate100"), Rate100Stats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate99_95"), Rate99_95Stats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate94_85"), Rate94_85Stats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate84_75"), Rate84_75Stats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate74_50"), Rate74_50Stats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.MT"), RateMTStats);
            addFuzzyResultToXml(fuzzyResultsRoot, RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.NoMatchIns"), RateNoInsStats);

            root.Add(fuzzyResultsRoot);


            // Creating "Total"
            
            var totalElement = new XElement("Total");
            // Copies the eight totals into a new list. addTag is false, so the Total element gets
            // no MatchRate child.
            var totalStats = new List<int>();
            for (int i = 0; i < 8; ++i)
                totalStats.Add(TotalStats[i]);
            addRates(totalElement, totalStats, "", false);
            root.Add(totalElement);


            // XElement.SetAttributeValue removes the attribute when the value is null, so a null
            // Language or FileName leaves that attribute out.
            root.SetAttributeValue("Language", Language);
            root.SetAttributeValue("Name", FileName);
            return root;
        }

        /// <summary>
        /// Note for the developers: The callers of this method always use a list with 8 int items in this
        /// particular Status order.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="localizedName"></param>
        /// <param name="listToSerialize"></param>
        private void addFuzzyResultToXml(XElement parentElement, string localizedName, List<int> listToSerialize)
        {
            var fuzzyResultElement = new XElement("FuzzyResult");
            addRates(fuzzyResultElement, listToSerialize, localizedName, true);
            parentElement.Add(fuzzyResultElement);
        }

        /// <summary>
        /// All five subtotal getters share one rule: idx must be 0 to 6, the seven slots made by
        /// the constructor. Otherwise they throw IndexOutOfRangeException instead of the list's
        /// ArgumentOutOfRangeException.
        /// </summary>
        public long GetSegmentSubtotal(int idx)
        {
            if (idx >= 0 && idx < segmentTotals.Count)
            {
                return segmentTotals[idx];
            }
            else
            {
                throw new IndexOutOfRangeException("The index of segments subtotal was out of the range.");
            }
        }

        public long GetWordSubtotal(int idx)
        {
            if (idx >= 0 && idx < wordTotals.Count)
            {
                return wordTotals[idx];
            }
            else
            {
                throw new IndexOutOfRangeException("The index of words subtotal was out of the range.");
            }
        }

        public long GetCharacterSubtotal(int idx)
        {
            if (idx >= 0 && idx < characterTotals.Count)
            {
                return characterTotals[idx];
            }
            else
            {
                throw new IndexOutOfRangeException("The index of characters subtotal was out of the range.");
            }
        }

        public long GetAsianCharacterSubtotal(int idx)
        {
            if (idx >= 0 && idx < asianCharacterTotals.Count)
            {
                return asianCharacterTotals[idx];
            }
            else
            {
                throw new IndexOutOfRangeException("The index of Asian characters subtotal was out of the range.");
            }
        }

        public long GetTagSubtotal(int idx)
        {
            if (idx >= 0 && idx < tagTotals.Count)
            {
                return tagTotals[idx];
            }
            else
            {
                throw new IndexOutOfRangeException("The index of tags subtotal was out of the range.");
            }
        }

        /// <summary>
        /// Replaces the segment and word totals, the fuzzy-column totals and subtotal slots 0 to 5
        /// with values from a custom-minor comparison report. The other status rows, matchRateList
        /// and FuzzyScoreDotNrOfWords keep their values. Storing rep's average switches
        /// GetAverageFuzzyDistance to it, unless that average is exactly -1.
        /// </summary>
        internal void UpdateStatisticsFromCustomMinorResult(Project.POVReports.EditDistanceDiffResults rep)
        {
            TotalStats[(int)CurrentStatus.Segments] = rep.File1.Segments;
            TotalStats[(int)CurrentStatus.Words] = rep.NrOfTargetWordsInLaterVersion;

            List<int> totals = rep.GetTotalRates();

            AvgFuzzyDistanceCustomMinors = rep.AvgFuzzyEditDist;

            // Rate totals are shifted by two to skip the Segments and Words slots. The totals list
            // from rep can have at most six entries, or the indexer throws.
            for (int i = 0; i < totals.Count; ++i)
            {
                TotalStats[i + 2] = totals[i];
            }

            // Only slots 0 to 5 are copied, one per fuzzy column.
            for (int i = 0; i < 6; ++i)
            {
                asianCharacterTotals[i] = rep.GetAsianCharacterSubtotal(i);
                characterTotals[i] = rep.GetCharacterSubtotal(i);
                tagTotals[i] = rep.GetTagSubtotal(i);
                wordTotals[i] = rep.GetWordSubtotal(i);
                segmentTotals[i] = rep.GetSegmentSubtotal(i);

            }
        }


        /// <summary>
        /// Writes an optional MatchRate child, then eight children named after the CurrentStatus
        /// entries, in enum order. statRow must have at least eight entries.
        /// </summary>
        private void addRates(XElement elemToAdd, List<int> statRow, string sMatchRate, bool addTag)
        {
            if (addTag)
            {
                elemToAdd.Add(new XElement("MatchRate", sMatchRate));
            }
            var items = new List<int>();

            for (int j = 0; j < 8; j++)
            {
                items.Add(j);
            }

            foreach (var item in items)
            {
                switch (item)
                {
                    case (int)CurrentStatus.Segments: // segments
                        elemToAdd.Add(new XElement("Segments", statRow[item]));
                        break;
                    case (int)CurrentStatus.Words: // words
                        elemToAdd.Add(new XElement("Words", statRow[item]));
                        break;
                    case (int)CurrentStatus.Rate_100: // 100 words
                        elemToAdd.Add(new XElement("Rate100", statRow[item]));
                        break;
                    case (int)CurrentStatus.Rate_95_99: // 95-99 words
                        elemToAdd.Add(new XElement("Rate_95_99", statRow[item]));
                        break;
                    case (int)CurrentStatus.Rate_85_94: // 85-94 words
                        elemToAdd.Add(new XElement("Rate_85_94", statRow[item]));
                        break;
                    case (int)CurrentStatus.Rate_75_84: // 75-84 words
                        elemToAdd.Add(new XElement("Rate_75_84", statRow[item]));
                        break;
                    case (int)CurrentStatus.Rate_50_74: // 50-74 words
                        elemToAdd.Add(new XElement("Rate_50_74", statRow[item]));
                        break;
                    case (int)CurrentStatus.NoMatch: // No matches
                        elemToAdd.Add(new XElement("NoMatch", statRow[item]));
                        break;
                }
            }
        }

        /// <summary>
        /// Bands the fuzzy score: 100 gives column 2, 95 to 99 column 3, 85 to 94 column 4, 75 to
        /// 84 column 5, and 50 to 74 column 6. Anything else, including scores above 100, gives
        /// column 7 (NoMatch). Example: 87 gives column 4.
        /// </summary>
        private int findColumnIndex(uint currentMatchRate)
        {
            int idx;
            if (currentMatchRate == 100)
            {
                idx = (int)CurrentStatus.Rate_100;
            }
            else if (currentMatchRate < 100 && currentMatchRate >= 95)
            {
                idx = (int)CurrentStatus.Rate_95_99;
            }
            else if (currentMatchRate < 95 && currentMatchRate >= 85)
            {
                idx = (int)CurrentStatus.Rate_85_94;
            }
            else if (currentMatchRate < 85 && currentMatchRate >= 75)
            {
                idx = (int)CurrentStatus.Rate_75_84;
            }
            else if (currentMatchRate < 75 && currentMatchRate >= 50)
            {
                idx = (int)CurrentStatus.Rate_50_74;
            }
            else
            {
                idx = (int)CurrentStatus.NoMatch;
            }
            return idx;
        }

        /// <summary>
        /// Regular spreads the words over the rate rows by match rate. XTrans and MT each add to
        /// their own row. A value that matches no case changes no status row.
        /// </summary>
        private void updateStatistics(int colIdx, byte? matchType, int matchRate, int nrOfWords)
        {
            switch (matchType)
            {
                case (int)Project.POVReports.EditDistanceReport.MatchType.Regular:
                    updateFuzzyInsMatches(matchRate, colIdx, nrOfWords);
                    // Bumps the segment and word counts in the same rate row that
                    // updateFuzzyInsMatches just chose, because both methods use the same bands.
                    updateStatistics(matchRate, nrOfWords);
                    break;

                case (int)Project.POVReports.EditDistanceReport.MatchType.XTrans:
                    XTransStats[colIdx] += nrOfWords;
                    updateStatistics(XTransStats, nrOfWords);
                    break;

                case (int)Project.POVReports.EditDistanceReport.MatchType.MT:
                    RateMTStats[colIdx] += nrOfWords;
                    updateStatistics(RateMTStats, nrOfWords);
                    break;
            }
        }

        /// <summary>
        /// Picks the rate row for the segment and word counts. 101 has its own row, and any other
        /// rate above 100 or below 50 goes to RateNoInsStats. Example: 102 goes to RateNoInsStats,
        /// and 96 goes to Rate99_95Stats.
        /// </summary>
        private void updateStatistics(int matchRate, int nrOfWords)
        {
            if (matchRate == 101)
            {
                updateStatistics(Rate101Stats, nrOfWords);
            }
            else if (matchRate > 100)
            {
                updateStatistics(RateNoInsStats, nrOfWords);
            }
            else if (matchRate == 100)
            {
                updateStatistics(Rate100Stats, nrOfWords);
            }
            else if (matchRate >= 95)
            {
                updateStatistics(Rate99_95Stats, nrOfWords);
            }
            else if (matchRate >= 85)
            {
                updateStatistics(Rate94_85Stats, nrOfWords);
            }
            else if (matchRate >= 75)
            {
                updateStatistics(Rate84_75Stats, nrOfWords);
            }
            else if (matchRate >= 50)
            {
                updateStatistics(Rate74_50Stats, nrOfWords);
            }
            else
            {
                updateStatistics(RateNoInsStats, nrOfWords);
            }
        }

        /// <summary>
        /// Slot 0 counts segments and slot 1 sums words.
        /// </summary>
        private void updateStatistics(List<int> stats, int nrOfWords)
        {
            ++stats[0];
            stats[1] += nrOfWords;
        }

        private void updateFuzzyInsMatches(int matchRate, int idx, int nrOfWords)
        {
            if (matchRate == 101)
            {
                Rate101Stats[idx] += nrOfWords;
            }
            else if (matchRate == 100)
            {
                Rate100Stats[idx] += nrOfWords;
            }
            else if (matchRate >= 95 && matchRate < 100)
            {
                Rate99_95Stats[idx] += nrOfWords;
            }
            else if (matchRate >= 85 && matchRate < 95)
            {
                Rate94_85Stats[idx] += nrOfWords;
            }
            else if (matchRate >= 75 && matchRate < 85)
            {
                Rate84_75Stats[idx] += nrOfWords;
            }
            else if (matchRate >= 50 && matchRate < 75)
            {
                Rate74_50Stats[idx] += nrOfWords;
            }
            else
            {
                RateNoInsStats[idx] += nrOfWords;
            }
        }

        #region Properties IEditDistanceFileResults

        /// <summary>
        /// OptionalField on the backing field lets deserialization succeed when the serialized data
        /// has no value for it, and the property is then left null.
        /// </summary>
        [field: System.Runtime.Serialization.OptionalField]
        public EditDistanceDiffFileResults FirstVersion { get; set; }


        [field: System.Runtime.Serialization.OptionalField]
        public EditDistanceDiffFileResults SecondVersion { get; set; }

        public string DocumentFilePath { get; set; }

        public string UserName1 { get; set; }
        public string UserName2 { get; set; }
        public string Version1 { get; set; }
        public string Version2 { get; set; }
        #endregion Properties

        /// <summary>
        /// Sums another fuzzy result into this one: all eight slots of every status row, the
        /// match-rate list and the fuzzy-score sum, then merges the two version results. A null or
        /// non-fuzzy argument throws ArgumentException. The subtotal lists,
        /// AvgFuzzyDistanceCustomMinors, Language and the identity fields are left as they are.
        /// </summary>
        public void Add(IEditDistanceFileResults other)
        {
            if (!(other is FuzzyEditDistanceFileResults))
            {
                throw new ArgumentException("Invalid parameter type", "other");
            }
            var other_fuzzy = other as FuzzyEditDistanceFileResults;
            for (int i = 0; i < 8; ++i)
            {
                TotalStats[i] += other_fuzzy.TotalStats[i];
                XTransStats[i] += other_fuzzy.XTransStats[i];
                Rate101Stats[i] += other_fuzzy.Rate101Stats[i];
                Rate100Stats[i] += other_fuzzy.Rate100Stats[i];
                Rate99_95Stats[i] += other_fuzzy.Rate99_95Stats[i];
                Rate94_85Stats[i] += other_fuzzy.Rate94_85Stats[i];
                Rate84_75Stats[i] += other_fuzzy.Rate84_75Stats[i];
                Rate74_50Stats[i] += other_fuzzy.Rate74_50Stats[i];
                RateMTStats[i] += other_fuzzy.RateMTStats[i];
                RateNoInsStats[i] += other_fuzzy.RateNoInsStats[i];
            }
            matchRateList.AddRange(other_fuzzy.matchRateList);
            FuzzyScoreDotNrOfWords += other_fuzzy.FuzzyScoreDotNrOfWords;
            
            FirstVersion = EditDistanceDiffFileResults.Merge(FirstVersion, other_fuzzy.FirstVersion);
            SecondVersion = EditDistanceDiffFileResults.Merge(SecondVersion, other_fuzzy.SecondVersion);
        }

        /// <summary>
        /// Performs a deep copy on the union and returns it.
        /// </summary>
        /// <returns>A deep copy of the union.</returns>
        public IEditDistanceFileResults Clone()
        {
            // Builds the copy by adding this instance into a fresh one whose rows are all zero.
            // The subtotal lists are then replaced with copies, because Add does not sum them.
            // Language, DocumentFilePath, the user names and the versions are not set on the copy.
            var fdist = new FuzzyEditDistanceFileResults
            {
                DocumentGuid = this.DocumentGuid,
                FileName = this.FileName,
                AvgFuzzyDistanceCustomMinors = this.AvgFuzzyDistanceCustomMinors
            };
            fdist.Add(this);
            fdist.characterTotals = new List<long>(characterTotals);
            fdist.asianCharacterTotals = new List<long>(asianCharacterTotals);
            fdist.tagTotals = new List<long>(tagTotals);
            fdist.segmentTotals = new List<long>(segmentTotals);
            fdist.wordTotals = new List<long>(wordTotals);
            return fdist;
        }
    }
}
