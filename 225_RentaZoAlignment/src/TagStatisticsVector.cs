/*
 * Holds up to topN tag statistics for one side and scores how similar two such vectors are.
 * differeceBasedDistance computes relative frequencies and sorts both lists by ascending
 * frequency. It then measures the rank-by-rank difference, including the unmatched tail of the
 * longer list, maps it to a score that falls to 0 at the threshold, and scales that score by the
 * share of common tag names.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Alignment
{
    public class TagStatisticsVector
    {
        private int topN;
        private List<TagStatistics> tagStatVector;

        public int TopN
        {
            get { return topN; }
        }

        public List<TagStatistics> TagStatVector
        {
            get { return tagStatVector; }
        }

        public TagStatisticsVector(int newTopN)
        {
            topN = newTopN;
            this.tagStatVector = new List<TagStatistics>();
        }

        /// <summary>
        /// Keeps the first min(newTopN, list.Count) entries in the given order and sets topN to
        /// that count; for example, requesting 5 from a list of 3 keeps 3.
        /// </summary>
        public TagStatisticsVector(List<TagStatistics> list, int newTopN)
        {
            if (newTopN > list.Count)
            {
                topN = list.Count;
            }
            else
            {
                topN = newTopN;
            }
            tagStatVector = new List<TagStatistics>();
            for (int i = 0; i < topN; i++)
            {
                tagStatVector.Add(list[i]);
            }
        }

        /// <summary>
        /// Each tag name in theOther is counted once per occurrence if it is found among this
        /// vector's names.
        /// </summary>
        private int numberOfCommonTags(TagStatisticsVector theOther)
        {
            int ret = 0;
            List<string> myTags = new List<string>();
            List<string> theirTags = new List<string>();
            foreach (TagStatistics stat in theOther.TagStatVector)
            {
                theirTags.Add(stat.TagName);
            }
            foreach (TagStatistics myStat in TagStatVector)
            {
                myTags.Add(myStat.TagName);
            }
            foreach (string name in theirTags)
            {
                if (myTags.Contains(name))
                {
                    ret++;
                }
            }
            return ret;
        }

        public uint getTheTotalNumberOfLookupTerms()
        {
            uint ret =0;
            foreach (TagStatistics stat in tagStatVector)
            {
               ret += stat.Frequency;
            }
            return ret;
        }

        public void calculateRelativeFreqs()
        {
            uint theTotalTermFreqs = getTheTotalNumberOfLookupTerms();
            // With a zero total, the previous relative frequencies are left as they are.
            if (theTotalTermFreqs > 0)
            {
                for (int i = 0; i < tagStatVector.Count; i++)
                {
                    tagStatVector[i].Relative_frequency = ((double)tagStatVector[i].Frequency) / ((double)theTotalTermFreqs);
                }
            }
        }

        /// <summary>
        /// minTopN holds the larger TopN, so 2 common tags with TopN 2 and 4 give 0.5; with both
        /// TopN at 0, the float division yields NaN.
        /// </summary>
        public float ratioOfCommonTags(TagStatisticsVector theOther)
        {
            int numberOfCommon = numberOfCommonTags(theOther);
            int minTopN = theOther.TopN > topN ? theOther.TopN : topN;
            return ((float)numberOfCommon) / ((float)minTopN);
        }

        public float differeceBasedDistance(TagStatisticsVector theOther, double threshold)
        {
            calculateRelativeFreqs();
            theOther.calculateRelativeFreqs();

            tagStatVector.Sort();
            theOther.TagStatVector.Sort();

            // n is the length over which both lists can be compared: each side is limited by its
            // own topN and by its actual count.
            int n = Math.Min(Math.Min(topN, tagStatVector.Count), Math.Min(theOther.TopN, theOther.TagStatVector.Count));
            float ret = 0;
            if (tagStatVector.Count > 0 || theOther.TagStatVector.Count > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    ret += (float)Math.Pow(tagStatVector[i].Relative_frequency - theOther.tagStatVector[i].Relative_frequency, 2);
                }

                // Entries of the longer list beyond n add their relative frequency unsquared. For
                // example, 0.25 and 0.75 with TopN 2 against 1.0 with TopN 1 give n 1 and a sum of
                // 0.5625 + 0.75 = 1.3125, whose root is about 1.146.
                for (int i = n; i < Math.Min(TopN, tagStatVector.Count); i++)
                {
                    ret += (float)tagStatVector[i].Relative_frequency;
                }

                for (int i = n; i < Math.Min(theOther.topN, theOther.TagStatVector.Count); i++)
                {
                    ret += (float)theOther.TagStatVector[i].Relative_frequency;
                }

                ret = (float)Math.Sqrt(ret);

                // Above the threshold the score is 0; otherwise it is log10(1 + sqrt(2) - ret),
                // for example about 0.103 for 1.146, before scaling by the common-tag ratio. Two
                // empty vectors return 0 directly.
                if (ret > threshold)
                {
                    ret = 0;
                }
                else
                {
                    ret = (float)(Math.Abs(Math.Log10(1 / (1 + Math.Sqrt(2) - ret))));
                }

                return ret * ratioOfCommonTags(theOther);
            }
            return 0;
        }
    }
}
