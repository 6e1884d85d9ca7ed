/*
 * Holds one matched term: its source text, result items, entries, and parallel lists where index n
 * of StartPosInSegment pairs with index n of LengthInSegment. Both constructors create only the
 * position lists, leaving ResultItems and Entries null.
 */
using System.Collections.Generic;
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.EuroTermBank
{
	class TermInSegment
	{
		public string SourceTerm { get; set; }
		public List<ResultItem> ResultItems { get; set; }
		public List<Entry> Entries { get; set; }
		public List<int> StartPosInSegment { get; set; }
		public List<int> LengthInSegment { get; set; }

		public TermInSegment()
		{
			StartPosInSegment = new List<int>();
			LengthInSegment = new List<int>();
		}

		public TermInSegment(string term, int startPosInSegment, int lengthInSegment)
		{
			SourceTerm = term;
			StartPosInSegment = new List<int>();
			LengthInSegment = new List<int>();
			StartPosInSegment.Add(startPosInSegment);
			LengthInSegment.Add(lengthInSegment);
		}
	}
}
