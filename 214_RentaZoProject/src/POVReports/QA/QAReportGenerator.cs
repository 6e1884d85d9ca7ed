/*
 * Produces HTML QA reports by streaming a template out of a zip embedded in the assembly and
 * replacing each <:name:> placeholder with a JavaScript literal. ExportReport asks the data
 * provider for one QAReportData and then writes one file for each key of its Errors dictionary.
 * For each placeholder, valueOfTag looks in three places in order. It tries the project details
 * first, rebuilt with per-report counts and document and translator lists. Next it tries the
 * localized resource strings. Otherwise it treats the tag as a numeric category id and emits an
 * array of issue objects for that category. Text that goes into JavaScript strings is escaped
 * through JSEscape, and segments through SegmentToHTMLRenderer, before it is written.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.CoreStructures;
using RentaZo.QA;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.POVReports.QA
{
    /// <summary>
    /// Generate Project QA report for POV.
    /// </summary>
    public class QAReportGenerator
    {
        /// <summary>
        /// States of the character-by-character template scanner; a placeholder has the form
        /// &lt;:name:&gt; and all other text is copied through unchanged.
        /// </summary>
        private enum ReaderState
        {
            /// <summary>
            /// Copying ordinary template text to the report.
            /// </summary>
            NoTag,
            /// <summary>
            /// A '&lt;' was read and held back; the next character decides whether it opens a
            /// placeholder.
            /// </summary>
            OpeningTag,
            /// <summary>
            /// Collecting the placeholder name until the closing ':'.
            /// </summary>
            InsidePlaceHolderTag,
            /// <summary>
            /// The placeholder value has been written; the next character must be '&gt;'.
            /// </summary>
            PlaceHolderClosingTag
        }

        private readonly QAReportGeneratorConfig config;        
        private readonly IQAReportDataProvider dataProvider;

        /// <summary>
        /// Stores the settings and the provider; nothing is read or written until ExportReport is
        /// called.
        /// </summary>
        public QAReportGenerator(QAReportGeneratorConfig config,
            IQAReportDataProvider dataProvider)
        {
            this.config = config;
            this.dataProvider = dataProvider;
        }

        /// <summary>
        /// Export report to provided path.
        /// Contains all the project details, including the segment check stuff. The template receives
        /// all the data properly (project info, segment check infos...)
        /// </summary>
        /// <returns>Path of generated reports, key: path, object: translator</returns>
        public Dictionary<string, string> ExportReport()
        {                        
            // Maps each written file path to the Errors key it was built from, so callers can tell
            // which translator a file belongs to.
            Dictionary<string, string> generatedReports = new Dictionary<string, string>();

            // Fetched once and shared by every report file written below.
            QAReportData data = dataProvider.GetReportData(config.SeparateReportsPerTranslator, config.SkipErrorsWarningsOfNotAssignedDocuments);

            foreach (var report in data.Errors.Keys)
            {
                generatedReports.Add(streamedTemplateReadAndReportFileWrite(data, report), report);
            }
            
            return generatedReports;
        }

        /// <summary>
        /// Builds the placeholder values for one report: the shared project details plus the
        /// counts, document list, show-more caption and translator list, which depend on the Errors
        /// key being written. Every value is already a JavaScript literal, quoted or bracketed.
        /// </summary>
        private Dictionary<string, string> getDetailedProjectDetails(QAReportData data, string tName)
        {
            // The call returns a copy of the cached details, so the per-report keys set below
            // never reach other reports.
            Dictionary<string, string> projectDetails =
                data.GetProjectDetailsAsDictionary();

            int numberOfErrors = 0;
            int numberOfWarnings = 0;
            List <SegmentCheckReportInfo> theErrors = new List<SegmentCheckReportInfo>();

            data.Errors.TryGetValue(tName, out theErrors);

            // Only issues with a non-negative category id are counted; e.g. three errors with ids
            // 2, 5 and -1 give 2 errors.
            foreach (var item in theErrors)
            {
                if (item.Type == SegmentCheckReportInfo.InfoType.Error && item.SegmentCheckInfo.CategoryId >= 0) // number of errors
                {
                    numberOfErrors++;
                }
                if (item.Type == SegmentCheckReportInfo.InfoType.Warning && item.SegmentCheckInfo.CategoryId >= 0) // number of warnings
                {
                    numberOfWarnings++;
                }
            }

            // Escaped once here because it is appended after names that are already escaped.
            string noIssuesFoundLocalized = JSEscape(
                RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport.Header.NoIssuesFound"));

            // Document names with warnings/errors
            HashSet<Guid> docsWithErrors = new HashSet<Guid>(
                theErrors.Select(e => e.DocumentGuid));

            // With separate reports only documents assigned to this translator are listed,
            // otherwise all of them. Each entry is the quoted display name, e.g. "Doc1 (fra)",
            // plus the no-issues suffix when no issue in this report points at its id. The list is
            // sorted on those finished strings.
            List<string> documents = data.GetDocumentsForTranslator(
                    config.SeparateReportsPerTranslator ? tName : null)
                .Select(e => string.Format("\"{0}\"", JSEscape(e.DisplayName) 
                        + (docsWithErrors.Contains(e.DocumentId) ? "" : (" - " + noIssuesFoundLocalized))))
                .OrderBy(o => o).ToList();

            // Translators
            string translators = string.Format("\"{0}\"", 
                config.SeparateReportsPerTranslator ? JSEscape(tName) : string.Join
                ("<br/> ", data.ProjectTranslators.Keys.OrderBy(s=>s).Select
                (s => data.ProjectTranslators[s] ? 
                JSEscape(s):JSEscape(s) + " - " + noIssuesFoundLocalized)));

            // Counts, like every other value, are emitted as quoted strings, e.g. "7".
            projectDetails["documentsCountInReport"] = string.Format("\"{0}\"", documents.Count);
            projectDetails["documentNames"] = "[" + string.Join(",", documents) + "]";
            projectDetails["showMoreDocumentsButtonCaption"] =
                "\"" + getLocalizedShowMoreButtonCaption(documents.Count) + "\"";
            // Gives e.g. "4 errors, 1 warnings"; this wording is fixed English and is not taken
            // from resources.
            projectDetails["qaResult"] = string.Format("\"{0} errors, {1} warnings\"",
                numberOfErrors, numberOfWarnings);
            // The translators value is either this report's translator alone or, for a combined
            // report, every project translator sorted and joined with HTML line breaks. A false
            // flag in ProjectTranslators adds the no-issues suffix to that name.
            projectDetails["translators"] = translators;

            return projectDetails;
        }

        /// <summary>
        /// Get project details as string and write file with streams
        /// </summary>
        /// <returns>Exported file path</returns>
        private string streamedTemplateReadAndReportFileWrite(QAReportData data, string tName)
        {
            // The scanner state and placeholderTag carry over between iterations; each iteration
            // handles one character.
            ReaderState state = ReaderState.NoTag;          
            string reportPath = config.ReportExportPath; //If the translator is not empty, then create a new file name

            if (config.SeparateReportsPerTranslator)
            {
                // Treats the last five characters of the configured path as the extension; e.g.
                // out\qa.html for translator t1 becomes out\qa_t1.html.
                reportPath = reportPath.Remove(reportPath.Length - 5, 5);
                reportPath = reportPath + '_' + tName + ".html";
            }

            // The template ships as a zip embedded in this assembly under a fixed resource name.
            using (Stream zipFileStream = Assembly.GetExecutingAssembly()
                 .GetManifestResourceStream("RentaZo.Project.Reports.QA.qareporthtml.zip"))
            {
                using (ZipInputStream templateStream = new ZipInputStream(zipFileStream))
                {
                    // Only the first entry of the zip is read, so the template must be that entry.
                    templateStream.GetNextEntry();
                    using (StreamReader templateReader = new StreamReader(templateStream))
                    {
                        // FileMode.Create replaces any existing file at the path.
                        using (StreamWriter reportWriter = new StreamWriter(new FileStream(reportPath, FileMode.Create, FileAccess.Write, FileShare.None)))
                        {
                            string placeholderTag = "";                            

                            do
                            {
                                // Reads one character per iteration; the loop ends once the reader
                                // reports end of stream after a read.
                                char c = (char)templateReader.Read();
                                switch (state)
                                {
                                    case ReaderState.NoTag:
                                        // The '<' is not written yet because it may start a
                                        // placeholder.
                                        if (c == '<')
                                            state = ReaderState.OpeningTag;
                                        else
                                        {
                                            reportWriter.Write(c);
                                        }
                                        break;
                                    case ReaderState.OpeningTag:
                                        if (c == ':')
                                            state = ReaderState.InsidePlaceHolderTag;
                                        else
                                        {
                                            state = ReaderState.NoTag;
                                            // Not a placeholder, so the held '<' is written back
                                            // together with the current character; e.g. "<div"
                                            // passes through unchanged.
                                            reportWriter.Write("<" + c);
                                        }
                                        break;
                                    case ReaderState.InsidePlaceHolderTag:
                                        if (c == ':')
                                        {
                                            state = ReaderState.PlaceHolderClosingTag;
                                            // The value is written as soon as the closing ':'
                                            // appears; the '>' that must follow is checked in the
                                            // next state.
                                            reportWriter.Write(valueOfTag(data, placeholderTag, tName));
                                        }
                                        else
                                            placeholderTag += c;
                                        break;
                                    case ReaderState.PlaceHolderClosingTag:
                                        // A ':' inside a name ends it, so a name cannot contain
                                        // ':'; e.g. "<:a:b:>" fails here at 'b'.
                                        if (c != '>')
                                            throw new Exception("The template file is corrupted. Placeholders must be closed with \":>\"");
                                        state = ReaderState.NoTag;
                                        // Reset so that the next placeholder starts with an empty
                                        // name.
                                        placeholderTag = "";
                                        break;
                                    default:
                                        throw new Exception("Invalid state.");
                                }
                            } while (!templateReader.EndOfStream);
                        }
                    }
                }
            }
     
            return reportPath;
        }

        /// <summary>
        /// Resolves a placeholder name in a fixed order of precedence. Per-report details come
        /// first. Names starting with Label., Categories. or Header. then read a localized resource
        /// string. Any other name is treated as a category id whose issues become a JavaScript
        /// array.
        /// </summary>
        private string valueOfTag(QAReportData data, string tag, string tName)
        {
            string value;

            // The full details dictionary is rebuilt for each placeholder, so its counts match the
            // report being written.
            if (getDetailedProjectDetails(data, tName).TryGetValue(tag, out value))
            {
                return value;
            }

            if (tag.StartsWith("Label.") || tag.StartsWith("Categories.")
                || tag.StartsWith("Header."))
            {
                // E.g. the tag Label.Row reads the resource HTMLQAReport.Label.Row and returns it
                // escaped inside double quotes.
                string localizedStr = JSEscape(
                    RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport." + tag));
                localizedStr = "\"" + localizedStr + "\"";
                return localizedStr;
            }

            return generateJSArray(data, tag, tName);
        }

        /// <summary>
        /// Builds a JavaScript array of object literals, one for each issue in this report whose
        /// category id equals errorGroup parsed as an integer. A name that is not a number makes
        /// int.Parse throw.
        /// </summary>
        private string generateJSArray(QAReportData data, string errorGroup, string tName)
        {
            string errors = "";
            List<SegmentCheckReportInfo> theErrors;

            data.Errors.TryGetValue(tName, out theErrors);
            
            foreach (var error in theErrors)
            {
                if (error.SegmentCheckInfo.CategoryId == int.Parse(errorGroup))
                {
                    // Drops the first character of GeneratorAndCode to get the code shown in the
                    // report.
                    var code = error.SegmentCheckInfo.GeneratorAndCode.Substring(1);

                    // Only the side that the check refers to gets a highlight range; the other
                    // side is encoded without one.
                    string escapedSource = SegmentToHTMLRenderer.WebEncodeSegmentWithHighlight(
                        error.SourceSegment, false, createCharRangeForHighlight(error, true));
                    string escapedTarget = SegmentToHTMLRenderer.WebEncodeSegmentWithHighlight(
                        error.TargetSegment, false, createCharRangeForHighlight(error, false));

                    // Field values fill a fixed JavaScript object text. The ignored field is the
                    // lower-cased bool, so it reads true or false. The matchRate value is appended
                    // afterwards as a nested object.
                    string format = " group: \"{0}\", code: \"{1}\", ignored: {2}, shortDescription: \"{3}\", description: \"{4}\", document: \"{5}\", row: \"{6}\", original: \"{7}\", translated: \"{8}\", matchRate: ";

                    string temp = string.Format(format, 
                        error.SegmentCheckInfo.CategoryId, 
                        code, 
                        error.Ignored.ToString().ToLower(),
                        JSEncodeSegmentWithHighlight(LocalizationHelper.GetLocalizedShortText(error.SegmentCheckInfo), isSourceSegment: false), 
                        JSEncodeSegmentWithHighlight(LocalizationHelper.GetLocalizedLongText(error.SegmentCheckInfo), isSourceSegment: false), 
                        JSEncodeSegmentWithHighlight(error.DocumentName , isSourceSegment: false),
                        error.RowIndex.ToString(),
                        escapedSource,
                        escapedTarget);

                    //Tricky things
                    temp = temp.Replace((char)8232 + "", "\\u2028");
                    temp = temp.Replace((char)8233 + "", "\\u2029");

                    // Appended outside the format string because matchRate emits an object
                    // literal, not a quoted value.
                    temp = temp + matchRate(error.MatchRate, error.InsertedMatch);

                    // Each object ends with ", " and the last two characters are trimmed below;
                    // e.g. two issues give "[{...}, {...}]".
                    temp = "{" + temp + " }, ";

                    errors += temp;
                }
            }

            if (errors.Length > 0)
            {
                errors = "[" + errors.Substring(0, errors.Length - 2) + "]";
            }

            else
            {
                // When no issue matches, the result is an empty array, so the template receives
                // array syntax in both branches.
                errors = "[]";
            }
              
            return errors;
        }
        
        /// <summary>
        /// Returns a range only for the side named by IsSourceSideRelated; the other side gets null
        /// and renders without highlighting.
        /// </summary>
        private static CharRange? createCharRangeForHighlight(SegmentCheckReportInfo scri, bool isSourceSide)
        {            
            if (scri.SegmentCheckInfo.IsSourceSideRelated == isSourceSide)
            {
                return CharRange.CreateFromStartLength(scri.SegmentCheckInfo.StartPosition,
                    scri.SegmentCheckInfo.Length);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The resource format receives the document count minus five; e.g. 12 documents give 7,
        /// and fewer than five documents give a negative number.
        /// </summary>
        private string getLocalizedShowMoreButtonCaption(int checkedDocCount)
        {
            return JSEscape(string.Format(
                RentaZoResourceManager.Instance.GetTrickyString("HTMLQAReport.Header.ShowMoreDocuments"),
                checkedDocCount - 5));
        }

        /// <summary>
        /// Encode and escape the inline tags with the span tags (when visible, they are
        /// highlighted in the HTML report)
        /// </summary>
        /// <param name="esc">The tag encoded segment (which contains the encoded tags)</param>
        /// <param name="isSourceSegment">Marks, whether this segment is source or target (important for
        /// creating highlights)</param>
        /// <param name="info">The segment check information</param>
        /// <param name="segment">The segment (being error original or error translated)
        /// The encoded and escaped segments contain placeholder for each tags. </param>
        /// <returns>The string with each tag replaced to proper HTML equivalent</returns>
        private string JSEncodeSegmentWithHighlight(string esc , bool isSourceSegment = false,
            SegmentCheckInfo info = null, Segment segment = null)
        {
            // Walks the encoded text one character at a time. Inline-tag markers become escaped
            // tag names, taken in order from segment.FinalITags. Placeholder markers become
            // numbered {1}, {2} tokens. All other characters are JSEscaped. The calls in this file
            // pass only esc and isSourceSegment, so info and segment are null: highlighting is
            // skipped and both kinds of marker are dropped.
            var tagNumber = 0;
            var placeholderNo = 1;
            string encoded = "";

            for (int i = 0; i < esc.Length; i++)
            {
                char c = esc.ToCharArray()[i];

                //Special case: higlight
                if (info != null && info.IsSourceSideRelated == isSourceSegment
                    && info.SegmentHash == segment.GetHashCode())
                {
                    // Opens the highlight before the character at StartPosition and closes it
                    // before the character at StartPosition + Length; a range that reaches the end
                    // of the text is closed after the loop.
                    if (i == info.StartPosition.Value)
                    {
                        encoded = encoded + "<span class=\"highlight\">";
                    }
                    if (i == info.StartPosition.Value + info.Length)
                    {
                        encoded = encoded + "</span>";
                    }
                }

                //Special case: inline tag
                if (c.ToString().Equals("�"))
                {
                    // Looks like some XLIFFs sometimes have an extra
                    // PH somewhere in their segment collection... Bail out if we're out
                    // of PHs in our actual segment.

                    if (segment != null && tagNumber < segment.FinalView.NumberOfInlineTags)
                    {
                        // A marker past the segment's inline tag count produces no output, and so
                        // does a marker whose tag type matches none of the three cases.
                        switch (segment.FinalITags[tagNumber].TagType)
                        {
                            case InlineTagTypes.kBeginTag:
                                encoded += "&lt;" + segment.FinalITags[tagNumber].Name + "&gt;";
                                break;

                            case InlineTagTypes.kEmptyElem:
                                encoded += "&lt;" + segment.FinalITags[tagNumber].Name + "/&gt;";
                                break;

                            case InlineTagTypes.kEndTag:
                                encoded += "&lt;/" + segment.FinalITags[tagNumber].Name + "&gt;";
                                break;
                        }
                        tagNumber++;
                    }
                }

                //Special case: placeholder
                else if (c.ToString().Equals("￼"))
                {
                    if (segment != null)
                    {
                        // Numbering starts at 1 and rises by one for each placeholder marker in
                        // the text.
                        encoded += ("{" + placeholderNo++ + "}");  
                    }
                }
                else
                {
                    encoded += JSEscape(c);
                }
            }
            // Example: for text of length 10 with StartPosition 6 and Length 4, the span opens at
            // index 6, but index 10 is never visited, so the span is closed here.
            if (info != null && info.IsSourceSideRelated == isSourceSegment && info.SegmentHash == segment.GetHashCode()
                && info.StartPosition.Value < esc.Length && info.StartPosition.Value + info.Length == esc.Length)
            {
                encoded = encoded + "</span>";
            }
            return encoded;
        }

        /// <summary>
        /// Builds the matchRate object. A rate of 100 to 102 gives label "N%" with value "100+",
        /// and 0 gives "noMatch". Other rates depend on the match type; e.g. 85 with a fuzzy match
        /// gives {label: "85%", value: "fuzzy"}. A type outside the three cases gives {label: ""}.
        /// </summary>
        private string matchRate(int matchRate, InsertedMatch insertedMatch)
        {
            string json = "{label: \"";

            if (100 <= matchRate && matchRate <= 102)
            {
                json = json + matchRate.ToString() + "%\", value: \"100+\"}";
                
            }

            else if (matchRate == 0)
            {
                json = json + "0%\", value: \"noMatch\"}";
                
            }

            else
            {
                switch(insertedMatch.MatchType)
                {
                    case InsertedMatch.MatchTypeFuzzy:
                        json = json + matchRate.ToString() + "%\", value: \"fuzzy";
                        break;
                    case InsertedMatch.MatchTypeMT:
                        json = json + "MT\", value: \"MT";
                        break;
                    case InsertedMatch.MatchTypeXTranslate:
                        json = json + "X-translated\", value: \"X-translated";
                        break;
                }

                json = json + "\"}";
            }

            return json;
        }

        /// <summary>
        /// A null object becomes the empty string; any other object is escaped through its ToString
        /// text.
        /// </summary>
        internal static string JSEscape(object o)
        {
            if (o != null)
                return JSEscape(o.ToString());
            return "";
        }

        internal static string JSEscape(char c)
        {
            return JSEscape(c.ToString());
        }

        /// <summary>
        /// Escapes text for a JavaScript string literal inside HTML. Quotes, backslash, CR and LF
        /// get backslash escapes, and angle brackets become HTML entities; e.g. a"b&lt;c becomes
        /// a\"b&amp;lt;c.
        /// </summary>
        internal static string JSEscape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Settings for one export; ReportExportPath is used as given, or as the base name for
    /// per-translator files.
    /// </summary>
    public class QAReportGeneratorConfig
    {
        public readonly bool SeparateReportsPerTranslator;
        public readonly bool SkipErrorsWarningsOfNotAssignedDocuments;
        public readonly string ReportExportPath;

        public QAReportGeneratorConfig(bool separateReports, bool skipErrorsWarningsOfNotAssignedDocuments, string exportPath)
        {
            this.SeparateReportsPerTranslator = separateReports;
            this.SkipErrorsWarningsOfNotAssignedDocuments = skipErrorsWarningsOfNotAssignedDocuments;
            this.ReportExportPath = exportPath;
        }
    }

    /// <summary>
    /// One QA issue in one segment, holding both segments, the match data and the document it came
    /// from. Its Type and a non-negative category id decide whether it counts as an error or a
    /// warning in the report header.
    /// </summary>
    public class SegmentCheckReportInfo
    {
        public readonly Segment SourceSegment;
        public readonly Segment TargetSegment;
        /// <summary>
        /// A rate of 100 to 102 is shown as 100+ in the report, and 0 as no match.
        /// </summary>
        public readonly int MatchRate;
        public readonly InsertedMatch InsertedMatch;
        public readonly SegmentCheckInfo SegmentCheckInfo;
        public readonly InfoType Type;
        public readonly bool Ignored;
        public readonly Guid DocumentGuid; // internal; not parsed to JSON
        public readonly string DocumentName; // to be parsed to JSON
        public readonly string TargetLang; // internal; not parsed to JSON
        public readonly int RowIndex; // to be parsed to JSON

        public SegmentCheckReportInfo(Segment sourceSegment, Segment targetSegment, int matchRate, InsertedMatch insertedMatch, SegmentCheckInfo segmentCheckInfo, InfoType type, bool ignored, Guid documentGuid, string documentName, string targetLang, int rowIndex)
        {
            this.SourceSegment = sourceSegment;
            this.TargetSegment = targetSegment;
            this.MatchRate = matchRate;
            this.InsertedMatch = insertedMatch;
            this.SegmentCheckInfo = segmentCheckInfo;
            this.Type = type;
            this.Ignored = ignored;
            this.DocumentGuid = documentGuid;
            this.DocumentName = documentName;
            this.TargetLang = targetLang;
            this.RowIndex = rowIndex;
        }

        public enum InfoType
        {
            Error,
            Warning
        }
    }
}
