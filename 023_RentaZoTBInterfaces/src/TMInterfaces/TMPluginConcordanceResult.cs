namespace RentaZo.TMInterfaces
{
	/// <summary>A concordance search's items and the total number found (which can exceed the items returned).</summary>
	public class TMPluginConcordanceResult
	{
		public readonly int TotalCount;
		public readonly TMPluginConcordanceItem[] Items;

		public TMPluginConcordanceResult(int totalCount, TMPluginConcordanceItem[] items)
		{
			TotalCount = totalCount;
			Items = items;
		}

		/// <summary>An entry found, with the ranges of its source text that matched.</summary>
		public class TMPluginConcordanceItem
		{
			public readonly TMPluginConcordanceRangeInfo[] Ranges;
			public readonly TMPluginEntry Entry;

			public TMPluginConcordanceItem(TMPluginConcordanceRangeInfo[] ranges, TMPluginEntry entry)
			{
				Ranges = ranges;
				Entry = entry;
			}
		}

		/// <summary>A matched range: start and length in the text.</summary>
		public class TMPluginConcordanceRangeInfo
		{
			public readonly int Start, Length;

			public TMPluginConcordanceRangeInfo(int start, int length)
			{
				Start = start;
				Length = length;
			}
		}
	}
}
