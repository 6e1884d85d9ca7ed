/*
 * Writes a set of read-only documents into a DOCX table through Aspose.Words. Construction stores
 * the inputs and runs the Aspose license call. Execute then builds the writing pipeline: the tag
 * formatter feeds the segment writer, the segment writer feeds the row cell factory, and the
 * factory feeds the table builder. It then hands the documents, the progress context and the
 * mapped options to TableDocxBuilder.Build.
 */
using Aspose.Words;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ImportExport.TableDocx.Abstractions;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using RentaZo.Project.ImportExport.TableDocx.Builder;
using RentaZo.Project.ImportExport.TableDocx.Builder.Tags;
using RentaZo.Activator.Common;
using RentaZo.Translation;
using System.Collections.Generic;
using DocumentBuilder = RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx.DocumentBuilder;
namespace RentaZo.Project.ImportExport.TableDocx
{
	public class TableDocxExporter
	{
		private readonly IReadOnlyCollection<ReadOnlyDocumentCore> documents;
		private readonly IProgressContext progressContext;
		private readonly string targetFilePath;
		private readonly string sourceLangCode;
		private readonly TableDocxExportOptions options;
		private readonly RentaZoVersion currentVersion;
		public TableDocxExporter(IProgressContext progressContext, string sourceLangCode, string targetFilePath, IReadOnlyCollection<ReadOnlyDocumentCore> documents, TableDocxExportOptions options, RentaZoVersion currentVersion)
		{
			this.progressContext = progressContext;
			this.documents = documents;
			this.sourceLangCode = sourceLangCode;
			this.targetFilePath = targetFilePath;
			this.options = options;
			this.currentVersion = currentVersion;
			// Runs in the constructor, so it has already happened before Execute creates any
			// Aspose.Words object.
			AsposeLicenseInit.AssureWordsLicenseSet();
		}
		public void Execute()
		{
			// The segment writer, the row cell factory and the table builder all receive this one
			// builder instance, so they all write through the same Aspose builder.
			DocumentBuilder builder = new DocumentBuilder(new Aspose.Words.DocumentBuilder());
			LocalizationManager localizationManager = new LocalizationManager();
			TagFormatter tagFormatter = new TagFormatter(new TagFormatter.Settings
			{
				EmitFullTag = this.options.ExportITagsFullText
			});
			SegmentWriter content = new SegmentWriter(builder, tagFormatter, new SegmentWriter.Settings
			{
				UseInternalTagStyle = this.options.FormatTagsWithStyle
			});
			TableDocxBuilder tableDocxBuilder = new TableDocxBuilder(builder, localizationManager, new TranslationRowCellFactory(builder, content, localizationManager));
			// Each export option is copied into a builder option, and the names do not all match
			// (ExportComment becomes ExportComments, SecondTargetColumnEmpty becomes
			// LeaveSecondTargetColumnEmpty). A new export option has no effect until it is mapped
			// here.
			TableDocxBuilder.Build(tableDocxBuilder, this.documents, new TableDocxBuilderOptions
			{
				FilePath = this.targetFilePath,
				CurrentVersion = this.currentVersion,
				SourceLangCode = this.sourceLangCode,
				ExportComments = this.options.ExportComment,
				ExportSegmentStatus = this.options.ExportSegStatus,
				ExportTwoTargetColumns = this.options.ExportTwoTargetColumn,
				LeaveSecondTargetColumnEmpty = this.options.SecondTargetColumnEmpty,
				ExportAllDocsToSingleDocx = this.options.ExportAllDocToSingleDocx,
				ExportLockedSegments = this.options.ExportLockedSegments
			}, this.progressContext);
		}
	}
}
