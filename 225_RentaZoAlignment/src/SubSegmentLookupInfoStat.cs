/*
 * Pairs one SubSegmentLookupInfo with its occurrence count and relative frequency, so arrays of
 * these can be sorted by count with Array.Sort through CompareTo and matched by lookup info
 * through the equality operators.
 */
using System;

using RentaZo.Common;

namespace RentaZo.Alignment
{
	public class SubSegmentLookupInfoStat : IComparable
	{
		private SubSegmentLookupInfo lookupInfo;

		public SubSegmentLookupInfo LookupInfo
		{
			get
			{
				return lookupInfo;
			}

			set
			{
				lookupInfo = value;
			}
		}

		private int frequency;

		public int Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				frequency = value;
			}
		}

		private double relativeFrequency;

		public double RelativeFrequency
		{
			get
			{
				return relativeFrequency;
			}
			set
			{
				relativeFrequency = value;
			}
		}

		/// <summary>
		/// Starts with a new lookup info rather than null, so LookupInfo can be read before it is
		/// set.
		/// </summary>
		public SubSegmentLookupInfoStat()
		{
			lookupInfo = new SubSegmentLookupInfo();
			frequency = 0;
			relativeFrequency = 0.0;
		}

		/// <summary>
		/// Equality looks only at LookupInfo, so two stats with different frequencies still compare
		/// equal when their lookup infos do.
		/// </summary>
		public static bool operator ==(SubSegmentLookupInfoStat a, SubSegmentLookupInfoStat b)
		{
			return (a.LookupInfo == b.LookupInfo);
		}

		public static bool operator !=(SubSegmentLookupInfoStat a, SubSegmentLookupInfoStat b)
		{
			return !(a == b);
		}

		//Needed for Array.Sort
		public int CompareTo(object obj)
		{
			// Sorts descending by Frequency, so 7 comes before 3; equal counts return 0, and
			// because Array.Sort is unstable, ties keep no fixed order.
			if (((SubSegmentLookupInfoStat)obj).Frequency > this.Frequency) return 1;
			else if (((SubSegmentLookupInfoStat)obj).Frequency < this.Frequency) return -1;
			else return 0;
		}
	}
}
