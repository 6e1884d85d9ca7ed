using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MSWord;
using RentaZo.TranslationEnvironment;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
	public class BilingualRTFConverterTests
	{
		// A Trados bilingual RTF: the tw4winMark character style hides the {0>source<}rate{>target<0} markers.
		const string Mark = "{\\cs1\\v\\f1\\sub\\cf1 ";
		static string Pair(string source, string target) =>
			Mark + "\\{0>}" + source + Mark + "<\\}0\\{>}" + target + Mark + "<0\\}}\\par\r\n";

		// The Word filter's examination as the import worker runs it (the factory's examiner of the configuration's filter,
		// then the examiner of the filter the examined configuration names), then the import worker on the task.
		static ImportTask Import(string path, string filter)
		{
			ProgramStart.Resources();
			DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
			if (MSDependencyContainer.Instance.ServiceProvider == null)
				MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
			var options = new ImportOptions(path, "ger");
			options.SetImportConfigAndMetaData(new MSWordConverterConfiguration { ImportType = MSWordConverterConfiguration.MSWordImportType.DOC }, new ImportMetaData(MetaDataType.None));
			var progress = new EmptyProgressContext();
			ImportTask examined = Assert.Single(DocumentConverterFactory.GetExaminerByFilterName(options.ImportConfig.ConverterName)
				.ExamineFile(new ImportTask("eng", options), progress, ConvertControllerFactory.CreateConverterThroughController));
			Assert.Equal(filter, examined.ImportOptions.ImportConfig.ConverterName);
			ImportTask task = Assert.Single(DocumentConverterFactory.GetExaminerByFilterName(examined.ImportOptions.ImportConfig.ConverterName)
				.ExamineAfterUserConfigurations(examined, progress, ConvertControllerFactory.CreateConverterThroughController));
			new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", new NonSegmentingSegmentationHandler() } }, task).DoImport(progress);
			Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
			return task;
		}

		// The Word filter's examination hands the file on to the bilingual RTF filter (by its registration); each {0>...<0} pair
		// is a row with its source and target. The export worker writes the translated document: the targets, a changed one
		// too, without the markers (the rows carry no BilingSegment tags); read back, the Word filter keeps it (the tw4winMark
		// style is still defined, but no {0> follows) and its rows are the targets.
		[Fact]
		public void ImportsTradosPairsAndExportsChangedTargets()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trtf" + Guid.NewGuid())).FullName;
			string src = Path.Combine(dir, "doc.rtf");
			File.WriteAllText(src, "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\froman\\fcharset0 Times New Roman;}{\\f1\\fmodern\\fcharset0 Courier New;}}"
				+ "{\\colortbl;\\red128\\green0\\blue128;}{\\stylesheet{\\s0 Normal;}{\\*\\cs1 \\additive\\v\\f1\\sub\\cf1 tw4winMark;}}\r\n\\pard\\plain\\f0 "
				+ Pair("Hello world.", "Hallo Welt.") + Pair("Second line.", "Zweite Zeile.") + "}");
			using (ImportTask task = Import(src, DocConverterNames.TradosBilingualDocRtf))
			{
				var rows = task.Content.Rows.Select(r => r.TranslationRow).ToList();
				Assert.Equal(new[] { "Hello world.", "Second line." }, rows.Select(r => r.Source.FinalView.PlainText));
				Assert.Equal(new[] { "Hallo Welt.", "Zweite Zeile." }, rows.Select(r => r.Target.FinalView.PlainText));

				var sb = new SegmentBuilder();
				sb.AppendString("Zweite Reihe.");
				rows[1] = new TranslationRowImpl(rows[1].Source, sb.ToSegment(), rows[1].Meta, new RowDecorationImpl());
				string outPath = Path.Combine(dir, "out.rtf");
				ExportJob.Run(task, rows, outPath, "doc.rtf");

				using (ImportTask back = Import(outPath, DocConverterNames.MSWord))
					Assert.Equal(new[] { "Hallo Welt.", "Zweite Reihe." }, back.Content.Rows.Select(r => r.TranslationRow.Source.FinalView.PlainText));
			}
		}
	}
}
