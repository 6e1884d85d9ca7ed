/*
 * Fills the HTML QA report for a translation memory. It works like the project generator: the
 * first placeholder builds the TM-level values, and each integer placeholder becomes a JavaScript
 * array of issues in that category. Its issues also carry a project name but have no match-rate
 * field.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Project.Reports.QA
{
	/// <summary> Controls the generation of an error report over a translation memory. </summary>
	public class TranslationMemoryQAReportGenerator : QAReportGenerator
	{
		public TranslationMemoryQAReportGenerator(QAReportGeneratorConfig config, IQAReportDataProvider dataProvider) : base(config, dataProvider) { }

		/// <summary>
		/// This is null when the provider returned report data of another type.
		/// </summary>
		private TranslationMemoryQAReportData Data => data as TranslationMemoryQAReportData;

		/// <summary>
		/// The keys must match the template's placeholder names. The group's error list is not used
		/// here, because all TM issues share a single group.
		/// </summary>
		protected override void InitDetailsCache(string groupName, IEnumerable<SegmentCheckReportInfo> listOfGroupErrors, int errors, int warnings)
		{
			string qaResultTemplate = JSEscape(RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport.Label.ErrorsWarnings"));

			detailsCache = new Dictionary<string, string>();
			detailsCache["reportType"] = "\"tm\"";
			detailsCache["tmName"] = GetSimpleDetail(Data.SourceItemName);
			detailsCache["sourceLanguageName"] = GetSimpleDetail(Languages.Language.GetLongName(Data.SourceLanguageCode));
			detailsCache["sourceLanguageCode"] = GetSimpleDetail(Data.SourceLanguageCode);
			detailsCache["targetLanguageName"] = GetSimpleDetail(Languages.Language.GetLongName(Data.TargetLanguageCode));
			detailsCache["targetLanguageCode"] = GetSimpleDetail(Data.TargetLanguageCode);
			detailsCache["entryNumber"] = GetSimpleDetail(Data.EntryNumber);
			detailsCache["qaSettings"] = GetSimpleDetail(Data.QASettingsName);
			detailsCache["addins"] = GetSimpleDetail(string.Join(", ", Data.AddinNames));
			detailsCache["termBases"] = GetArrayDetail(Data.TBNames);
			// The localized template is escaped and then filled with the error and warning totals
			// counted by the base class.
			detailsCache["qaResult"] = string.Format("\"" + qaResultTemplate + "\"", errors, warnings);
			detailsCache["sourceLanguage"] = GetSimpleDetail(Data.SourceLanguageCode);
			detailsCache["targetLanguage"] = GetSimpleDetail(Data.TargetLanguageCode);
		}

		/// <summary>
		/// Each matching issue becomes an object literal, and unmatched or unknown groups give
		/// "[]". The foreach cast assumes every entry in the group is a TM issue.
		/// </summary>
		protected override string GetErrors(int errorCategory, string groupName)
		{
			string result = string.Empty;
			if (Data.TryGetGroupErrors(groupName, out IEnumerable<SegmentCheckReportInfo> listOfGroupErrors))
				foreach (TranslationMemorySegmentCheckReportInfo scri in listOfGroupErrors)
					if (scri.SegmentCheckInfo.CategoryId == errorCategory)
					{
						// The first character of the generator code is dropped, so this needs a
						// non-empty value.
						string generatorAndCode = scri.SegmentCheckInfo.GeneratorAndCode.Substring(1);
						string source = SegmentToHTMLRenderer.WebEncodeSegmentWithHighlight(scri.SourceSegment, false, CreateCharRangeForHighlight(scri, true));
						string target = SegmentToHTMLRenderer.WebEncodeSegmentWithHighlight(scri.TargetSegment, false, CreateCharRangeForHighlight(scri, false));

						// The project and document names go through the same JavaScript encoding
						// as the descriptions before they are placed inside quotes.
						string scriText = string.Format(
							" group: \"{0}\", code: \"{1}\", ignored: {2}, shortDescription: \"{3}\", description: \"{4}\", project: \"{5}\", document: \"{6}\", row: \"{7}\", original: \"{8}\", translated: \"{9}\"",
							scri.SegmentCheckInfo.CategoryId,
							generatorAndCode,
							scri.Ignored.ToString().ToLower(),
							JSEncodeSegmentWithHighlight(RentaZo.QA.LocalizationHelper.GetLocalizedShortText(scri.SegmentCheckInfo)),
							JSEncodeSegmentWithHighlight(RentaZo.QA.LocalizationHelper.GetLocalizedLongText(scri.SegmentCheckInfo)),
							JSEncodeSegmentWithHighlight(scri.Project),
							JSEncodeSegmentWithHighlight(scri.DocumentName),
							scri.SegmentIndex.ToString(),
							source,
							target
							);

						// U+2028 and U+2029 end JavaScript string literals, so they are written as
						// escapes.
						scriText = scriText.Replace(((char)0x2028).ToString(), "\\u2028").Replace(((char)0x2029).ToString(), "\\u2029");
						scriText = "{" + scriText + " }, ";
						result += scriText;
					}
			// The trailing ", " of the last item is cut off before the items are wrapped in
			// brackets.
			if (result.Length > 0)
				result = "[" + result.Substring(0, result.Length - 2) + "]";
			else
				result = "[]";
			return result;
		}
	}
}
