/*
 * Scores how alike two strings are: each pair of adjacent characters is packed into one uint, the
 * list is sorted, and the match rate is the Dice coefficient.
 */
namespace RentaZo.ReferenceDocuments.GUI
{
	using System;
	using System.Collections.Generic;

	class BiGramList
	{
		public BiGramList(string s)
		{
			bigrams = new List<uint>();
			if (s.Length < 2)
				return;

			for (int i = 0; i < s.Length-1; i++)
			{
				uint n = s[i];
				n = (n << 16) + s[i+1];
				bigrams.Add(n);
			}
			bigrams.Sort();
		}

		/// <summary>
		/// A merge walk over both sorted lists counts shared bigrams. For "abc" and "abd" the lists
		/// are {ab,bc} and {ab,bd}, one is shared, and the rate is 2*1/4 = 0.5.
		/// </summary>
		public float GetMatchRate(BiGramList other)
		{
			int i = 0, j = 0;
			int found = 0;
			while ((i < bigrams.Count) && (j < other.bigrams.Count))
			{
				if (bigrams[i] == other.bigrams[j])
				{
					i++;
					j++;
					found++;
				}
				else if (bigrams[i] < other.bigrams[j])
				{
					i++;
				}
				else
				{
					j++;
				}
			}
			return (bigrams.Count + other.bigrams.Count) == 0 ? 0f : (found * 2.0f) / (bigrams.Count + other.bigrams.Count);
		}

		private List<uint> bigrams;
	}
}
