using System;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MSWord;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
	public class MSWordConverterTests
	{
		static string Write(string dir, string name, string rtf)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, rtf);
			return path;
		}

		// A .doc/.rtf file through the program's import path, the Word filter reading RTF itself (import type DOC, as
		// chosen in the import dialog).
		static ImportTask Import(string path)
		{
			ProgramStart.Resources();
			return Assert.Single(ImportJob.RunAll(path, t => ((MSWordConverterConfiguration)t.ImportOptions.ImportConfig).ImportType = MSWordConverterConfiguration.MSWordImportType.DOC));
		}

		// The default import type has the document library resave the file as DOCX; its stand-in refuses that for RTF, and
		// the refusal is the task's import error.
		[Fact]
		public void DefaultImportTypeReportsTheRefusedConversion()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rtf" + Guid.NewGuid())).FullName;
			ProgramStart.Resources();
			Exception error = ImportJob.Refused(Write(dir, "doc.rtf", "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\pard Hello\\par Bye\\par}"));
			Assert.Equal("An RTF file can only be saved as RTF again.", Assert.IsType<NotSupportedException>(error).Message);
		}

		// The program's export worker writing the rows with the given targets.
		static string Export(ImportTask task, string dir, RentaZo.CoreStructures.Segment[] targets)
		{
			var rows = task.Content.Rows.Select(r => r.TranslationRow).ToList();
			var translated = targets.Select((t, i) => new TranslationRowImpl(rows[i].Source, t, rows[i].Meta, new RowDecorationImpl())).ToList();
			string outPath = Path.Combine(dir, "out.rtf");
			ExportJob.Run(task, translated, outPath, "doc.rtf");
			return outPath;
		}

		// A row's source: bold letters upper-cased, {|} where a segment part ends inside the row.
		static string Show(RentaZo.CoreStructures.Segment s) =>
			new string(s.Text.Select(c => c.IsMarker ? '|' : c.IsFmtBold ? char.ToUpper(c.CharValue) : c.CharValue).ToArray()).Replace("|", "{|}");

		// Each paragraph is a row; a group ({\\b ...}) or a formatting the filter cannot carry as a character format
		// (\\cf) starts a segment part, bold comes as bold characters. The program's export worker writes the translated
		// rows where the parts' labels stand, bold again as \\b; the filter reads the result back.
		[Fact]
		public void ImportsRtfAndExportsTranslatedTargets()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rtf" + Guid.NewGuid())).FullName;
			string src = Write(dir, "doc.rtf", "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\froman\\fcharset0 Times New Roman;}}{\\colortbl;\\red255\\green0\\blue0;}\r\n"
				+ "\\pard\\plain\\f0\\fs24 Hello {\\b world} again\\par\r\nSecond {\\cf1 red} line \\'e9t\\'e9.\\par\r\n}");
			using (var task = Import(src))
			{
				Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
				var rows = task.Content.Rows.Select(r => r.TranslationRow).ToList();
				Assert.Equal(new[] { "Hello {|}WORLD again", "Second {|}red line été." }, rows.Select(r => Show(r.Source)));

				var first = new SegmentBuilder();
				first.AppendString("Hallo ");
				first.AppendStructuralTag();
				first.AppendString("Welt", true, false, false, false, false);
				first.AppendString(" wieder", false, false, false, false, false);
				var second = new SegmentBuilder();
				second.AppendString("Zweite ");
				second.AppendStructuralTag();
				second.AppendString("rote Zeile déjà.");
				string outPath = Export(task, dir, new[] { first.ToSegment(), second.ToSegment() });

				using (var back = Import(outPath))
				{
					Assert.True(back.Status == ImportTask.ImportStatus.Successful, back.ImportError?.ToString());
					Assert.Equal(new[] { "Hallo {|}WELT wieder", "Zweite {|}rote Zeile déjà." }, back.Content.Rows.Select(r => Show(r.TranslationRow.Source)));
				}
			}
		}

		// The reader's rules where a segment part ends: a font of the same family (Arial, Arial Cyr) or a colour
		// that is the auto colour's black is no change, another font or colour is. \' bytes are read in the code page of
		// the font's \fcharset (204: 1251), a \u escape gives its character and its fallback byte is skipped.
		[Fact]
		public void SplitsAtRealFormattingChangesAndDecodesByFontCodePage()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rtf" + Guid.NewGuid())).FullName;
			string src = Write(dir, "doc.rtf", "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fcharset0 Arial;}{\\f1\\fcharset204 Arial Cyr;}{\\f2\\fcharset0 Courier New;}}"
				+ "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}\\pard\\plain\\f0 caf\\'e9 \\f1 \\'ef\\'f0\\'e8 \\f0\\u8364\\'80 \\cf1 one \\cf2 two \\f2 three\\par}");
			using (var task = Import(src))
			{
				Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
				Assert.Equal("café при € one {|}two {|}three", Show(Assert.Single(task.Content.Rows).TranslationRow.Source));
			}
		}

		// The Word filter's keyword rules (RTFDocumentHelper) on a small RTF: the document info, a bookmark (\*), the list
		// number (\listtext) are no text; the generator group is dropped; \emdash is a character; \'hh text is decoded in
		// its font's \fcharset; a footnote's text is a segment of its own. The export writes the translation back in the
		// document, a character outside the document's code page as a \u escape.
		[Fact]
		public void KeywordRulesShapeTheSegmentsAndTheExport()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rtf" + Guid.NewGuid())).FullName;
			string src = Write(dir, "doc.rtf", "{\\rtf1\\ansi\\ansicpg1252\\uc1\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}{\\f1\\fswiss\\fcharset204 Arial Cyr;}}"
				+ "{\\info{\\title T}}{\\*\\generator G;}\r\n\\pard\\f0 {\\listtext 1.\\tab}Caf\\'e9 {\\*\\bkmkstart b}\\emdash  {\\f1 \\'cf\\'f0} note"
				+ "{\\super\\chftn{\\footnote\\pard Foot text.}}\\par}");
			using (var task = Import(src))
			{
				Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
				var rows = task.Content.Rows.Select(r => r.TranslationRow).ToList();
				Assert.Equal(new[] { "Café — Пр note", "Foot text." }, rows.Select(r => r.Source.FinalView.PlainText));

				// The footnote translated into Cyrillic, the first segment left as it is.
				var b = new SegmentBuilder();
				b.AppendString("Фут.");
				string rtf = File.ReadAllText(Export(task, dir, new[] { rows[0].Source, b.ToSegment() }));
				Assert.Contains("{\\info{\\title T}}", rtf);
				Assert.DoesNotContain("generator", rtf);
				Assert.Contains("{\\listtext 1.\\tab}Caf\\'e9 {\\*\\bkmkstart b}\\'97 ", rtf);
				// In the Unicode font the export appends to the font table (its number follows the highest font code read).
				var m = System.Text.RegularExpressions.Regex.Match(rtf, "\\\\f(\\d+)\\\\fswiss\\\\fprq2\\\\fcharset128 Arial Unicode MS;");
				Assert.True(m.Success, rtf);
				string f = "\\f" + m.Groups[1].Value;
				Assert.Contains("{\\footnote\\pard {" + f + "\\u1060?}{" + f + "\\u1091?}{" + f + "\\u1090?}.}", rtf);
			}
		}

		// A closing brace without its group is refused by the reader (its group stack runs empty) at the examination.
		[Fact]
		public void RefusesUnbalancedGroups()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rtf" + Guid.NewGuid())).FullName;
			ProgramStart.Resources();
			Assert.IsType<InvalidOperationException>(ImportJob.Refused(Write(dir, "bad.rtf", "{\\rtf1 Hello}} world}")));
		}
	}
}
