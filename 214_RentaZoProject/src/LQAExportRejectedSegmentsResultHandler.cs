/*
 * Turns a GlobalLQADocInfo into report files and byte exports. SetLQAStatisticsResultAndSave
 * stores the result and writes one combined XML plus its HTML rendering into the temp folder; the
 * separate-files and Excel methods then work on that stored result, so it must be called before
 * them. Every HTML output is produced by running XML through an XSLT embedded in the assembly,
 * with localized labels passed in as stylesheet parameters. The two Export methods work in memory
 * on a result passed to them and return bytes, one as HTML and one as separator-delimited text.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project.ProjectOperations.LQARejectedSegmentExport;
using RentaZo.Project.Telemetry;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;

namespace RentaZo.Project
{
	public class LQAExportRejectedSegmentsResultHandler
	{
		private LQAExportRejectedSegmentsOptions lqaExportRejectedOptions;

		private readonly string tempFolder;

		private readonly string tempXMLFilePath;

		public readonly string ResultHTMLFilePath;

		/// <summary>
		/// Set only by SetLQAStatisticsResultAndSave; the separate-files and Excel methods
		/// dereference it.
		/// </summary>
		private GlobalLQADocInfo lqaExpRejResult;

		[ExcludeFromCodeCoverage]
		public LQAExportRejectedSegmentsResultHandler(LQAExportRejectedSegmentsOptions expOpts, string tmpFolder)
		{
            lqaExportRejectedOptions = expOpts;

            tempFolder = tmpFolder;
            // Both paths are fixed names inside the given folder, so repeated saves into the same
            // folder overwrite the previous combined report.
            tempXMLFilePath = Path.Combine(tempFolder, "LQAExportRejected.xml");
            ResultHTMLFilePath = Path.Combine(tempFolder, "LQAExportRejected.html");
		}

		[ExcludeFromCodeCoverage]
		public void SetLQAStatisticsResultAndSave(GlobalLQADocInfo lqaExpResult)
		{
			lqaExpRejResult = lqaExpResult;
			lqaExpRejResult.SaveXmlFile(tempXMLFilePath);
			saveAsHTMLToDisplay(tempXMLFilePath, ResultHTMLFilePath);
		}

		[ExcludeFromCodeCoverage]
		public Dictionary<Guid, string> SaveLQARejectedSegmentsToSeparateFiles(bool forceSaveIfNoError)
		{
			// A fresh random subfolder keeps the per-document files of this call apart from the
			// combined report and from files written by earlier calls.
			string uniqueRandomSubFolder = IOHelper.GetUniqueRandomSubFolder(tempFolder, null);

			var dir = new DirectoryInfo(uniqueRandomSubFolder);

			dir.Create();

			// The returned map goes from document Guid to that document's XML path;
			// forceSaveIfNoError is passed through unchanged.
			Dictionary<Guid, string> tempPaths = lqaExpRejResult.SaveXMLSeparateFiles(uniqueRandomSubFolder, forceSaveIfNoError);

			// The caller receives the HTML paths, not the XML paths.
			var result = saveAsHTMLToDisplaySeparateFiles(tempPaths);

			return result;
		}

		[ExcludeFromCodeCoverage]
		public Dictionary<Guid, string> SaveExcelReport(string basePath, LQAExportRejectedSegmentsOptions expRejectedOptions)
		{
			// Writes from the stored result; the options passed here are used, not the ones given
			// to the constructor.
			return lqaExpRejResult.SaveExcel(basePath, expRejectedOptions);
		}

		[ExcludeFromCodeCoverage]
		private Dictionary<Guid, string> saveAsHTMLToDisplaySeparateFiles(Dictionary<Guid, string> tempPaths)
		{
            var results = new Dictionary<Guid, string>();

            foreach (var kvp in tempPaths)
            {
                var fi = new FileInfo(kvp.Value);
                // The HTML file sits next to its XML with only the extension changed, so a path
                // ending in .xml becomes the same path ending in .html.
                var resultPath = Path.ChangeExtension(kvp.Value, ".html");
                saveAsHTMLToDisplay(kvp.Value, resultPath);

                // Keys come from the input dictionary, so they are unique and Add cannot collide.
                results.Add(kvp.Key, resultPath);
            }

			return results;
		}

		[ExcludeFromCodeCoverage]
		private void saveAsHTMLToDisplay(string tempPath, string resultPath)
		{
			// The XML is opened read-only and the HTML target is created or truncated; both
			// streams are closed when the transform ends, also when it throws.
			using (var fs = new FileStream(tempPath, FileMode.Open, FileAccess.Read))
			using (var targetStream = new FileStream(resultPath, FileMode.Create, FileAccess.Write))
			{
				XmlToHtml(fs, targetStream);
			}
		}

		[ExcludeFromCodeCoverage]
		private XsltArgumentList prepareArgs()
		{
			// Every label is added with an empty namespace URI, so the stylesheet sees plain
			// top-level parameters; each value is looked up in the resource manager anew on every
			// call.
			XsltArgumentList xslArg = new XsltArgumentList();

			xslArg.AddParam("LabelReviewer", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelReviewer"));
			xslArg.AddParam("LabelTranslator", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelTranslator"));
			xslArg.AddParam("LabelDate", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelDate"));
			xslArg.AddParam("LabelRowNr", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelRowNr"));
			xslArg.AddParam("LabelSourceSegment", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelSourceSegment"));
			xslArg.AddParam("LabelTargetSegment", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelTargetSegment"));
			xslArg.AddParam("LabelCorrections", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelCorrections"));
			xslArg.AddParam("LabelComments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelComments"));
			xslArg.AddParam("LabelErrorTypes", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelErrorTypes"));

			// These labels are read from the LQAStatistics resource group rather than the
			// LQAExportRejectedSegments group.
			xslArg.AddParam("LabelLQAModelName", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelLQAModelName"));
			xslArg.AddParam("LabelErrorType", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelErrorType"));
			xslArg.AddParam("LabelTotal", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotal"));
			xslArg.AddParam("LabelNormalizedScore", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelNormalizedScore"));
			xslArg.AddParam("LabelRelativeScore", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelRelativeScore"));
			xslArg.AddParam("LabelCategory", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelCategory"));
			xslArg.AddParam("LabelSubcategory", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelSubcategory"));
			xslArg.AddParam("LabelTotalPoints", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotalPoints"));

			xslArg.AddParam("LabelSummaryHeaderForSpecDocs", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelSummaryHeaderForSpecDocuments"));
			xslArg.AddParam("LabelPassFailCriteria", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelPassFailCriteria"));
			xslArg.AddParam("LabelTranslatorComment", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelTranslatorComment"));
			xslArg.AddParam("LabelNoDocument", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelNoDocument"));
			xslArg.AddParam("LabelHeaderDocNames", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelHeaderDocNames"));
			xslArg.AddParam("LabelNrOfRejectedSegments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelNrOfRejectedSegments"));
			xslArg.AddParam("LabelNoSegments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelNoSegments"));
			xslArg.AddParam("LabelNoLQAModel", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelNoLQAModel"));
			xslArg.AddParam("LabelPassed", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPassed"));
			xslArg.AddParam("LabelFailed", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelFailed"));
			xslArg.AddParam("LabelPassFail", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPassFail"));
			xslArg.AddParam("LabelHeaderDocs", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelHeaderDocs"));
			xslArg.AddParam("LabelForErrorFreeDocuments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelForErrorFreeDocuments"));
			xslArg.AddParam("LabelIncorrectCalculationNote", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelIncorrectCalculationNote"));
			return xslArg;
		}

		[ExcludeFromCodeCoverage]
		public byte[] ExportLqaRejectedSegmentsToHtml(GlobalLQADocInfo lqaDocInfo)
		{
			using (var xmlData = new MemoryStream())
			{
				GetRejectedSegmentsXml(lqaDocInfo, xmlData);
				// The stream is rewound before transforming because writing the XML leaves the
				// position at the end, where XPathDocument would find nothing to read.
				xmlData.Seek(0, SeekOrigin.Begin);
				using (var htmlData = new MemoryStream())
				{
					XmlToHtml(xmlData, htmlData);
					return htmlData.ToArray();
				}
			}
		}

		[ExcludeFromCodeCoverage]
		public byte[] ExportLqaRejectedSegmentsToCsv(GlobalLQADocInfo lqaDocInfo, string separatorChar)
		{
			// The writer wraps the memory stream, and the Flush before ToArray pushes its buffered
			// text into the stream; without it the tail of the CSV would be missing from the
			// returned bytes.
			using (var data = new MemoryStream())
			using (var stream = new StreamWriter(data, Encoding.UTF8))
			{
				// Each header field, including the last, is followed by the separator, matching
				// the data rows where FormatForCsv appends the separator to every field; every
				// line ends with CRLF.
				stream.Write("File name");
				stream.Write(separatorChar);
				stream.Write("Translator");
				stream.Write(separatorChar);
				stream.Write("Reviewer");
				stream.Write(separatorChar);
				stream.Write("LQA model");
				stream.Write(separatorChar);
				stream.Write("Row number");
				stream.Write(separatorChar);
				stream.Write("Source segment");
				stream.Write(separatorChar);
				stream.Write("Target segment");
				stream.Write(separatorChar);
				stream.Write("Original text");
				stream.Write(separatorChar);
				stream.Write("Corrected text");
				stream.Write(separatorChar);
				stream.Write("Comment(s)");
				stream.Write(separatorChar);
				stream.Write("Error type");
				stream.Write(separatorChar);

				stream.Write("\r\n");

				// Only documents in LqaDocInfosWithTheSameLQAModel are exported, and only rows
				// whose LqaErrors is not null; each error becomes its own line with the document
				// and row fields repeated.
				foreach (var list in lqaDocInfo.LqaDocInfosWithTheSameLQAModel.Values)
				{
					foreach (var lqaDoc in list)
					{
						foreach (var row in lqaDoc.RowInfos)
						{
							if (row.LqaErrors != null)
							{
								foreach (var error in row.LqaErrors)
								{
									stream.Write(FormatForCsv(lqaDoc.DocName, separatorChar));
									stream.Write(FormatForCsv(lqaDoc.Translator, separatorChar));
									stream.Write(FormatForCsv(lqaDoc.Reviewer, separatorChar));
									stream.Write(FormatForCsv(lqaDoc.LQAModelName, separatorChar));
									stream.Write(FormatForCsv(row.Row.ToString(), separatorChar));
									stream.Write(FormatForCsv(row.SourceSegment.ToString(), separatorChar));
									stream.Write(FormatForCsv(row.TargetSegment.ToString(), separatorChar));
									stream.Write(FormatForCsv(error.OriginalText.ToString(), separatorChar));
									stream.Write(FormatForCsv(error.CorrectedText.ToString(), separatorChar));
									stream.Write(FormatForCsv(error.CommentsAsString, separatorChar));
									stream.Write(FormatForCsv(error.ErrorType.ToString(), separatorChar));

									stream.Write("\r\n");
								}
							}
						}
					}
				}

				stream.Flush();
				return data.ToArray();
			}
		}

		[ExcludeFromCodeCoverage]
		private void GetRejectedSegmentsXml(GlobalLQADocInfo lqaDocInfo, Stream stream)
		{
			lqaDocInfo.WriteXmlToStream(stream);
		}

		[ExcludeFromCodeCoverage]
		private void XmlToHtml(Stream sourceStream, Stream targetStream)
		{
			// The stylesheet is an embedded resource found by its full manifest name; no extra
			// parameters are passed, so only the labels from prepareArgs reach it.
			ConvertXmlWithXslt(sourceStream, targetStream, "RentaZo.Project.ProjectOperations.LQARejectedSegmentExport.LQARejectedSegmentsTransformations.LQARejectedSegmentsTransformation.xslt");
		}

		[ExcludeFromCodeCoverage]
		private void ConvertXmlWithXslt(Stream sourceStream, Stream targetStream, string xsltName, string[] paramNames = null, string[] paramUris = null, object[] parameters = null)
		{
			// A new XslCompiledTransform is loaded from the resource on every call.
			var xslt = new XslCompiledTransform();
			var executingAssembly = Assembly.GetExecutingAssembly();
			using (var resourceStream = executingAssembly.GetManifestResourceStream(xsltName))
			using (var reader = System.Xml.XmlReader.Create(resourceStream))
			{
				xslt.Load(reader);
			}

			XPathDocument xdoc = new XPathDocument(sourceStream);

			var argumentList = prepareArgs();

			// Extra parameters are added only when all three arrays are given; they are matched by
			// index up to paramNames.Length, so the other two arrays need at least as many
			// entries.
			if (paramNames != null && paramUris != null && parameters != null)
			{
				for (var i = 0; i < paramNames.Length; i++)
				{
					argumentList.AddParam(paramNames[i], paramUris[i], parameters[i]);
				}
			}

			xslt.Transform(xdoc, argumentList, targetStream);
		}

		[ExcludeFromCodeCoverage]
		public static string GetCurrentExtendedDate()
		{
			// Builds a 19-character stamp laid out as yyyy-MM-dd-HH-mm-ss from local time. The
			// array starts as all '0' with dashes at positions 4, 7, 10, 13 and 16, and each part
			// is then written right to left by taking the last digit and dividing by ten.
			StringBuilder dateStr = new StringBuilder();
			char[] buildDate = new char[19];
			for (int i = 0; i < 19; i++)
				buildDate[i] = '0';

			buildDate[4] = buildDate[7] = buildDate[10] = buildDate[13] = buildDate[16] = '-';
			DateTime today = DateTime.Now;

			int year = today.Year;
			for (int i = 3; i >= 0; i--)
			{
				buildDate[i] = ((year % 10).ToString())[0];
				year /= 10;
			}

			int month = today.Month;
			for (int i = 6; i >= 5; i--)
			{
				buildDate[i] = ((month % 10).ToString())[0];
				month /= 10;
			}

			int day = today.Day;
			for (int i = 9; i >= 8; i--)
			{
				buildDate[i] = ((day % 10).ToString())[0];
				day /= 10;
			}

			// Two positions per part give zero padding: hour 7 writes 7 at index 12, then 7 / 10
			// is 0, so index 11 gets 0; the year loop keeps only the last four digits.
			int hour = today.Hour;
			for (int i = 12; i >= 11; i--)
			{
				buildDate[i] = ((hour % 10).ToString())[0];
				hour /= 10;
			}

			int minute = today.Minute;
			for (int i = 15; i >= 14; i--)
			{
				buildDate[i] = ((minute % 10).ToString())[0];
				minute /= 10;
			}

			int second = today.Second;
			for (int i = 18; i >= 17; i--)
			{
				buildDate[i] = ((second % 10).ToString())[0];
				second /= 10;
			}

			var result = new string(buildDate);
			return result;
		}

		[ExcludeFromCodeCoverage]
		private static string FormatForCsv(string textToEscape, string separator, string escape = "\\")
		{
			// Backslashes are doubled first and separators escaped second, so the escapes added
			// before separators are not doubled again; e.g. a;b\c with separator ; becomes
			// a\;b\\c; with the trailing separator appended.
			return textToEscape.Replace(escape, escape + escape).Replace(separator, escape + separator) + separator;
		}
	}
}
