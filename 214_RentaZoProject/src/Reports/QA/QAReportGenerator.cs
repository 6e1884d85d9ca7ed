using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.Reports.QA
{
	/// <summary> Controls the generation of an error report. </summary>
	public abstract class QAReportGenerator
	{
		protected readonly QAReportGeneratorConfig config;
		protected readonly QAReportData data;

		public QAReportGenerator(QAReportGeneratorConfig config, IQAReportDataProvider dataProvider)
		{
			this.config = config;
			// Loads the data once, so every report produced by this instance shows the same
			// snapshot.
			data = dataProvider.GetReportData(config.SeparateReportsPerTranslator, config.SkipErrorsWarningsOfNotAssignedDocuments);
		}

		///<summary>Creates a HTML report of the errors and warnings, which were caught whilst
		///the check.</summary>
		///<returns>Paths of the exported reports.</returns>
		public Dictionary<string, string> ExportReport()
		{
			Dictionary<string, string> reportsAndTranslators = new Dictionary<string, string>();
			// One HTML file per group name; the returned map goes from file path to group name.
			foreach (string groupName in data.ListErrorGroupNames())
			{
				reportsAndTranslators.Add(streamedTemplateReadAndReportFileWrite(groupName), groupName);
				// Drops the cached details so the next group builds its own.
				detailsCache = null;
			}
			return reportsAndTranslators;
		}

		/// <summary>
		/// Creates the report using a template file in memory as input and writes it to the report file.
		/// </summary>
		private string streamedTemplateReadAndReportFileWrite(string groupName)
		{
			ReaderState state = ReaderState.NoTag;

			string reportFileName = config.ReportExportPath;
			if (config.SeparateReportsPerTranslator)
			{
				// Assumes the export path ends in a five-character extension such as ".html";
				// "report.html" with group "Anna" becomes "report_Anna.html".
				reportFileName = reportFileName.Remove(reportFileName.Length - 5, 5);
				reportFileName += "_" + groupName + ".html";
			}

			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.Reports.QA.qareporthtml.zip"))
			using (ZipInputStream zipIn = new ZipInputStream(stream))
			{
				// The template is the first entry of the embedded archive.
				zipIn.GetNextEntry();
				using (StreamReader htmlIn = new StreamReader(zipIn))
				using (StreamWriter htmlOut = new StreamWriter(new FileStream(reportFileName, FileMode.Create, FileAccess.Write, FileShare.None)))
				{
					string tag = "", groupNameWithDescription = "";
					// Streams the template one character at a time, copying text and replacing
					// each "<:name:>" placeholder with its computed value.
					do
					{
						// Reading after the end returns -1, so this loop checks EndOfStream before
						// every read.
						char current = (char)htmlIn.Read();
						switch (state)
						{
							case ReaderState.NoTag:		// Look for opening tag
								if (current == '<')
									state = ReaderState.OpeningTag;
								else
									htmlOut.Write(current);
								break;
							case ReaderState.OpeningTag:
								if (current == ':')		// This is a placeholder
									state = ReaderState.InsidePlaceHolderTag;
								else
								{						// not a placeholder
									state = ReaderState.NoTag;
									// A "<" that does not begin a placeholder is written back
									// together with the character after it.
									htmlOut.Write("<" + current);
								}
								break;
							case ReaderState.InsidePlaceHolderTag:
								if (current == ':')		// end of placeholder
								{
									state = ReaderState.PlaceHolderClosingTag;
									// The value is written as soon as the second ':' is read; the
									// '>' that follows is only checked.
									htmlOut.Write(getValueOfTag(tag, groupName));
								}
								else
									tag += current;
								break;
							case ReaderState.PlaceHolderClosingTag:
								if (current != '>')
									throw new Exception("The template file is corrupted. Placeholders must be closed with \":>\"");// closing tag
								state = ReaderState.NoTag;
								tag = "";
								break;
							default:
								throw new Exception("Invalid state.");
						}
					} while (!htmlIn.EndOfStream);
				}
			}
			return reportFileName;
		}

		private enum ReaderState { NoTag, OpeningTag, InsidePlaceHolderTag, PlaceHolderClosingTag }

		protected Dictionary<string, string> detailsCache;

		/// <summary> Creates the data dictionary for the error report. </summary>
		protected abstract void InitDetailsCache(string groupName, IEnumerable<SegmentCheckReportInfo> listOfGroupErrors, int errors, int warnings);

		protected abstract string GetErrors(int errorCategory, string groupName);

		/// <summary>
		/// Builds the details cache for the group on the first placeholder it reaches, then
		/// resolves tags in order: details key, localized resource, numeric category list, and
		/// finally an empty string literal.
		/// </summary>
		private string getValueOfTag(string tag, string groupName)
		{
			string result;

			if (detailsCache == null)
			{
				//finding out how many warnings and errors there are in the report
				int errors = 0, warnings = 0;
				data.TryGetGroupErrors(groupName, out IEnumerable<SegmentCheckReportInfo> errorsOrWarnings);

				foreach (SegmentCheckReportInfo scri in errorsOrWarnings)
				{
					// Entries with a negative category are counted as neither errors nor warnings.
					if (scri.Type == SegmentCheckReportInfo.InfoType.Error && scri.SegmentCheckInfo.CategoryId >= 0)
						++errors;
					if (scri.Type == SegmentCheckReportInfo.InfoType.Warning && scri.SegmentCheckInfo.CategoryId >= 0)
						++warnings;
				}

				InitDetailsCache(groupName, errorsOrWarnings, errors, warnings);
			}

			if (detailsCache.TryGetValue(tag, out result))
				return result;
			else if (tag.StartsWith("Label.") || tag.StartsWith("Categories.") || tag.StartsWith("Header."))
				return GetSimpleDetail(RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport." + tag));
			else if (int.TryParse(tag, out int category))
				return GetErrors(category, groupName);
			else
				return "\"\"";
		}

		/// <summary>
		/// Null becomes an empty quoted string.
		/// </summary>
		protected static string GetSimpleDetail(object arg) => string.Format("\"{0}\"", JSEscape(arg));

		protected static string GetFormattedDetail(string format, params object[] args)
		{
			string[] strings = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				strings[i] = JSEscape(args[i]);
			return string.Format(format, strings);
		}

		protected static string GetArrayDetail(IEnumerable<string> elements)
		{
			elements = elements.Select(e => string.Format("\"{0}\"", JSEscape(e)));
			return "[" + string.Join(",", elements) + "]";
		}

		protected static CharRange? CreateCharRangeForHighlight(SegmentCheckReportInfo scri, bool isSourceSide)
		{
			// Highlights only the side the check refers to; the other side gets no range.
			if (scri.SegmentCheckInfo.IsSourceSideRelated == isSourceSide)
				return CharRange.CreateFromStartLength(scri.SegmentCheckInfo.StartPosition, scri.SegmentCheckInfo.Length);
			return null;
		}

		///<summary>Encodes the string for javascript and adds highlight to the range
		///given by <paramref name="info"/>.</summary>
		/// <param name="esc">A string property of a <code>Segment</code> object.</param>
		/// <param name="source">Indicates that the property is that of the source <code>Segment</code>
		/// or that of the target's. </param>
		/// <returns> JavaScript-encoded string of the <paramref name="esc"/>.</returns>
		protected static string JSEncodeSegmentWithHighlight(string esc, bool source = false, SegmentCheckInfo info = null, Segment segment = null)
		{
			int j = 0;
			int p = 1;
			string escapedString = "";

			for (int i = 0; i < esc.Length; i++)
			{
				char character = esc.ToCharArray()[i];
				if (info != null && info.IsSourceSideRelated == source && info.SegmentHash == segment.GetHashCode())
				{
					if (i == info.StartPosition.Value)
						escapedString += "<span class=\"highlight\">";
					// A range ending at the last character gets its closing span after the loop.
					if (i == info.StartPosition.Value + info.Length)
						escapedString += "</span>";
				}
				if (character == Segment.INLINETAG_CHAR)
				{
					if (segment != null && j < segment.FinalView.NumberOfInlineTags)
					{
						switch (segment.FinalITags[j].TagType)
						{
							case InlineTagTypes.Opening:
								escapedString += "&lt;" + segment.FinalITags[j].Name + "&gt;";
								break;
							case InlineTagTypes.Standalone:
								escapedString += "&lt;" + segment.FinalITags[j].Name + "/&gt;";
								break;
							case InlineTagTypes.Closing:
								escapedString += "&lt;/" + segment.FinalITags[j].Name + "&gt;";
								break;
						}
						j++;
					}
					continue;
				}
				if (character.ToString().Equals("\uFFFC"))
				{
					if (segment != null)
						escapedString += "{" + (p++) + "}";
					continue;
				}
				else
				{
					escapedString += JSEscape(character);
				}
			}
			if (info != null && info.IsSourceSideRelated == source && info.SegmentHash == segment.GetHashCode()
				&& info.StartPosition.Value < esc.Length && info.StartPosition.Value + info.Length == esc.Length)
				escapedString += "</span>";
			return escapedString;
		}

		/// <summary>
		/// Escapes JS strings. Space and other characters unharmful in strings are not replaced in order to produce compact output.
		/// </summary>
		protected static string JSEscape(object o)
		{
			if (o != null) return JSEscape(o.ToString());
			return "";
		}

		protected static string JSEscape(char c) => JSEscape(c.ToString());

		/// <summary>
		/// Escapes quotes, backslashes, CR and LF for a JavaScript string, and turns angle brackets
		/// into HTML entities so they cannot open markup in the page.
		/// </summary>
		protected static string JSEscape(string s)
		{
			StringBuilder sb = new StringBuilder();

			foreach (char c in s)
				switch (c)
				{
					case '\'':
						sb.Append(@"\'");
						break;
					case '"':
						sb.Append("\\\"");
						break;
					case '\\':
						sb.Append(@"\\");
						break;
					case '<':
						sb.Append("&lt;");
						break;
					case '>':
						sb.Append("&gt;");
						break;
					case '\r':
						sb.Append(@"\r");
						break;
					case '\n':
						sb.Append(@"\n");
						break;
					default:
						sb.Append(c);
						break;
				}
			return sb.ToString();
		}
	}
}
