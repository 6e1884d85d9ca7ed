// Written (no part holds it): the roles a legacy document's segment status records as last modifier; the compact format
// stores them as codes of its own (LegacyTranslationSegmentStatus), the numbers here are not persisted.
namespace RentaZo.Migration.Document
{
	internal enum FullRoles : ushort
	{
		Nobody,
		Translator,
		Reviewer1,
		Reviewer2,
		ProjectManager
	}
}
