/*
 * Holds a capped list of per-tag statistics and scores how alike two such lists are.
 * calculateRelativeFreqs turns each frequency into its share of the sum. differeceBasedDistance
 * combines a distance between those shares with the fraction of tag names both lists share. That
 * comparison writes shares into, and sorts, the lists of both vectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ReferenceDocuments.Alignment
{
    public class TagStatisticsVector
    {
        /// <summary>
        /// Comparisons read at most this many entries; the list can be added to through
        /// TagStatVector, so its Count may differ.
        /// </summary>
        private int topN;

        private List<TagStatistics> tagStatVector;

        public int TopN
        {
            get { return this.topN; }
        }

        public List<TagStatistics> TagStatVector
        {
            get { return this.tagStatVector; }
        }

        public TagStatisticsVector(int newTopN)
        {
            this.topN = newTopN;
            this.tagStatVector = new List<TagStatistics>();
        }

        public TagStatisticsVector(List<TagStatistics> list, int newTopN)
        {
            // Clamps the cap to the list length, so a list of 3 with newTopN 5 gives TopN 3 and
            // copies entries 0 to 2.
            if (newTopN > list.Count)
            {
                this.topN = list.Count;
            }
            else
            {
                this.topN = newTopN;
            }

            this.tagStatVector = new List<TagStatistics>();
            for (int i = 0; i < this.topN; i++)
            {
                this.tagStatVector.Add(list[i]);
            }
        }

        private int numberOfCommonTags(TagStatisticsVector theOther)
        {
            int res = 0;

            List<String> tagNames = new List<string>();
            List<String> otherTagNames = new List<string>();
            foreach (TagStatistics stats in theOther.TagStatVector) otherTagNames.Add(stats.TagName);
            foreach (TagStatistics stats in this.TagStatVector) tagNames.Add(stats.TagName);

            // Each name in the other vector that is found here counts once per occurrence, so a
            // name repeated there is counted more than once.
            foreach (String tag in otherTagNames)
                if (tagNames.Contains(tag)) res++;

            return res;
        }

        public uint getTheTotalNumberOfLookupTerms()
        {
            uint theSum = 0;
            foreach (TagStatistics stats in tagStatVector)
            {
                theSum = theSum + stats.Frequency;
            }

            return theSum;
        }

        public void calculateRelativeFreqs()
        {
            uint total = getTheTotalNumberOfLookupTerms();
            // With a zero sum the old relative frequencies are left unchanged; otherwise
            // frequencies 3 and 1 become 0.75 and 0.25.
            if (total > 0)
            {
                for (int i = 0; i < tagStatVector.Count; i++)
                {
                    tagStatVector[i].Relative_frequency = ((double)tagStatVector[i].Frequency / (double)total);
                }
            }
        }

        public float ratioOfCommonTags(TagStatisticsVector theOther)
        {
            int numComm = this.numberOfCommonTags(theOther);

            // Divides by the larger cap: 2 shared names with caps 4 and 5 give 0.4; if both caps
            // are 0, the float division gives NaN.
            int bsize = theOther.TopN > this.TopN ? theOther.TopN : this.TopN;
            float res = (float)numComm / (float)bsize;
            return res;
        }

        public float differeceBasedDistance(TagStatisticsVector theOther, double threshold)
        {
            //calculate the relative frequencies first
            this.calculateRelativeFreqs();
            theOther.calculateRelativeFreqs();

            tagStatVector.Sort();
            theOther.TagStatVector.Sort();

            int baseSize = Math.Min(Math.Min(this.TopN, tagStatVector.Count), Math.Min(theOther.TopN, theOther.TagStatVector.Count));

            float res = 0;

            if (tagStatVector.Count > 0 || theOther.TagStatVector.Count > 0)
            {
                for (int i = 0; i < baseSize; i++)
                {
                    res = res + (float)Math.Pow((tagStatVector[i].Relative_frequency - theOther.tagStatVector[i].Relative_frequency), 2);
                }

                // Unpaired leftover entries on either side add their share unsquared: shares {0.5,
                // 0.5} against {1.0} give 0.25 + 0.5 = 0.75, whose root is about 0.866.
                for (int j = baseSize; j < Math.Min(this.TopN, tagStatVector.Count); j++)
                {
                    res = res + (float)tagStatVector[j].Relative_frequency;
                }

                for (int j = baseSize; j < Math.Min(theOther.topN, theOther.TagStatVector.Count); j++)
                {
                    res = res + (float)theOther.TagStatVector[j].Relative_frequency;
                }

                res = (float)Math.Sqrt(res);

                if (res > threshold) res = 0;
                else
                {
                    // At or below the threshold the score is |log10(1/(1+√2−d))|, so d = 0.866
                    // gives about 0.19 and d = 0 gives about 0.38.
                    res = (float)Math.Abs(Math.Log10(1 / (1 + Math.Sqrt(2) - res)));    /*Needs to be changed if the threshold is different*/
                }

                return (float)res * this.ratioOfCommonTags(theOther);
            }
            else return 0;
        }
    }
}
