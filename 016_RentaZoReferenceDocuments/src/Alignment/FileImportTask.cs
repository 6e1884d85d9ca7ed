using System.Collections.Generic;
using RentaZo.Common;
using System.IO;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Job;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// One file on the built filter path, as the program's import takes it before the import worker (used by
	/// <see cref="AlignerUnitImporter"/> and 120's ImportTaskConvertController): the file becomes an import task in the
	/// language given (the converter's configuration, else its default one), and both examiners configure it.
	/// </summary>
	public static class FileImportTask
	{
		/// <summary>The import task of the file, named documentName (else the file's name), for the other language.</summary>
		public static ImportTask Create(IDocumentConverter documentConverter, string filepath, string documentName, string langCode, string otherLangCode)
		{
			var targets = new List<string> { otherLangCode };
			var task = new ImportTask(langCode,
				new ImportOptions(filepath, (documentName ?? Path.GetFileNameWithoutExtension(filepath)) + Path.GetExtension(filepath), targets, targets),
				new TranslationDocImportOptions(new DocumentMatchForReimport[0], targets));
			DocumentConverterConfigurationBase config = documentConverter.Configuration ?? documentConverter.GetDefaultConfiguration(filepath, null);
			if (config != null)
			{
				task.ImportOptions.SetImportConfigAndMetaData(config, new ImportMetaData(MetaDataType.None), true);
				task.FilterName = task.ImportOptions.ImportConfig.ConverterName;
			}
			return task;
		}

		/// <summary>Runs both examiners on the task and hands back the tasks they configured.</summary>
		public static ImportTask[] Examine(ImportTask task)
		{
			using (var examiner = new BasicImportExaminer<IGuiContext>(new[] { task }))
			{
				examiner.DoJob();
				using (var after = new BasicImportExaminerAfterConfigurations<IGuiContext>(examiner.ImportTasks))
				{
					after.DoJob();
					return after.ImportTasks;
				}
			}
		}
	}

	/// <summary>The progress the import worker runs with: it tells the worker when the user cancelled.</summary>
	public class CancellableProgressContext : EmptyProgressContext, IProgressContext
	{
		public volatile bool Cancelled;
		public new bool IsCancelled => this.Cancelled;
	}
}
