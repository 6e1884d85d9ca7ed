namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// The values of QueryFilter.Tags (written from its callers, TMEditorFilterSortingControl and TMQuerySettingsDialog's
	/// radio buttons: 0 all entries, 1 with tags, 2 without tags; no part holds it).
	/// </summary>
	internal static class TagFilterType
	{
		public const int All = 0;
		public const int HasTags = 1;
		public const int NoTags = 2;
	}
}
