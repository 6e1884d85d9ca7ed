using System;
using System.IO;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The legacy translation document data, as the binary formatter wrote the old TranslationDocData
	/// (LegacyDocDataSerializationBinder maps that type here, so the field names are the old ones): three
	/// parallel collections (source, target, status of each row) and the document's metadata. Written from
	/// its callers (LegacyTranslationDocument, DocumentMigrator, MbdImporter): no part holds it. Public: 120's
	/// migrator hands it to DocumentMigrator.
	/// </summary>
	[Serializable]
	public class LegacyTranslationDocData
	{
		internal LegacySegmentCollection target;
		internal LegacySegmentCollection source;
		internal LegacyTranslationStatusCollection translationStatusCollection;
		public string TargetLangCode;
		public Guid DocumentGuid;
		internal LegacySegmentHashTable repetitionInsideDoc;
		public string originalDocPath;
		LegacyDocumentStatus documentStatus;
		public DocumentConverterConfigurationBase commonConfiguration;
		public bool StringIDContext;
		public LegacyViewSourceInfo viewInfo;
		public bool NoSplitJoin;
		internal LegacyMajorVersionInfo DocVersion;

		/// <summary>
		/// The current document's version info, kept while its older versions are loaded.
		/// </summary>
		[NonSerialized]
		internal LegacyMajorVersionInfo fallBackDocVersion;

		internal LegacySegmentCollection _source { get { return source; } set { source = value; } }
		internal LegacySegmentCollection _target { get { return target; } set { target = value; } }
		internal LegacyTranslationStatusCollection _translationStatusCollection { get { return translationStatusCollection; } set { translationStatusCollection = value; } }

		internal void ConvertTextHolderAddressing(LegacySegmentCollection.TextHolderAddressingType addrType)
		{
			source.ConvertTextHolderAddressing(addrType);
			target.ConvertTextHolderAddressing(addrType);
		}

		/// <summary>
		/// As the current TranslationDocData does after loading: target rows take their source's id, and
		/// the statuses' permanent errors and warnings are loaded.
		/// </summary>
		public void OnDeserialized()
		{
			if (translationStatusCollection != null)
			{
				for (int i = 0; i != source.Count; i++)
				{
					target[i].Id = source[i].Id;
					if (translationStatusCollection[i] != null)
						translationStatusCollection[i].LoadPermanentErrorsWarnings();
				}
			}
			if (commonConfiguration != null)
				commonConfiguration.OnDeserialized();
		}

		/// <summary>
		/// As the current TranslationDocData: a document stored without a Guid takes the expected one.
		/// </summary>
		public void SetGuidOnFromPre40MigrationAndValidate(Guid expectedGuid)
		{
			if (expectedGuid == Guid.Empty)
				throw new Exception("expectedGuid can not be Guid.Empty");
			if (DocumentGuid == Guid.Empty)
				DocumentGuid = expectedGuid;
			else if (DocumentGuid != expectedGuid)
				throw new Exception("Inconsistent document GUIDs.");
		}

		/// <summary>
		/// The folder of a document's version stores: one "&lt;target language&gt;M_&lt;major&gt;" folder a major
		/// version (as MbdImporter reads them back from the "Translation Documents" folder).
		/// </summary>
		public static string GetVersionStoreDir(string projectDir, Guid docGuid)
		{
			return Path.Combine(projectDir, "Translation Documents", docGuid.ToString());
		}

		public static string GetVersionStoreFileName(string projectDir, Guid docGuid, string targetLangCode, int majorVersion)
		{
			return Path.Combine(GetVersionStoreDir(projectDir, docGuid), targetLangCode + "M_" + majorVersion, "majorVersionStore.dat");
		}

		/// <summary>
		/// Whether the older project document database (TranslationDocData.sdf in the given "Translation
		/// Documents" folder) was written by a version newer than the older storage format (DBVersionInfo, 5.0.0).
		/// For 120's older Migrater (its Translation2SQLCeSerialiser.IsFutureProject, 242's, out). The version is
		/// read as the current project database keeps it (022's SqlCeStorageServiceHelper.GetDiskDBVersion: the
		/// first column of the System row, "major.minor.build"); no file, a file the engine cannot open or an
		/// empty System table is no newer database.
		/// </summary>
		public static bool IsFutureProject(string dbPath)
		{
			string dbFullPath = Path.Combine(dbPath, "TranslationDocData.sdf");
			if (!File.Exists(dbFullPath))
				return false;

			using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection("Data Source = " + dbFullPath + "; Mode = Exclusive"))
			{
				try
				{
					conn.Open();
				}
				catch (System.Data.SqlServerCe.SqlCeInvalidDatabaseFormatException)
				{
					return false;
				}

				string version;
				using (System.Data.Common.DbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM System";
					using (System.Data.Common.DbDataReader rd = cmd.ExecuteReader())
					{
						if (!rd.Read())
							return false;
						version = rd.GetString(0);
					}
				}

				string[] parts = version.Split('.');
				int[] disk = { Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]) };
				int[] current = { DBVersionInfo.currentDBVersionMajor, DBVersionInfo.currentDBVersionMinor, DBVersionInfo.currentDBVersionBuild };
				for (int i = 0; i < 3; i++)
				{
					if (disk[i] != current[i])
						return disk[i] > current[i];
				}
				return false;
			}
		}

		/// <summary>
		/// A stored version of this document: the version store's record layout is known from no part (its writer
		/// is in none), so none can be read and this gives null, which both callers take as an incomplete history
		/// (the document is migrated without it).
		/// </summary>
		public LegacyTranslationDocData LoadMinorVersion(string projectDir, int majorVersion, int minorVersion)
		{
			return null;
		}
	}
}
