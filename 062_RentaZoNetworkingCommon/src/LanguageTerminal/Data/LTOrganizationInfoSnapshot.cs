/*
 * Serializable copy of an organization's default unit, its linguist throughput and its
 * weighted-count switch.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.UC3;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTOrganizationInfoSnapshot
	{
		public UC3DefaultUnit DefaultUnit;
		public LTDailyThroughput[] LinguistThroughput;
		public bool UseWeightedCounts;

		/// <summary>
		/// Leaves LinguistThroughput null, DefaultUnit at TotalWordCount (its 0 member) and
		/// UseWeightedCounts false.
		/// </summary>
		public LTOrganizationInfoSnapshot() { }

		public LTOrganizationInfoSnapshot(UC3DefaultUnit defaultUnit, LTDailyThroughput[] linguistThroughput, bool useWeightedCounts)
		{
			DefaultUnit = defaultUnit;
			LinguistThroughput = linguistThroughput;
			UseWeightedCounts = useWeightedCounts;
		}
	}
}
