/*
 * Kinds of items that can conflict while restoring.
 */
namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal enum ConflictingItemType
	{
		Projects,
		TranslationMemories,
		TermBases,
		LiveDocs,
		Muses,
		LightResources,
		RentaZoOptions
	}
}
