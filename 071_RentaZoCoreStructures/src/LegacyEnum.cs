namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Written from its caller (132's MSWordConverter, two-column RTF import, which casts these to ushort into a row's
	/// Decoration.TranslationState): the older names of the translation states, valued as the TranslationStates codes
	/// that a row stores.
	/// </summary>
	public static class LegacyEnum
	{
		public enum TranslationStateCode : ushort
		{
			Untranslated = TranslationStates.NotStarted,
			Draft = TranslationStates.PartiallyEdited,
			Final = TranslationStates.ManuallyConfirmed,
			Mistranslated = TranslationStates.Rejected
		}
	}
}
