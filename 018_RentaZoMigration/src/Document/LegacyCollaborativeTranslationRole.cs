namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The roles a legacy document's handoff assigns (LegacyDocumentInfo switches on them; the delivery details
	/// store them as 1000, 2000, 3000). Written: no part holds it.
	/// </summary>
	internal enum LegacyCollaborativeTranslationRole : ushort
	{
		Translator = 1000,
		Reviewer1 = 2000,
		Reviewer2 = 3000
	}
}
