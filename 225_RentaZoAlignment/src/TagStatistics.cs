/*
 * Per-tag counts: a tag name, its attribute names, an absolute frequency, and a relative frequency
 * that TagStatisticsVector fills in.
 */
using System.Collections.Generic;
using System;

namespace RentaZo.Alignment
{
	public class TagStatistics : IComparable  
	{
		private string tagName;
		private List<string> attributeNames;
		private uint frequency;
		private double relative_frequency;

		public string TagName
		{
			get
			{
				return tagName;
			}

			set
			{
				tagName = value;
			}
		}

		public List<string> AtttributeNames
		{
			get
			{
				return attributeNames;
			}

			set
			{
				attributeNames = value;
			}
		}

		public uint Frequency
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

		public double Relative_frequency
		{
			get
			{
				return relative_frequency;
			}

			set
			{
				relative_frequency = value;
			}
		}

		public TagStatistics()
		{
			this.attributeNames = new List<string>();
			this.frequency = 0;
		}

		/// <summary>
		/// Orders by ascending Frequency, so List.Sort puts the rarest tags first; the cast throws
		/// for an argument of another type.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (((TagStatistics)obj).Frequency > this.Frequency)
			{
				return -1;
			}
			else if (((TagStatistics)obj).Frequency < this.Frequency)
			{
				return 1;
			}	
			return 0;
		}
	}
}
