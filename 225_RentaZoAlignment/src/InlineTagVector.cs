/*
 * Compares two sets of inline tag statistics keyed by tag name. The distance sums absolute
 * relative-frequency differences when the other vector contains every tag of this one, and
 * otherwise returns 100.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Alignment
{
    internal class InlineTagVector
    {

        private Dictionary<string, TagStatistics> inlineTags;
        private int numberOfDimension;

        public InlineTagVector(List<TagStatistics> tags, int newNumberOfDimension)
        {
            numberOfDimension = newNumberOfDimension > tags.Count ? tags.Count : newNumberOfDimension;
            inlineTags = new Dictionary<string, TagStatistics>();
            // Dictionary.Add throws ArgumentException if two statistics share a TagName.
            foreach (TagStatistics statistics in tags) inlineTags.Add(statistics.TagName, statistics);
        }

        public double distance(InlineTagVector theOther)
        {
            bool containsAll = true;
            double distance = 0;

            foreach (TagStatistics statistics in inlineTags.Values)
            {
                // Only this vector's tags are checked, so tags present only in the other are
                // ignored and the distance is not symmetric.
                if (!theOther.inlineTags.ContainsKey(statistics.TagName))
                {
                    containsAll = false;
                    break;
                }
            }
            if (containsAll)
            {
                foreach (TagStatistics statistics in inlineTags.Values)
                {
                    // The square root of a square is the absolute difference, so frequencies 0.5
                    // and 0.2 contribute 0.3.
                    distance += Math.Sqrt(Math.Pow(statistics.Relative_frequency - theOther.inlineTags[statistics.TagName].Relative_frequency, 2));
                }
            }
            else
            {
                distance += 100;
            }
            return distance;
        }
    }
}
