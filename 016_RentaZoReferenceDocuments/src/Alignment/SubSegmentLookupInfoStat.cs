/*
 * Counts how often each lookup info, keyed by Id, occurs across aligner units, and compares two
 * such frequency profiles. The entry of statVector and the entry of ids at the same index describe
 * the same Id. Counts are found through ids.IndexOf, so every change to the order of statVector is
 * followed by a rebuild of ids. distance computes relative frequencies, sorts both sides by
 * descending frequency and compares them rank by rank.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// Stores information about the frequencies of TBs and termbases
	/// </summary>
	public class SubSegmentLookupInfoStat: IComparable
	{
		private SubSegmentLookupInfo lookupInfo;
		private int frequency;
		private double relativeFrequency;

		public SubSegmentLookupInfo LookupInfo
		{
			get
			{
				return this.lookupInfo;
			}

			set
			{
				this.lookupInfo = value;
			}
		}

		public int Frequency
		{
			get
			{
				return this.frequency;
			}

			set
			{
				this.frequency = value;
			}
		}

		public double RelativeFrequency
		{
			get
			{
				return this.relativeFrequency;
			}

			set
			{
				this.relativeFrequency = value;
			}
		}

		public SubSegmentLookupInfoStat()
		{
			this.lookupInfo = null;
			this.frequency = 0;
			this.relativeFrequency = 0.0;
		}

		/// <summary>
		/// Equality depends only on the LookupInfo values, compared with their == operator;
		/// frequencies are ignored.
		/// </summary>
		public static bool operator ==(SubSegmentLookupInfoStat a, SubSegmentLookupInfoStat b)
		{
			return a.LookupInfo == b.LookupInfo;
		}

		public static bool operator !=(SubSegmentLookupInfoStat a, SubSegmentLookupInfoStat b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Sorts descending by frequency, so after sorting the most frequent entry comes first.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (((SubSegmentLookupInfoStat)obj).Frequency > Frequency) 
			{
				return 1;
			}
			else if (((SubSegmentLookupInfoStat)obj).Frequency < Frequency) 
			{
				return -1;
			}
			else 
			{
				return 0;
			}
		}
	}

	public class SubSegmentLookupInfoStatVector
	{
		/// <summary>
		/// The number of top-ranked entries to compare; updateFormSegment2 lowers it to the entry
		/// count when there are fewer entries.
		/// </summary>
		private int topN;
		private List<SubSegmentLookupInfoStat> statVector;
		private List<string> ids;

		
		public int TopN
		{
			get
			{
				return this.topN;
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
				return this.statVector;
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
				return this.ids;
			}

			set
			{
				this.ids = value;
			}
		}

		public SubSegmentLookupInfoStatVector()
		{
			statVector = new List<SubSegmentLookupInfoStat>();
			this.ids = new List<string>();
		}

		public SubSegmentLookupInfoStatVector(int newTopN)
		{
			statVector = new List<SubSegmentLookupInfoStat>();
			this.topN = newTopN;
			this.ids = new List<string>();
		}
		
		private void extractNames()
		{
			foreach (SubSegmentLookupInfoStat lis in this.statVector)
			{
				if (!this.ids.Contains(lis.LookupInfo.Id))
				{
					this.ids.Add(lis.LookupInfo.Id);
				}
			}
		}

		/// <summary>
		/// Builds the first topN relative frequencies, each followed by '|', such as "0.75|0.25|";
		/// topN must not exceed the entry count.
		/// </summary>
		public string getTopN()
		{
			string result = "";

			for (int i = 0; i < this.topN; i++)
			{
				result += this.statVector[i].RelativeFrequency.ToString();
				result += "|";
			}

			return result;
		}

		public void updateFromSegment(AlignerUnitCollection aus)
		{
			foreach (AlignerUnit au in aus)
			{
				this.updateFormSegment2(au);
			}
		}

		public void updateFormSegment2(AlignerUnit au)
		{
			if (au.SubSegmentLookupInfos != null)
			{
				// Rebuilding ids first also covers entries supplied through the
				// LookupInfoStatVector setter.
				this.extractNames();
			
				foreach (SubSegmentLookupInfo ssl in au.SubSegmentLookupInfos)
				{
					// A new Id starts at frequency 1 with its ids entry at the same index, while a
					// known Id is incremented; for example, lookups A, B, A give A 2 and B 1.
					if (!this.ids.Contains(ssl.Id))
					{
						SubSegmentLookupInfoStat stat = new SubSegmentLookupInfoStat();

						stat.LookupInfo = ssl;
						stat.Frequency = 1;

						this.statVector.Add(stat);
					
						ids.Add(ssl.Id);
					}
					else
					{
						this.statVector[this.ids.IndexOf(ssl.Id)].Frequency += 1;
					}
				}

				if (this.statVector.Count < this.topN)
				{
					this.topN = this.statVector.Count;
				}
			}
		}

		public int getTheTotalNumberOfLookupTerms()
		{
			int sum = 0;

			foreach (SubSegmentLookupInfoStat elem in this.statVector)
			{
				sum += elem.Frequency;
			}

			return sum;
		}

		public void calculateRelativeFreqs()
		{
			int totalSum = this.getTheTotalNumberOfLookupTerms();

			for (int i = 0; i < this.statVector.Count; i++)
			{
				// Each count is divided by the sum of all counts; for example, 3 and 1 give 0.75
				// and 0.25.
				statVector[i].RelativeFrequency = (double) (this.statVector[i].Frequency) / totalSum;
			}
		}

		public void sortTheList()
		{
			this.statVector.Sort();
			this.ids.Clear();
			this.extractNames();
		}

		public bool existsSameTBID(List<String> actualIDs, List<String> theOthers)
		{
			foreach (string idElem in actualIDs)
			{
				if (theOthers.Contains(idElem))
				{
					return true;
				}
			}

			return false;
		}

		private int identicalIDs(SubSegmentLookupInfoStatVector theOther)
		{
			int ret = 0;

			// Counts every Id of the other vector, not just its top N, that also occurs here.
			foreach (string idElem in theOther.IDs)
			{
				if (this.IDs.Contains(idElem))
				{
					ret++;
				}
			}

			return ret;
		}

		private float identicalRatio(SubSegmentLookupInfoStatVector theOther)
		{
			float ret = 0;
			// Divides by the larger topN; for example, topN 5 and 3 with 2 shared Ids give 0.4.
			// When both are 0 the ratio stays 0.
			int denominator = this.topN < theOther.TopN ? theOther.topN : this.topN;

			if (denominator > 0)
			{ 
				ret = (float) this.identicalIDs(theOther) / denominator;
			}

			return ret;
		}
		
		/// <summary>
		/// Both vectors are changed: their relative frequencies are recomputed and their lists
		/// re-sorted.
		/// </summary>
		public float distance(SubSegmentLookupInfoStatVector theOther, float threshold)
		{
			double dist = 0;
			// Entries are paired by rank, not by Id, over the smaller of the two topN values.
			int numOfDimensions = this.topN < theOther.TopN ? this.topN : theOther.TopN;

			this.calculateRelativeFreqs();
			theOther.calculateRelativeFreqs();

			// Sorting reorders statVector, so ids is rebuilt in the new order to keep later IndexOf
			// lookups pointing at the right entry.
			this.statVector.Sort();
			theOther.statVector.Sort();
			this.ids.Clear();
			this.extractNames();
			theOther.ids.Clear();
			theOther.extractNames();

			List<String> actualIDs = new List<String>();
			List<String> others = new List<String>();
			
			foreach (SubSegmentLookupInfoStat elem in this.LookupInfoStatVector)
			{
				actualIDs.Add(elem.LookupInfo.Id);
			}
			
			foreach (SubSegmentLookupInfoStat elem in theOther.LookupInfoStatVector)
			{
				others.Add(elem.LookupInfo.Id);
			}

			// If either side has no entries the distance stays 0, and identicalRatio then scales
			// the result to 0.
			if (actualIDs.Count > 0 && others.Count > 0)
			{
				for (int i = 0; i < numOfDimensions; i++)
				{
					dist += Math.Pow(this.statVector[i].RelativeFrequency - theOther.statVector[i].RelativeFrequency, 2);
				}
				dist = Math.Sqrt(dist);
			}

			if (dist > threshold)
			{
				dist = 0;
			}
			else
			{
				dist = Math.Abs(Math.Log10(1/(1+Math.Sqrt(2)-dist)));
			}

			// The closeness score is weighted by the share of Ids the two vectors have in common.
			return (float) (dist)*(this.identicalRatio(theOther));
		}
	}
}
