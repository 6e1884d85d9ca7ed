using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// In no part: written from its callers (ImportOptionsDataGridViewWithLanguageSupport, DocImportOptionsDisplayRecord).
	/// One import task as a row of the import options grid shows it: the filter and configuration it will use, kept
	/// in the task's own import options, and how the configuration was found.
	/// </summary>
	public class ImportTaskHost : IImportTaskConfigProvider
	{
		public ImportTaskHost(ImportTask importTask)
		{
			ImportTask = importTask;
		}

		public ImportTask ImportTask { get; private set; }

		public string FilterName
		{
			get { return ImportTask.ImportOptions.ImportConfig != null ? ImportTask.ImportOptions.ImportConfig.ConverterName : null; }
		}

		public DocumentConverterConfigurationBase FilterConfiguration
		{
			get { return ImportTask.ImportOptions.ImportConfig; }
		}

		public void SetFilterConfigAndMetaData(DocumentConverterConfigurationBase filterConfiguration, ImportMetaData importMetaData)
		{
			ImportTask.ImportOptions.SetImportConfigAndMetaData(filterConfiguration, importMetaData);
		}

		public ImportOptions.BilingualFormats BilingualFormat
		{
			get { return ImportTask.ImportOptions.BilingualFormat; }
		}

		public ImportOptions.AutoSelectedConfigTypes AutoSelectedConfigType
		{
			get { return ImportTask.ImportOptions.AutoSelectedConfigType; }
		}

		public bool Skip
		{
			get { return ImportTask.ImportOptions.Skip; }
			set { ImportTask.ImportOptions.Skip = value; }
		}

		/// <summary>Set by whoever examined the file: the configuration was newly made from the examination.</summary>
		public bool ImportConfigNewCreatedBasedOnExamination { get; set; }

		/// <summary>Set by whoever examined the file: an existing configuration was chosen by the examination.</summary>
		public bool ImportConfigDeterminedBasedOnExamination { get; set; }

		/// <summary>Set when the project template named the configuration.</summary>
		public bool ImportConfigDeterminedByTemplate { get; set; }
	}
}
