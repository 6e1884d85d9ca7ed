using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// TMQuery.cs's ConcordanceRequest loads its settings and filters into made objects (CompactLoad), where 071's
	/// ConcordanceSettings and this part's TMSettingsFilter load by constructor: these members read them so.
	/// </summary>
	internal static class ConcordanceSettingsCompactLoad
	{
		public static void CompactLoad(this ConcordanceSettings settings, ByteBuffer buf)
		{
			ConcordanceSettings loaded = new ConcordanceSettings(buf);
			settings.CaseSensitive = loaded.CaseSensitive;
			settings.IgnorePunctuation = loaded.IgnorePunctuation;
			settings.NumericEquivalence = loaded.NumericEquivalence;
			settings.TargetSideSearch = loaded.TargetSideSearch;
			settings.SortData = loaded.SortData;
			settings.Limit = loaded.Limit;
			settings.TargetFilterStrings = loaded.TargetFilterStrings;
			settings.TransSettings = loaded.TransSettings;
		}
	}

	public partial class TMSettingsFilter
	{
		public void CompactLoad(ByteBuffer buf)
		{
			TMSettingsFilter loaded = new TMSettingsFilter(buf);
			SoftFiltersAddUpPenalty = loaded.SoftFiltersAddUpPenalty;
			TMFilters = loaded.TMFilters;
		}
	}
}
