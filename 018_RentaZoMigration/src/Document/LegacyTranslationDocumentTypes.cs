using System;


namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Legacy types of translation documents. The values of the "ImportTranslationDocumentType"
	/// enumeration type should be the same.
	/// </summary>
	/// <remarks>
	/// WARNING: the descriptions of the values are stored in the database; if a value is changed
	/// here, an update script must be written both for the database structure in
	/// RentaZo.Server.Database as well as for relevant data migrations so that a conversion to
	/// V10 take place correctly on upgrade.
	/// </remarks>
	internal static class LegacyTranslationDocumentTypes
	{
		/// <summary>
		/// These byte values are persisted; do not renumber. Only 1 and 2 are server types.
		/// </summary>
		public const byte Local = 0;
		public const byte OnlineLive = 1;
		public const byte OnlineDesktop = 2;

		public static bool IsLocal(byte docType)
		{
			return docType == Local;
		}

		public static bool IsServer(byte docType)
		{
			return docType == OnlineLive
				|| docType == OnlineDesktop;
		}

		/// <summary>
		/// Any value other than 0, 1 or 2 throws, whereas IsLocal and IsServer simply return false
		/// for it.
		/// </summary>
		public static void AssertValidValue(byte docType)
		{
			if (docType != Local && docType != OnlineLive && docType != OnlineDesktop)
			{
				throw new ArgumentException("Invalid translation document type value.");
			}
		}
	}
}
