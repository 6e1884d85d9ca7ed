/*
 * Immutable serializable record of a document's import settings, built in one of two ways. The
 * public constructor fills every config field and sets HasImportMetadata true, while
 * CreateForNoMetadataAvailable sets the flag false and leaves every config field null.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DocumentConfigForReimport
	{
		public readonly Guid DocumentGuid;
		public readonly bool HasImportMetadata;
		public readonly string ConfigName;
		/// <summary>
		/// Nullable so a record without metadata can leave type and resource guid unset.
		/// </summary>
		public readonly FilterConfigType? ConfigType;
		public readonly Guid? FilterConfigResouceGuid;
		public readonly string FilterName;
		public readonly byte[] DocConverterConfig;

		/// <summary>
		/// Chains to the private constructor first, so DocumentGuid and the flag are set before the
		/// config fields.
		/// </summary>
		public DocumentConfigForReimport(Guid documentGuid, string configName, FilterConfigType configType, Guid filterConfigResouceGuid, string filterName, byte[] docConverterConfig)
			: this(documentGuid, true)
		{
			ConfigName = configName;
			ConfigType = configType;
			FilterConfigResouceGuid = filterConfigResouceGuid;
			FilterName = filterName;
			DocConverterConfig = docConverterConfig;
		}

		private DocumentConfigForReimport(Guid documentGuid, bool hasImportMetadata)
		{
			DocumentGuid = documentGuid;
			HasImportMetadata = hasImportMetadata;
		}

		public static DocumentConfigForReimport CreateForNoMetadataAvailable(Guid documentGuid)
		{
			return new DocumentConfigForReimport(documentGuid, false);
		}
	}
}
