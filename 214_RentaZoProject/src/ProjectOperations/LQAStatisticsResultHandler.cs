/*
 * Turns LQA statistics results into HTML and CSV by first writing them out as XML and then running
 * stylesheets embedded in the assembly over that XML. One path works through files:
 * SetLQAStatisticsResultAndSave writes an XML file and an HTML file into the temp folder, and
 * later SaveAsHTML copies that HTML while SaveAsCSV transforms that saved XML. The other path
 * stays in memory: the Export methods build the XML in a MemoryStream and return the transformed
 * bytes. Every transform gets the same localized label strings as XSLT parameters, and
 * CleanupFiles removes the two temp files.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.ProjectOperations
{

	/// <summary>
	/// Handles conversion and saving of reults.
	/// </summary>
	public class LQAStatisticsResultHandler
	{
		/// <summary>
		/// Fixed file name inside the temp folder; the file exists only after
		/// SetLQAStatisticsResultAndSave has run.
		/// </summary>
		public readonly string ResultHTMLFilePath;
		private LQAStatisticsOptions lqaStatisticsOptions;
		/// <summary>
		/// The localized template receives two file-dialog filter fragments in description|pattern
		/// form; the first keeps a trailing pipe so it stays separated from the second.
		/// </summary>
		public readonly string SaveAsCSVFilter = string.Format(RentaZoResourceManager.Instance.GetString("Statistics.Export.SaveAsCSV"),
			"(*.csv)|*.csv|",
			"(*.txt)|*.txt");

		public readonly string SaveAsHTMLFilter = string.Format(RentaZoResourceManager.Instance.GetString("Statistics.Export.SaveAsHTML"),
			"(*.html)|*.html");

		private readonly string tempFolder;
		/// <summary>
		/// Written by SetLQAStatisticsResultAndSave and read back by SaveAsCSV, so SaveAsCSV throws
		/// FileNotFoundException unless the save has happened first.
		/// </summary>
		private readonly string tempXMLFilePath;
		/// <summary>
		/// Only builds the two paths; it creates no files and does not check that the folder
		/// exists.
		/// </summary>
		public LQAStatisticsResultHandler(LQAStatisticsOptions statOpts, string tmpFolder)
		{
			lqaStatisticsOptions = statOpts;
			tempFolder = tmpFolder;
			tempXMLFilePath = Path.Combine(tempFolder, @"LQAstatres.xml");
			ResultHTMLFilePath = Path.Combine(tempFolder, @"LQAStatRes.html");
		}

		/// <summary>
		/// The order is required because the HTML is generated from the XML file written just
		/// before it; the HTML file is opened with FileMode.Create, so an earlier result is
		/// overwritten.
		/// </summary>
		public void SetLQAStatisticsResultAndSave(LQACountInfos lqaStatisticsResult)
		{
			var lqaInfosWithModels = lqaStatisticsResult.CreateSwallowCopyFromLqaInfosWithModels();
			lqaInfosWithModels.SaveAsXmlFile(lqaStatisticsOptions, tempXMLFilePath);
			saveAsHTMLToDisplay(tempXMLFilePath);
		}

		/// <summary>
		/// separatorChar goes to the CSV stylesheet as its SeparatorChar parameter, while
		/// formatProvider only affects the XML writing step; by default it is null.
		/// </summary>
		public byte[] ExportLqaStatisticsResultToCsv(LQACountInfos lqaStatisticsResult, string separatorChar, IFormatProvider formatProvider = default)
		{
			using var statXmlStream = new MemoryStream();
			GetStatisticsXml(lqaStatisticsResult, statXmlStream, formatProvider);

			// Writing left the position at the end, and without this rewind the XPathDocument
			// would find no XML to read.
			statXmlStream.Seek(0, SeekOrigin.Begin);
			using var csvStream = new MemoryStream();
			XmlToCsv(statXmlStream, csvStream, separatorChar);

			// ToArray copies the whole buffer whatever the current position is.
			return csvStream.ToArray();
		}

		/// <summary>
		/// No format provider is passed here, so the XML is written with the default of
		/// WriteXmlToStream.
		/// </summary>
		public byte[] ExportLqaStatisticsResultToHtml(LQACountInfos lqaStatisticsResult)
		{
			using var statXmlStream = new MemoryStream();
			GetStatisticsXml(lqaStatisticsResult, statXmlStream);

			statXmlStream.Seek(0, SeekOrigin.Begin);
			// Despite its name, this stream receives the HTML output.
			using var csvStream = new MemoryStream();
			XmlToHtml(statXmlStream, csvStream);

			return csvStream.ToArray();
		}

		private void GetStatisticsXml(LQACountInfos lqaStatisticsResult, Stream stream, IFormatProvider formatProvider = default)
		{
			var lqaInfosWithModels = lqaStatisticsResult.CreateSwallowCopyFromLqaInfosWithModels();
			lqaInfosWithModels.WriteXmlToStream(lqaStatisticsOptions, stream, formatProvider);
		}

		/// <summary>
		/// Reads the temp XML file and creates or truncates ResultHTMLFilePath with the transformed
		/// HTML.
		/// </summary>
		private void saveAsHTMLToDisplay(string tempPath)
		{
			using var sourceStream = new FileStream(tempPath, FileMode.Open, FileAccess.Read);
			using var targetStream = new FileStream(ResultHTMLFilePath, FileMode.Create, FileAccess.Write);
			XmlToHtml(sourceStream, targetStream);
		}

		private void XmlToHtml(Stream sourceStream, Stream targetStream)
		{
			ConvertXmlWithXslt(sourceStream, targetStream, @"RentaZo.Project.ProjectOperations.LQAStatistics.LQAStatisticsTransformations.LQAStatHTML.xslt");
		}

		/// <summary>
		/// Builds a new list on each call, with every label in the empty namespace URI.
		/// XsltArgumentList.AddParam throws ArgumentException on a duplicate name, so the extra
		/// parameters a caller adds must not reuse any of these label names.
		/// </summary>
		private XsltArgumentList prepareArgs()
		{
			var result = new XsltArgumentList();
			result.AddParam("LabelCategory", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelCategory"));
			result.AddParam("LabelSubcategory", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelSubcategory"));
			result.AddParam("LabelTotalPoints", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotalPoints"));
			result.AddParam("LabelTotals", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotals"));
			result.AddParam("LabelNormalizedScore", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelNormalizedScore"));
			result.AddParam("LabelRelativeScore", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelRelativeScore"));
			result.AddParam("LabelErrorType", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelErrorType"));
			result.AddParam("LabelNumberOfLQAModels", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelNumberOfLQAModels"));
			result.AddParam("LabelScope", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelScope"));
			result.AddParam("LabelTotalNumberOfError", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotalNumberOfError"));
			result.AddParam("LabelCounts", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelCounts"));
			result.AddParam("LabelTotal", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotal"));
			result.AddParam("LabelLQAModelName", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelLQAModelName"));
			result.AddParam("LabelLQAProjectLevelStatHeaderString", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelLQAProjectLevelStatHeaderString"));
			result.AddParam("LabelProjectName", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelProjectName"));
			result.AddParam("LabelFiles", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelFiles"));
			result.AddParam("LabelLQAModels", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelLQAModels"));
			result.AddParam("LabelReviewed", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelReviewed"));
			result.AddParam("LabelPassed", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPassed"));
			result.AddParam("LabelFailed", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelFailed"));
			result.AddParam("LabelFileName", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelFileName"));
			result.AddParam("LabelTotalSegments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotalSegments"));
			result.AddParam("LabelTotalWords", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotalWords"));
			result.AddParam("LabelRejectedSegments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelRejectedSegments"));
			result.AddParam("LabelPenaltyPoints", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPenaltyPoints"));
			result.AddParam("LabelPassFail", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPassFail"));
			result.AddParam("LabelPass", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPass"));
			result.AddParam("LabelFail", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelFail"));
			result.AddParam("LabelIncorrectCalculationNote", string.Empty, RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelIncorrectCalculationNote"));
			return result;
		}

		/// <summary>
		/// Overwrites an existing target; it throws if the HTML has not been generated yet.
		/// </summary>
		public void SaveAsHTML(string path)
		{
			File.Copy(ResultHTMLFilePath, path, true);
		}

		/// <summary>
		/// charCode is passed through as the CSV separator, not as an encoding.
		/// </summary>
		public void SaveAsCSV(string path, string charCode)
		{
			using var sourceStream = new FileStream(tempXMLFilePath, FileMode.Open, FileAccess.Read);
			using var targetStream = new FileStream(path, FileMode.Create, FileAccess.Write);
			XmlToCsv(sourceStream, targetStream, charCode);
		}

		private void XmlToCsv(Stream sourceStream, Stream targetStream, string charCode)
		{
			ConvertXmlWithXslt(sourceStream, targetStream,
				@"RentaZo.Project.ProjectOperations.LQAStatistics.LQAStatisticsTransformations.LQAStatCSV.xslt",
				new string[] { "SeparatorChar" }, new string[] { string.Empty }, new object[] { charCode });
		}

		/// <summary>
		/// Compiles the stylesheet again on every call. xsltName must match the manifest resource
		/// name exactly; for an unknown name GetManifestResourceStream returns null, and
		/// XmlReader.Create then throws ArgumentNullException.
		/// </summary>
		private void ConvertXmlWithXslt(Stream sourceStream, Stream targetStream, string xsltName,
			string[]? paramNames = null, string[]? paramUris = null, object[]? parameters = null)
		{
			var transformer = new XslCompiledTransform();
			var execAssembly = Assembly.GetExecutingAssembly();
			using var xsltStream = execAssembly.GetManifestResourceStream(xsltName);
			using var xsltReader = XmlReader.Create(xsltStream);
			transformer.Load(xsltReader);

			var xmlFile = new XPathDocument(sourceStream);
			var argList = prepareArgs();
			// Extra parameters are added only when all three arrays are given; the loop is bounded
			// by paramNames, so paramUris and parameters must be at least that long.
			if (paramNames != null && paramUris != null && parameters != null)
			{
				for (var i = 0; i < paramNames.Length; i++)
				{
					argList.AddParam(paramNames[i], paramUris[i], parameters[i]);
				}
			}

			// The output goes into targetStream, which this method neither rewinds nor disposes;
			// the caller owns it.
			transformer.Transform(xmlFile, argList, targetStream);
		}

		/// <summary>
		/// Deletes whichever temp files exist and swallows any deletion failure, so cleanup never
		/// throws from the delete calls.
		/// </summary>
		public void CleanupFiles()
		{
			if (File.Exists(tempXMLFilePath))
			{
				try
				{
					IOHelper.DeleteFileRetry(tempXMLFilePath);
				}
				catch
				{
				}
			}

			if (File.Exists(ResultHTMLFilePath))
			{
				try
				{
					IOHelper.DeleteFileRetry(ResultHTMLFilePath);
				}
				catch
				{
				}
			}
		}
	}
}
