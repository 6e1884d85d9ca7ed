using System;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The older project document database (Translation Documents\TranslationDocData.sdf) as the
	/// project Migrator reads it: open, load each document as LegacyTranslationDocData, close.
	/// In no part in this form (242's RentaZo.Translation2SQL.Translation2SQLCeSerialiser, left
	/// out, gives the older RentaZo.Translation.TranslationDocData and hands the reading on to
	/// Translation2SQLSerialiser, which is in no part and whose tables no file names). So Load
	/// refuses each document; the Migrator logs that document as failed and goes on with the rest.
	/// </summary>
	public static class Translation2SQLCeSerialiser
	{
		private static string openDBPath;

		/// <summary>
		/// Throws while another project database is open; CloseProjectDB must come first.
		/// </summary>
		public static void OpenProjectDB(string dbPath)
		{
			if (openDBPath != null)
				throw new InvalidOperationException("OpenProjectDB called but previous connection is still open");
			openDBPath = dbPath;
		}

		public static void CloseProjectDB()
		{
			openDBPath = null;
		}

		public static LegacyTranslationDocData Load(string dbPath, Guid documentGuid, string docName, string targetLangCode)
		{
			if (openDBPath != dbPath)
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			throw new NotSupportedException("The reader of the older document database (Translation2SQLSerialiser) is in no part: document '" + docName + "' cannot be loaded.");
		}

		/// <summary>
		/// The header of one document (a view's source documents and row origins, for the project migration's
		/// ConverterFactory). Refused like Load: the reader of the older database is in no part.
		/// </summary>
		public static LegacyTranslationDocData LoadDocHeader(string dbPath, string docName, string targetLangCode)
		{
			if (openDBPath != dbPath)
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			throw new NotSupportedException("The reader of the older document database (Translation2SQLSerialiser) is in no part: the header of document '" + docName + "' cannot be loaded.");
		}
	}
}
