/*
 * Fills the HTML QA report for a project. When the template reader meets its first placeholder,
 * InitDetailsCache builds the project-level values. Each integer placeholder then calls GetErrors,
 * which returns a JavaScript array of the issues in that category for the current group. Every
 * value is emitted as a JavaScript literal, so strings are quoted and escaped before they are
 * cached.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using System;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Project.Reports.QA
{
	/// <summary> Controls the generation of an error report over a project. </summary>
	public class ProjectQAReportGenerator : QAReportGenerator
	{
		public ProjectQAReportGenerator(QAReportGeneratorConfig config, IQAReportDataProvider dataProvider) : base(config, dataProvider) { }

		/// <summary>
		/// This is null when the provider returned report data of another type, and every member
		/// below then throws on first use.
		/// </summary>
		private ProjectQAReportData Data => data as ProjectQAReportData;

		/// <summary>
		/// The dictionary keys must match the placeholder names in the template. Values are
		/// complete literals, such as a quoted string or an array, so they can be written as they
		/// are.
		/// </summary>
		protected override void InitDetailsCache(string groupName, IEnumerable<SegmentCheckReportInfo> listOfGroupErrors, int errors, int warnings)
		{
			string noIssuesFoundLocalized = JSEscape(RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport.Header.NoIssuesFound"));
			string showMoreDocumentsButtonCaptionTemplate = RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport.Header.ShowMoreDocuments");
			string qaResultTemplate = JSEscape(RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport.Label.ErrorsWarnings"));
			string projectSizeTemplate = JSEscape(RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport.Label.DocumentsSegmentsWords"));

			// These are the documents that have at least one issue in this group. A document
			// missing from this set gets the localized "no issues found" suffix below.
			HashSet<Guid> docsWithErrors = new HashSet<Guid>(listOfGroupErrors.Select(e => (e as ProjectSegmentCheckReportInfo).DocumentGuid));
			// In per-translator mode only documents where the group name is a translator are
			// listed. The entries are quoted before sorting, so the order comes from the escaped
			// display text.
			List<string> documentNamesWithResults = (from d in Data.DocumentsInReport where !config.SeparateReportsPerTranslator || d.HasUserAsTranslator(groupName) select string.Format("\"{0}\"", (JSEscape(d.DisplayName) + (docsWithErrors.Contains(d.DocumentId) ? "" : " - " + noIssuesFoundLocalized)))).OrderBy(o => o).ToList();
			// In per-translator mode the group name is the only translator. Otherwise every
			// project translator is listed by name and joined with "<br/> ", and a translator
			// whose flag is false gets the "no issues found" suffix.
			string translators = string.Format("\"{0}\"", config.SeparateReportsPerTranslator ? JSEscape(groupName) : string.Join("<br/> ", (from u in Data.ProjectTranslators.Keys orderby u select Data.ProjectTranslators[u] ? JSEscape(u) : JSEscape(u) + " - " + noIssuesFoundLocalized).ToList()));

			detailsCache = new Dictionary<string, string>();
			detailsCache["reportType"] = "\"project\"";
			detailsCache["projectName"] = GetSimpleDetail(Data.SourceItemName);
			detailsCache["client"] = GetSimpleDetail(Data.Client);
			detailsCache["project"] = GetSimpleDetail(Data.ProjectID);
			detailsCache["domain"] = GetSimpleDetail(Data.Domain);
			detailsCache["subject"] = GetSimpleDetail(Data.Subject);
			// The localized template is escaped first and then filled with the three escaped
			// counts, so its format braces survive as placeholders.
			detailsCache["projectSize"] = GetFormattedDetail("\"" + projectSizeTemplate + "\"", Data.ProjectSize.Documents, Data.ProjectSize.Segments, Data.ProjectSize.Words);
			// The date is written as Month/Day/Year with no zero padding.
			detailsCache["created"] = GetFormattedDetail("\"{0}/{1}/{2}\"", Data.Created.Month, Data.Created.Day, Data.Created.Year);
			detailsCache["translators"] = translators;
			detailsCache["targetLanguageNames"] = GetSimpleDetail(string.Join(", ", Data.TargetLanguageCodes.Select(c => Languages.Language.GetLongName(c))));

			detailsCache["documentsCountInReport"] = string.Format("\"{0}\"", documentNamesWithResults.Count);
			detailsCache["documentNames"] = "[" + string.Join(",", documentNamesWithResults) + "]";
			// The caption counts the documents beyond the first five. For example, 12 listed
			// documents give 7.
			detailsCache["showMoreDocumentsButtonCaption"] = "\"" + JSEscape(string.Format(showMoreDocumentsButtonCaptionTemplate, (documentNamesWithResults.Count - 5))) + "\"";
			detailsCache["qaSettings"] = GetSimpleDetail(Data.QASettingsName);
			detailsCache["qaResult"] = string.Format("\"" + qaResultTemplate + "\"", errors, warnings);
			detailsCache["addins"] = GetSimpleDetail(string.Join(", ", Data.AddinNames));
			detailsCache["termBases"] = GetArrayDetail(Data.TBNames);
			detailsCache["sourceLanguage"] = GetSimpleDetail(Data.SourceLanguageCode);
			detailsCache["targetLanguage"] = GetSimpleDetail(string.Join(", ", Data.TargetLanguageCodes));

		}

		/// <summary>
		/// Builds a JavaScript array of object literals, one for each issue in the group whose
		/// category equals the number read from the placeholder. When the group is unknown or has
		/// no matching issues, the result is "[]".
		/// </summary>
		protected override string GetErrors(int errorCategory, string groupName)
		{
			string result = string.Empty;
			if (Data.TryGetGroupErrors(groupName, out IEnumerable<SegmentCheckReportInfo> listOfGroupErrors))
				foreach (ProjectSegmentCheckReportInfo scri in listOfGroupErrors)
					if (scri.SegmentCheckInfo.CategoryId == errorCategory)
					{
						// The first character of the generator code is dropped, so this needs a
						// non-empty value.
						string generatorAndCode = scri.SegmentCheckInfo.GeneratorAndCode.Substring(1);
						// A highlight range is passed only for the side the check relates to; the
						// other side is rendered without one.
						string source = SegmentToHTMLRenderer.WebEncodeSegmentWithHighlight(scri.SourceSegment, false, CreateCharRangeForHighlight(scri, true));
						string target = SegmentToHTMLRenderer.WebEncodeSegmentWithHighlight(scri.TargetSegment, false, CreateCharRangeForHighlight(scri, false));

						string scriText = string.Format(
							" group: \"{0}\", code: \"{1}\", ignored: {2}, shortDescription: \"{3}\", description: \"{4}\", document: \"{5}\", row: \"{6}\", original: \"{7}\", translated: \"{8}\", matchRate: ",
							scri.SegmentCheckInfo.CategoryId,
							generatorAndCode,
							scri.Ignored.ToString().ToLower(),
							JSEncodeSegmentWithHighlight(RentaZo.QA.LocalizationHelper.GetLocalizedShortText(scri.SegmentCheckInfo)),
							JSEncodeSegmentWithHighlight(RentaZo.QA.LocalizationHelper.GetLocalizedLongText(scri.SegmentCheckInfo)),
							JSEncodeSegmentWithHighlight(scri.DocumentName),
							scri.SegmentIndex.ToString(),
							source,
							target
							);

						// U+2028 and U+2029 are line terminators inside JavaScript string
						// literals, so they are written as escapes to keep each literal on one
						// logical line.
						scriText = scriText.Replace(((char)0x2028).ToString(), "\\u2028").Replace(((char)0x2029).ToString(), "\\u2029");

						// The format string ends with "matchRate: ", so this object literal
						// completes that last field.
						scriText += matchRate(scri.MatchRate, scri.InsertedMatch);

						scriText = "{" + scriText + " }, ";
						result += scriText;
					}
			// Each item ends in ", ", so the last two characters are cut off. For example, "{a },
			// {b }, " becomes "[{a }, {b }]".
			if (result.Length > 0)
				result = "[" + result.Substring(0, result.Length - 2) + "]";
			else
				result = "[]";
			return result;
		}

		/// <summary>
		/// Returns a JavaScript object literal with a display label and a match-class value.
		/// </summary>
		private static string matchRate(int matchRate, InsertedMatch insertedMatch)
		{
			string jsonString = "{label: \"";
			// This check runs before the match type is read, so any rate from 100 to 102 counts as
			// "100+". For example, 101 gives {label: "101%", value: "100+"}.
			if (100 <= matchRate && matchRate <= 102)
			{
				jsonString += matchRate + "%\", value: \"100+\"}";
				return jsonString;
			}
			if (matchRate == 0)
			{
				jsonString += "0%\", value: \"noMatch\"}";
				return jsonString;
			}
			// For a fuzzy match of 85 the result is {label: "85%", value: "fuzzy"}. MT and
			// X-translated matches show their type as the label instead of a percentage.
			switch (insertedMatch.MatchType)
			{
				case InsertedMatch.MatchTypeFuzzy:
					jsonString += matchRate + "%\", value: \"fuzzy";
					break;
				case InsertedMatch.MatchTypeMT:
					jsonString += "MT\", value: \"MT";
					break;
				case InsertedMatch.MatchTypeXTranslate:
					jsonString += "X-translated\", value: \"X-translated";
					break;
			}
			jsonString += "\"}";
			return jsonString;
		}
	}
}
