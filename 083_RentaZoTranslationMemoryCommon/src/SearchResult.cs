/*
 * Serializable record of where a search match was found and its range.
 */
using System;

namespace RentaZo.TranslationMemory.Common
{
	[Serializable]
	public class SearchResult
	{
		public int ListPosition;
		public SearchSideTM FoundSide;
		public int RangeStart;
		public int RangeLength;
	}
}
