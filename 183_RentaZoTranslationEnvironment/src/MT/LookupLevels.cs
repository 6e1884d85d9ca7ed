namespace RentaZo.TranslationEnvironment.MT
{
	/// <summary>
	/// The numeric values are ordered from never to always.
	/// </summary>
	public enum LookupLevels
	{
		Never = 0,
		OnNoGoodTMMatch = 1,
		OnNoExactTMMatch = 2,
		Always = 3,
		// The newer lookup modes 210's ProjectMTManager and MTLegacySettingsMigrator (main chain: 120 ProjectDocument,
		// RentaZoApp) set and test; own values (MTSettingsData is saved by name): no lookup; ask MT when the best TM hit
		// is below the good match rate (MatchPatch) or below 100 (MatchPatchBenchmark); always ask (FullAutoLookup);
		// the migrated forms of the old Always / OnNoExactTMMatch / OnNoGoodTMMatch grid conditions.
		NoLookup = 4,
		MatchPatch = 5,
		MatchPatchBenchmark = 6,
		FullAutoLookup = 7,
		PreferredEngineBeforeTM = 8,
		AlwaysNewMTOnly = 9,
		IfNoExactMatch = 10,
	}
}
