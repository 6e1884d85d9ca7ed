/*
 * Holds one tag's name, attribute names, occurrence count and relative frequency for the aligner;
 * the relative frequency is set from outside, not derived here.
 */
using System;
using System.Collections.Generic;
namespace RentaZo.ReferenceDocuments.Alignment {
	/// <summary>
	/// Stores information about tags for the alignment algorithm.
	/// </summary>
	public class TagStatistics:IComparable {
		private string tagName;
		private List<string> attributeNames;
		private uint frequency;
		private double relative_frequency;

		public string TagName 
		{
			get { return this.tagName; }
			set { this.tagName = value; }
		}

		public List<string> AtttributeNames 
		{
			get { return this.attributeNames; }
			set { this.attributeNames = value; }
		}

		public uint Frequency 
		{
			get { return this.frequency; }
			set { this.frequency = value; }
		}

		public double Relative_frequency
		{
			get { return relative_frequency; }
			set { relative_frequency = value; }
		}

		public TagStatistics()
		{
			// Starts with an empty attribute list and a zero count, and the name stays null until
			// it is set.
			attributeNames = new List<string>();
			frequency = 0;
		}

		/// <summary>
		/// Orders by ascending frequency, so List.Sort puts the rarest tag first, which is the
		/// reverse of SubSegmentLookupInfoStat.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (((TagStatistics)obj).Frequency > Frequency) 
			{
				return -1;
			}
			else if (((TagStatistics)obj).Frequency < Frequency) 
			{
				return 1;
			}
			else 
			{
				return 0;
			}
		}
	}
}
