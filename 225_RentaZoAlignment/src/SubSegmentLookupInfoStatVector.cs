/*
 * Counts how often each lookup info ID occurs across segments and compares two such count vectors.
 * updateFromSegment and updateFormSegment2 build statVector and the parallel ids list. distance
 * then turns the counts into relative frequencies, sorts both vectors, and scores their
 * rank-by-rank difference scaled by the share of IDs the two have in common. Relative frequencies
 * and sorting are recomputed inside distance, which changes the order of both vectors.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Alignment
{
    public class SubSegmentLookupInfoStatVector
    {
        private int topN;
        private List<SubSegmentLookupInfoStat> statVector;
        private List<string> ids;

        public int TopN
        {
            get
            {
                return topN;
            }
            set
            {
                this.topN = value;
            }
        }

        public List<SubSegmentLookupInfoStat> LookupInfoStatVector
        {
            get
            {
                return statVector;
            }
            set
            {
                this.statVector = value;
            }
        }

        public List<string> IDs
        {
            get
            {
                return ids;
            }
            set
            {
                ids = value;
            }
        }

        public SubSegmentLookupInfoStatVector()
        {
            statVector = new List<SubSegmentLookupInfoStat>();
            ids = new List<string>();
        }

        public SubSegmentLookupInfoStatVector(int newTopN)
        {
            statVector = new List<SubSegmentLookupInfoStat>();
            this.topN = newTopN;
            ids = new List<string>();
        }

        private void extractNames()
        {
            foreach (SubSegmentLookupInfoStat stat in statVector)
            {
                if (!ids.Contains(stat.LookupInfo.ID))
                    ids.Add(stat.LookupInfo.ID);
            }
        }

        /// <summary>
        /// Joins the relative frequencies of the first topN entries, each followed by '|'; for
        /// example, 0.5 and 0.25 give "0.5|0.25|". The values are whatever the last
        /// calculateRelativeFreqs call set.
        /// </summary>
        public string getTopN()
        {
            string ret = "";
            for (int i = 0; i < topN; i++)
            {
                ret += statVector[i].RelativeFrequency.ToString();
                ret += "|";
            }
            return ret;
        }

        public void updateFromSegment(SegmentCollection segCollection)
        {
            foreach (Segment segm in segCollection)
            {
                updateFormSegment2(segm);
            }

        }

        /// <summary>
        /// Segments without lookup infos change nothing. Otherwise, each info with a new ID gets a
        /// stat with frequency 1, appended together with its ID so both lists stay in step. A
        /// repeated ID, even within the same segment, raises the frequency at that ID's index.
        /// </summary>
        public void updateFormSegment2(Segment segm)
        {
            if (segm.SubSegmentLookupInfos != null)
            {
                // Rebuilds ids from statVector, which sorting may have reordered, so that IDs.IndexOf
                // stays aligned with statVector indexes while the loop counts terms.
                ids.Clear();
                extractNames();
                foreach (SubSegmentLookupInfo lInfo in segm.SubSegmentLookupInfos)
                {
                    if (!ids.Contains(lInfo.ID))
                    {
                        SubSegmentLookupInfoStat newStat = new SubSegmentLookupInfoStat();
                        newStat.LookupInfo = lInfo;
                        newStat.Frequency = 1;
                        statVector.Add(newStat);
                        ids.Add(lInfo.ID);
                    }
                    else
                    {
                        statVector[ids.IndexOf(lInfo.ID)].Frequency += 1;
                    }
                }
                // topN is capped at the number of distinct IDs so far; for example, topN 5 with 3
                // IDs becomes 3, and it never grows back.
                topN = statVector.Count < topN ? statVector.Count : topN;
            }
        }

        public int getTheTotalNumberOfLookupTerms()
        {
            int ret = 0;
            foreach (SubSegmentLookupInfoStat stat in statVector)
            {
                ret += stat.Frequency;
            }
            return ret;
        }

        public void calculateRelativeFreqs()
        {
            int theTotalTermFreqs = getTheTotalNumberOfLookupTerms();
            for (int i = 0; i < statVector.Count; i++)
            {
                statVector[i].RelativeFrequency = ((double)statVector[i].Frequency) / ((double)theTotalTermFreqs);
            }
        }

        public void sortTheList()
        {
            statVector.Sort();
        }

        /// <summary>
        /// Returns true as soon as any entry of actualIDs is also in theOthers, and false for an
        /// empty actualIDs.
        /// </summary>
        public bool existsSameTBID(List<string> actualIDs, List<string> theOthers)
        {
            foreach (string i in actualIDs)
            {
                if (theOthers.Contains(i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the entries of theOther.IDs that are present in this IDs list, which reflects the
        /// last update.
        /// </summary>
        private int identicalIDs(SubSegmentLookupInfoStatVector theOther)
        {
            int ret = 0;
            foreach (string i in theOther.IDs)
            {
                if (IDs.Contains(i))
                    ret++;
            }
            return ret;
        }

        /// <summary>
        /// Divides the shared IDs by the larger topN and returns 0 when both are 0. For example,
        /// topN 3 and 5 with 2 shared IDs give 0.4.
        /// </summary>
        private float identicalRatio(SubSegmentLookupInfoStatVector theOther)
        {
            float ret = 0;
            int max = topN < theOther.TopN ? theOther.topN : topN;
            if (max > 0)
            {
                ret = ((float)identicalIDs(theOther)) / ((float)max);
            }
            return ret;
        }

        /// <summary>
        /// Takes the smaller topN as n, refreshes and sorts both vectors, then sums the squared
        /// differences of the first n relative frequencies by rank, not by ID.
        /// </summary>
        public float distance(SubSegmentLookupInfoStatVector theOther, float threshold)
        {
            double ret = 0;
            int n = topN < theOther.TopN ? topN : theOther.TopN;

            calculateRelativeFreqs();
            theOther.calculateRelativeFreqs();

            statVector.Sort();
            theOther.statVector.Sort();

            List<string> myIDs = new List<string>();
            List<string> theirIDs = new List<string>();
            foreach (SubSegmentLookupInfoStat stat in LookupInfoStatVector)
            {
                myIDs.Add(stat.LookupInfo.ID);
            }
            foreach (SubSegmentLookupInfoStat stat in theOther.LookupInfoStatVector)
            {
                theirIDs.Add(stat.LookupInfo.ID);
            }

            // If either vector is empty, the difference stays 0, which gives the top score before
            // the scaling by identicalRatio.
            if (myIDs.Count > 0 && theirIDs.Count > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    ret += Math.Pow(statVector[i].RelativeFrequency - theOther.statVector[i].RelativeFrequency, 2);
                }
                ret = Math.Sqrt(ret);
            }

            // All relative frequencies are non-negative and sum to 1, so the difference is at most
            // sqrt(2) and 1 + sqrt(2) - ret stays at least 1. The score is log10 of that value:
            // 0.383 for identical prefixes, 0 at sqrt(2), and 0 whenever ret exceeds the
            // threshold.
            if (ret > threshold)
            {
                ret = 0;
            }
            else
            {
                ret = Math.Abs(Math.Log10(1 / (1 + Math.Sqrt(2) - ret)));
            }
            return (float)ret * identicalRatio(theOther);
        }
    }
}
