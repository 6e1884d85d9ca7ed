namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The legacy document kinds LegacyTranslationDocInfo.IsOnlineDocument tests; Online is the value
	/// LegacyTranslationDocumentTypes calls OnlineLive. Written: no part holds it.
	/// </summary>
	internal enum LegacyTranslationDocumentType : byte
	{
		Local = 0,
		Online = 1
	}
}
