/*
 * Declares a contract for converting legacy corpus binary rows and preview folders, a factory that
 * picks a converter by data version and document type, and a record pairing a document name with
 * its conversion exception.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface ICorpusDocumentMigrater
	{
		/// <summary>
		/// The out parameter returns a preview-related exception to the caller alongside the
		/// returned rows.
		/// </summary>
		CorpusBinaryRow[] Migrate(CorpusBinaryRow[] legacyRows, string legacyPreviewFolder, string targetPreviewFolder, out Exception previewException, bool sourceIsRtl, bool targetIsRtl);
		object GetDocProperty(string key);
		byte[] TagDefinitionFromFilterConfig(byte[] zippedFilterConfigBytes);
	}
	public interface ICorpusDocumentMigraterFactory
	{
		ICorpusDocumentMigrater Create(int dataVersion, RefDocType docType);
	}
	public class DocMigrationErrorItem
	{
		public readonly string DocumentName;
		public readonly Exception MigrationException;

		/// <summary>
		/// Both fields are readonly, so they are set only here.
		/// </summary>
		public DocMigrationErrorItem(string documentName, Exception migrationException)
		{
			DocumentName = documentName;
			MigrationException = migrationException;
		}
	}

}
