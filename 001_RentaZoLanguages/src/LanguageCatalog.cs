/*
 * Field-only holder for language records, their defaults, per-service code maps, non-spacing
 * source and target lists, and a set of major codes; it has no methods.
 */
using System.Collections.Generic;

namespace RentaZo.Languages
{
	internal sealed class LanguageCatalog
	{
		public LanguageData.InnerLanguageDataItem[] Items;
		public LanguageData.InnerLanguageDataItem Defaults;
		public Dictionary<string, string> MyMemory;
		public Dictionary<string, string> Ios;
		public Dictionary<string, string> Antidote;
		public Dictionary<string, string> ScriptFamily;
		public Dictionary<string, string> SdlLocale;
		public string[] NonSpacingSources;
		public string[] NonSpacingTargets;
		public HashSet<string> LegacyOnlyTargetMajors;
	}
}
