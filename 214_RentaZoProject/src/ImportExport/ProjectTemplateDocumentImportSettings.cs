/*
 * Holds the read-only settings a project template gives for one file; the examiner applies an
 * explicit filter config with its metadata, or requests XML config auto-picking, and copies the
 * embedded image and object flags unless SkipImport is set.
 */
namespace RentaZo.Project.ImportExport
{
	public class ProjectTemplateDocumentImportSettings
	{
		public readonly string FilePath;
		public readonly DocConverterFramework.Sdk.DocumentConverterConfigurationBase FilterConfig;
		public readonly DocConverterFramework.Sdk.ImportMetaData MetaData;
		public readonly bool ImportEmbeddedImages;
		public readonly bool ImportEmbeddedObjects;
		/// <summary>
		/// Checked in DoJob to tag the task and again during action choice, where it only counts
		/// when FilterConfig is null.
		/// </summary>
		public readonly bool AutoPickXmlConfig;
		public readonly bool SkipImport;

		public ProjectTemplateDocumentImportSettings(string filePath, DocConverterFramework.Sdk.DocumentConverterConfigurationBase filterConfig, DocConverterFramework.Sdk.ImportMetaData metaData, bool importEmbeddedImages, bool importEmbeddedObjects, bool autoPickXmlConfig, bool skipImport )
		{
			FilePath = filePath;
			FilterConfig = filterConfig;
			MetaData = metaData;
			ImportEmbeddedImages = importEmbeddedImages;
			ImportEmbeddedObjects = importEmbeddedObjects;
			AutoPickXmlConfig = autoPickXmlConfig;
			SkipImport = skipImport;
		}
	}
}
