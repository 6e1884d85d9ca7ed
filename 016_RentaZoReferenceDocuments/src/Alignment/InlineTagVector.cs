/*
 * Indexes per-tag statistics by tag name and compares two tag profiles by relative frequency. The
 * distance is one-sided: every tag of this vector must also appear in the other, otherwise the
 * result is 100, and tags found only in the other are ignored.
 */
using System;
using System.Collections.Generic;
namespace RentaZo.ReferenceDocuments.Alignment {
	class InlineTagVector
	{
		private Dictionary<string, TagStatistics> inlineTags;

		// different tags
		private int numberOfDimension;

		public InlineTagVector(List<TagStatistics> tags, int newNumberOfDimension)
		{
			if (newNumberOfDimension > tags.Count)
				numberOfDimension = tags.Count;
			else
				numberOfDimension = newNumberOfDimension;

			inlineTags = new Dictionary<string, TagStatistics>();

			foreach (TagStatistics ts in tags)
			{
				inlineTags.Add(ts.TagName, ts);
			}
			
		}

		public double distance(InlineTagVector theOther)
		{
			bool neverMatch = true;
			double dist = 0;

			foreach (TagStatistics ts in inlineTags.Values)
			{
				if (!theOther.inlineTags.ContainsKey(ts.TagName))
				{
					neverMatch = false;
					break;
				}
			}

			if (neverMatch)
			{
				foreach (TagStatistics ts in inlineTags.Values)
				{

					// The square root of a square is the absolute difference, so this sums an L1
					// distance over this vector's tags.
					dist += Math.Sqrt(Math.Pow(ts.Relative_frequency - theOther.inlineTags[ts.TagName].Relative_frequency, 2));
				}
			}
			else
			{
				dist += 100;
			}
			
			return dist;
		}

	}
}
