/*
 * Builds a self-contained HTML change-tracking report that compares two versions of translated
 * documents. The constructor turns each compared document into display rows holding diff HTML,
 * word counts and edit distance, and registers each document's two owners as shared Person objects
 * whose totals are then computed over all documents. GetReportAsString loads an embedded HTML
 * template and replaces each placeholder tag, in enum order, with localized escaped labels or
 * generated object-literal text. Two static helpers work on delivered minor versions: one splits
 * documents into per-file groups and one checks that both versions needed for a comparison exist.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Statistics;
using RentaZo.Project.Reports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.POVReports
{
    /// <summary>
    /// Holds one report's worth of documents and people; all state is filled in the constructor and
    /// only read afterwards, so the export methods can be called repeatedly.
    /// </summary>
    public class ChangeTrackedReportExporter
    {
        /// <summary>
        /// Manifest resource name of the HTML template inside this class's assembly; the template
        /// must contain every Placeholders tag.
        /// </summary>
        private const string resourceLocation = "RentaZo.Project.Reports.ChangeTrackedReportTemplate.html";
        private string projectName;
        /// <summary>
        /// Decides which roles label the two sides of the comparison and which suffix
        /// GetReportFileName uses.
        /// </summary>
        private ChangeTrackedReportComparedVersions comparedVersions;
        private ChangeTrackedReportDocumentGrouping documentGrouping;
        private List<DisplayDocument> documents;
        private Role comparisonBaseRole;
        private Role comparedRole;
        /// <summary>
        /// Shared registry, so a linguist or linguist group that owns several documents maps to one
        /// Person instance.
        /// </summary>
        private PersonContainer persons;

        /// <summary>
        /// Expects at least one compared document, because the file name and subtitle builders read
        /// the first document and first person.
        /// </summary>
        public ChangeTrackedReportExporter(string projectName, IEnumerable<ExportChangeTrackedReportDataGathererBase.ComparedDocument> comparedDocuments, ChangeTrackedReportComparedVersions comparedVersions, ChangeTrackedReportDocumentGrouping documentGrouping)
        {
            this.projectName = projectName;
            this.comparedVersions = comparedVersions;
            this.documentGrouping = documentGrouping;

            // The roles are built before any documents, and their labels are already HTML-escaped.
            this.comparisonBaseRole = Role.CreateCompersionBaseRole(comparedVersions);
            this.comparedRole = Role.CreateComparedRole(comparedVersions);

            documents = new System.Collections.Generic.List<DisplayDocument>();
            persons = new PersonContainer();

            // Each document registers its base-version linguists (Linguist_A) and compared-version
            // linguists (Linguist_B); repeated owners get back the same Person, so documents share
            // owner instances.
            foreach (ExportChangeTrackedReportDataGathererBase.ComparedDocument d in comparedDocuments)
            {
                Person baseOwner = persons.Register(d.Linguist_A);
                Person comparedOwner = persons.Register(d.Linguist_B);
                documents.Add(new DisplayDocument(d, baseOwner, comparedOwner));
            }
            // Statistics run only after the loop above has added every document, because each
            // person scans the whole list for documents where it is the base or compared owner.
            foreach (Person p in persons.GetPersonsArray())
            {
                p.CalculateStatistics(documents);
            }
        }

        /// <summary>
        /// Creates or overwrites the file at path/fileName, writing UTF-8 with a byte-order mark.
        /// </summary>
        public void ExportChangeTrackedReport(string path, string fileName)
        {
            // The append flag is false, so an existing file is replaced rather than extended.
            using (StreamWriter streamWriter = new StreamWriter(Path.Combine(path, fileName), false, new UTF8Encoding(true)))
            {
                ExportChangeTrackedReport(streamWriter);
            }
        }

        /// <summary>
        /// Builds the whole report in memory and writes it in one call; the caller owns the writer
        /// and its disposal.
        /// </summary>
        public void ExportChangeTrackedReport(StreamWriter streamWriter)
        {
            streamWriter.Write(GetReportAsString());
        }

        /// <summary>
        /// Reads the embedded template, runs the substitution pass and returns the finished HTML.
        /// </summary>
        public string GetReportAsString()
        {
            Assembly assembly = Assembly.GetAssembly(GetType());
            // If the resource name does not match an embedded resource, the stream is null and the
            // StreamReader constructor throws.
            using (Stream reportStream = assembly.GetManifestResourceStream(resourceLocation))
            {
                using (StreamReader reader = new StreamReader(reportStream))
                {
                    BridarixStringBuilder htmlTemplate = new BridarixStringBuilder(reader.ReadToEnd());
                    // Substitutions are built fresh on each call, so localized labels and document
                    // data are read at call time.
                    substitutePlaceholders(createSubstituions(), htmlTemplate);
                    return htmlTemplate.ToString();
                }
            }
        }

        /// <summary>
        /// Returns a name fragment, not a full file name; the caller prefixes and extends it. Only
        /// the first document is read, so every document in this exporter should share the grouping
        /// key.
        /// </summary>
        public string GetReportFileName()
        {
            string compVersions;
            // Any comparison other than Reviewer1VsTranslator, including Reviewer2VsReviewer1,
            // gets the "_Review2" suffix.
            if (comparedVersions == ChangeTrackedReportComparedVersions.Reviewer1VsTranslator)
            {
                compVersions = "_Review1";
            }
            else
            {
                compVersions = "_Review2";
            }

            if (documentGrouping == ChangeTrackedReportDocumentGrouping.OneFilePerLanguage)
            {
                // Example: target language "de" with Reviewer1VsTranslator gives "_de_Review1".
                return string.Format("_{0}{1}", documents.First().TargetLanguageCode, compVersions);
            }
            else if (documentGrouping == ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator)
            {
                // Example: Reviewer2VsTranslator and a compared owner named "Ann Lee" give
                // "_Review2_Ann Lee"; for a group this is the merged "... in GroupSourcing" name.
                return string.Format("{0}_{1}", compVersions, documents.First().ComparedOwner.FullName);
            }
            else if (documentGrouping == ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver)
            {
                return string.Format("{0}_{1}", compVersions, documents.First().ComparisonBaseOwner.FullName);
            }
            else if (documentGrouping == ChangeTrackedReportDocumentGrouping.OneFileForAll)
            {
                return string.Format("{0}", compVersions);
            }
            // Reached only for a grouping value not handled above.
            return "";
        }

        /// <summary>
        /// Splits delivered minor versions into one sequence per report file, matching the grouping
        /// that GetReportFileName later names.
        /// </summary>
        public static IEnumerable<IEnumerable<DocumentDeliveredMinors>> GroupByResultFiles(IEnumerable<DocumentDeliveredMinors> docs, ChangeTrackedReportDocumentGrouping fileGrouping, ChangeTrackedReportComparedVersions comparedVersions)
        {
            switch (fileGrouping)
            {
                case ChangeTrackedReportDocumentGrouping.OneFileForAll:
                    // The whole input becomes a single group wrapped in a one-element array.
                    return new IEnumerable<DocumentDeliveredMinors>[] { docs };
                case ChangeTrackedReportDocumentGrouping.OneFilePerLanguage:
                    return docs.GroupBy(d => d.DocInfo.TargetLangCode);
                case ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver:
                    // Groups by the Translator minor's Users; the comparer decides which user
                    // collections count as equal, so the same set of users lands in one file.
                    return docs.GroupBy(d => d.Translator.Users, UserNameAndIdEqualityComparer.Instance);
                case ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator:
                    // Reviewer1's users are the key for Reviewer1VsTranslator; every other
                    // comparison keys on Reviewer2's users.
                    return docs.GroupBy(d => comparedVersions == ChangeTrackedReportComparedVersions.Reviewer1VsTranslator ? d.Reviewer1.Users : d.Reviewer2.Users, UserNameAndIdEqualityComparer.Instance);
                default:
                    throw new System.ArgumentOutOfRangeException("fileGrouping");
            }
        }

        /// <summary>
        /// True only when both minor versions that the chosen comparison reads are non-null, so
        /// callers can skip documents that cannot be compared.
        /// </summary>
        public static bool IsExpectedMinorVersionsPresent(DocumentDeliveredMinors minor, ChangeTrackedReportComparedVersions versionsToCompare)
        {
            switch (versionsToCompare)
            {
                case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
                    return minor.Translator != null && minor.Reviewer1 != null;
                case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
                    return minor.Translator != null && minor.Reviewer2 != null;
                case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
                    return minor.Reviewer2 != null && minor.Reviewer1 != null;
                default:
                    throw new System.ArgumentOutOfRangeException("versionsToCompare");
            }
        }

        /// <summary>
        /// Maps every Placeholders value to its replacement text; substitutePlaceholders looks each
        /// one up by key, so a missing entry throws KeyNotFoundException during export.
        /// </summary>
        private Dictionary<Placeholders, string> createSubstituions()
        {
            return new Dictionary<Placeholders, string>()
            {
                { Placeholders._Title_, SegmentToHTMLRenderer.WebEncodeString(projectName) + " - " + getLocalizedStringHtmlEscaped("ChangeTrackedReport.Title.reviewReport") },
                { Placeholders._SummaryReviewReport_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Title.reviewReport") },
                { Placeholders._SummaryRole_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.role") },
                { Placeholders._SummaryName_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.name") },
                { Placeholders._SummaryAssigned_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.assigned")  },
                { Placeholders._SummaryReviewed_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.reviewed") },
                { Placeholders._SummaryDocument_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.document") },
                { Placeholders._SummarySegment_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.segment") },
                { Placeholders._SummaryWord_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.word")},
                { Placeholders._SummaryChangedSegment_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.changedSegment")},
                { Placeholders._SummaryWordsInserted_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.wordsInserted")},
                { Placeholders._SummaryWordsDeleted_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.wordsDeleted")},
                { Placeholders._SummaryLevenshtein_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.levenshteinDistance")},
                { Placeholders._SummarySummary_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Summary.summary")},
                { Placeholders._FiltersDocuments_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.documents") },
                { Placeholders._FiltersShowTagAttributes_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.showTagAttributes") },
                { Placeholders._FiltersFilters_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filters") },
                { Placeholders._FiltersByDocName_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filterByDocumentName") },
                { Placeholders._FiltersByMatchRate_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filterByMatchRate") },
                { Placeholders._FiltersOnlyChanged_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.showOnlyChangedRows") },
                { Placeholders._FiltersFilterBy_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filterBy") },
                { Placeholders._FiltersShowAll_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.showAll") },
                { Placeholders._DocumentsRow_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.row") },
                { Placeholders._LeftColumnTitle_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.source") },
                { Placeholders._RightColumnTitle_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.target") },
                { Placeholders._DocumentsMatchRate_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.matchRate") },
                { Placeholders._DocumentsNoMatching_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.notFound") },
                { Placeholders._ProjectDetails_, buildProjectDetails(documents) },
                { Placeholders._Reviews_, buildReviews(documents) },
                { Placeholders._MatchRatesXTR_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.MatchRates.XTR") },
                { Placeholders._MatchRates100_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.MatchRates.100") },
                { Placeholders._MatchRatesFuzzy_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.MatchRates.fuzzy") },
                { Placeholders._MatchRatesNoMatch_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.MatchRates.noMatch") },
                { Placeholders._MatchRatesMT_, getLocalizedStringHtmlEscaped("ChangeTrackedReport.Documents.MatchRates.MT") },
            };
        }

        /// <summary>
        /// Looks up a localized string by id and HTML-encodes it, so its result can go straight
        /// into the template.
        /// </summary>
        private static string getLocalizedStringHtmlEscaped(string stringId)
        {
            return RentaZo.CoreStructures.SegmentToHTMLRenderer.WebEncodeString(RentaZoResourceManager.Instance.GetTrickyString(stringId, null));
        }

        /// <summary>
        /// Replaces each tag in a single forward pass; the search for each tag starts where the
        /// previous one was replaced, so the template must hold the tags in the same order as the
        /// Placeholders declaration.
        /// </summary>
        private static void substitutePlaceholders(Dictionary<Placeholders, string> substitutions, BridarixStringBuilder sBuilder)
        {
            int lastPhIndex = 0;
            // Enum.GetValues returns values sorted by their underlying numbers, which here is
            // declaration order, because no explicit numbers are assigned.
            foreach (Placeholders ph in System.Enum.GetValues(typeof(Placeholders)))
            {
                string currentTag = ph.ToString();
                // The search restarts at the start of the text just inserted, so it also scans
                // that inserted text for the next tag.
                lastPhIndex = sBuilder.IndexOf(currentTag, lastPhIndex);
                // A tag that is missing, or that appears earlier than the previous tag, is not
                // found, and export stops with an exception.
                if (lastPhIndex == -1)
                {
                    throw new System.Exception("Tag was not found in the HTML template! (ServerExportChangeTrackedReportExporter)");
                }
                // Removing then inserting at the same index swaps the tag for its text without
                // moving the search position.
                sBuilder.Remove(lastPhIndex, currentTag.Length);
                sBuilder.Insert(lastPhIndex, substitutions[ph]);
            }
        }

        /// <summary>
        /// Produces the object-literal text for the _ProjectDetails_ tag, with unquoted keys and
        /// trailing commas: project name, subtitle, source and target role blocks with their
        /// distinct owners, then the totals.
        /// </summary>
        private string buildProjectDetails(List<DisplayDocument> documents)
        {
            string projectTitle = projectName;
            // The subtitle is already escaped piece by piece, so it is inserted below without a
            // second encoding.
            string subTitle = buildSubtitle(documents, comparisonBaseRole, comparedRole);

            // ProjectTitle
            BridarixStringBuilder projectDetailBuilder = new BridarixStringBuilder();
            projectDetailBuilder.Append(string.Format("projectName: \"{0}\",{1}", SegmentToHTMLRenderer.WebEncodeString(projectName), System.Environment.NewLine));
            projectDetailBuilder.Append(string.Format("subTitle: \"{0}\",{1}", subTitle, System.Environment.NewLine));

            // Source

            projectDetailBuilder.Append("source: {" + System.Environment.NewLine);
            // The source block uses the base role and the people who own a base version;
            // buildPerson then reports their assigned counts.
            buildRole(projectDetailBuilder, comparisonBaseRole);
            projectDetailBuilder.Append("persons: [" + System.Environment.NewLine);
            // Distinct works on reference equality; because the container hands out one instance
            // per merged user name, each owner appears once.
            foreach (Person p in documents.Select(x => x.ComparisonBaseOwner).Distinct())
            {
                buildPerson(projectDetailBuilder, p, true);
            }
            projectDetailBuilder.Append("]" + System.Environment.NewLine);
            // The role and person blocks end in commas, so the next block can follow directly.
            projectDetailBuilder.Append("},");

            // Target
            projectDetailBuilder.Append("target: {" + System.Environment.NewLine);
            buildRole(projectDetailBuilder, comparedRole);
            projectDetailBuilder.Append("persons: [" + System.Environment.NewLine);
            foreach (Person p in documents.Select(x => x.ComparedOwner).Distinct())
            {
                buildPerson(projectDetailBuilder, p, false);
            }
            projectDetailBuilder.Append("]" + System.Environment.NewLine);
            projectDetailBuilder.Append("},");

            // Summary
            buildSummary(projectDetailBuilder, documents, persons.GetPersonsArray());

            return projectDetailBuilder.ToString();
        }

        /// <summary>
        /// Formats "&lt;label&gt;: A, B (base role) | C, D (compared role)", listing distinct
        /// owners in first-seen order; expects at least one document.
        /// </summary>
        private static string buildSubtitle(List<DisplayDocument> documents, Role comparisonBaseRole, Role comparedRole)
        {
            StringBuilder sb = new StringBuilder();
            Person[] comparisonBasePersons = documents.Select(x => x.ComparisonBaseOwner).Distinct().ToArray();
            // The base names follow the localized "versions compared" label directly; the compared
            // names after the separator get no label.
            sb.Append(getLocalizedStringHtmlEscaped("ChangeTrackedReport.Title.versionsCompared") + ": " + SegmentToHTMLRenderer.WebEncodeString(comparisonBasePersons[0].FullName));
            for (int i = 1; i < comparisonBasePersons.Length; i++)
            {
                sb.Append(", " + SegmentToHTMLRenderer.WebEncodeString(comparisonBasePersons[i].FullName));
            }

            // Role labels are already escaped when the role is created, so they are appended
            // unchanged.
            sb.Append(string.Format(" ({0})", comparisonBaseRole.Label));

            sb.Append(" | ");

            Person[] comparedPersons = documents.Select(x => x.ComparedOwner).Distinct().ToArray();
            sb.Append(SegmentToHTMLRenderer.WebEncodeString(comparedPersons[0].FullName));
            for (int i = 1; i < comparedPersons.Length; i++)
            {
                sb.Append(", " + SegmentToHTMLRenderer.WebEncodeString(comparedPersons[i].FullName));
            }

            sb.Append(string.Format(" ({0})", comparedRole.Label));

            return sb.ToString();
        }

        /// <summary>
        /// Writes the role's token, display label and filter label; only the token is encoded here,
        /// because the labels are escaped when created.
        /// </summary>
        private static void buildRole(BridarixStringBuilder projectDetailBuilder, Role role)
        {
            projectDetailBuilder.Append("role: {" + System.Environment.NewLine);
            projectDetailBuilder.Append(string.Format("value: \"{0}\",", SegmentToHTMLRenderer.WebEncodeString(role.Value)));
            projectDetailBuilder.Append(string.Format("label: \"{0}\",", role.Label));
            projectDetailBuilder.Append(string.Format("filterLabel: \"{0}\"", role.FilterLabel));
            projectDetailBuilder.Append("},");
        }

        /// <summary>
        /// Writes one person entry. isBaseOwner chooses which counts fill the "assigned" block, and
        /// it zeroes the "reviewed" block for base owners.
        /// </summary>
        private static void buildPerson(BridarixStringBuilder projectDetailBuilder, Person person, bool isBaseOwner)
        {
            projectDetailBuilder.Append("{" + System.Environment.NewLine);
            projectDetailBuilder.Append("name: {" + System.Environment.NewLine);
            projectDetailBuilder.Append(string.Format("userId: {0}," + System.Environment.NewLine, person.UserId));
            projectDetailBuilder.Append(string.Format("fullName: \"{0}\"," + System.Environment.NewLine, SegmentToHTMLRenderer.WebEncodeString(person.FullName)));
            projectDetailBuilder.Append(string.Format("userName: \"{0}\"" + System.Environment.NewLine, SegmentToHTMLRenderer.WebEncodeString(person.UserName)));
            projectDetailBuilder.Append("}," + System.Environment.NewLine);
            projectDetailBuilder.Append("assigned: {" + System.Environment.NewLine);
            // For a compared owner the "assigned" block holds reviewed document, segment and word
            // counts, that is, the work on documents they own the compared version of.
            projectDetailBuilder.Append(string.Format("documents: {0}," + System.Environment.NewLine, isBaseOwner ? person.AssignedDocumentCount : person.ReviewedDocumentCount));
            projectDetailBuilder.Append(string.Format("segments: {0}," + System.Environment.NewLine, isBaseOwner ? person.AssignedSegmentCount : person.ReviewedSegmentCount));
            projectDetailBuilder.Append(string.Format("words: {0}" + System.Environment.NewLine, isBaseOwner ? person.AssignedWordCount : person.ReviewedWordCount));
            projectDetailBuilder.Append("}," + System.Environment.NewLine);
            projectDetailBuilder.Append("reviewed: {" + System.Environment.NewLine);
            // Change figures exist only for the compared side, so base owners always report 0 here
            // even if they also own compared versions elsewhere.
            projectDetailBuilder.Append(string.Format("changedSegments: {0}," + System.Environment.NewLine, isBaseOwner ? 0 : person.ChangedsegmentCount));
            projectDetailBuilder.Append(string.Format("insertedWords: {0}," + System.Environment.NewLine, isBaseOwner ? 0 : person.InsertedWordCount));
            projectDetailBuilder.Append(string.Format("deletedWords: {0}," + System.Environment.NewLine, isBaseOwner ? 0 : person.DeletedWordCount));
            // The float is formatted with the current culture, so a decimal separator may be a
            // comma.
            projectDetailBuilder.Append(string.Format("levensteinDistance: {0}" + System.Environment.NewLine, isBaseOwner ? 0f : person.LevenshteinDistance));
            projectDetailBuilder.Append("}" + System.Environment.NewLine);
            projectDetailBuilder.Append("}," + System.Environment.NewLine);
        }

        /// <summary>
        /// Totals for the whole report; the three change sums over persons match the row totals,
        /// since each document has exactly one compared owner and each person sums only the
        /// documents where its unique UserId is the compared owner.
        /// </summary>
        private static void buildSummary(BridarixStringBuilder projectDetailBuilder, List<DisplayDocument> documents, Person[] persons)
        {
            int documentCount = documents.Count;
            // Segments are the total number of rows. Example: two documents with 10 and 5 rows
            // give 15.
            int segmentCount = documents.Sum(x => x.Rows.Count);
            int wordCount = documents.Sum(x => x.Rows.Sum(y => y.WordCount));
            int changedSegmentCount = persons.Sum(x => x.ChangedsegmentCount);
            int insertedWordCount = persons.Sum(x => x.InsertedWordCount);
            int deletedWordCount = persons.Sum(x => x.DeletedWordCount);
            // Summed straight from the rows rather than from persons; by the rule above this gives
            // the same total.
            float levenshteinDistance = documents.Sum(x => x.Rows.Sum(y => y.LevenshteinDistance));

            projectDetailBuilder.Append("summary: {" + System.Environment.NewLine);
            projectDetailBuilder.Append(string.Format("documents: {0}," + System.Environment.NewLine, documentCount));
            projectDetailBuilder.Append(string.Format("segments: {0}," + System.Environment.NewLine, segmentCount));
            projectDetailBuilder.Append(string.Format("words: {0}," + System.Environment.NewLine, wordCount));
            projectDetailBuilder.Append(string.Format("changedSegments: {0}," + System.Environment.NewLine, changedSegmentCount));
            projectDetailBuilder.Append(string.Format("insertedWords: {0}," + System.Environment.NewLine, insertedWordCount));
            projectDetailBuilder.Append(string.Format("deletedWords: {0}," + System.Environment.NewLine, deletedWordCount));
            projectDetailBuilder.Append(string.Format("levensteinDistance: {0}" + System.Environment.NewLine, levenshteinDistance));
            projectDetailBuilder.Append("}");
        }

        /// <summary>
        /// Produces the _Reviews_ text: one object per document with its owners and an array of row
        /// objects, in document order.
        /// </summary>
        private string buildReviews(List<DisplayDocument> documents)
        {
            BridarixStringBuilder reviewBuilder = new BridarixStringBuilder();
            foreach (DisplayDocument d in documents)
            {
                buildDocument(reviewBuilder, d);
                // buildDocument leaves the document object open, so the segments array and the
                // closing brace are added here.
                reviewBuilder.Append("segments: [");
                foreach (DisplayRow r in d.Rows)
                {
                    buildSegments(reviewBuilder, r);
                }
                // Closes both the segments array and the document object opened in buildDocument.
                reviewBuilder.Append("] }, " + System.Environment.NewLine);
            }
            return reviewBuilder.ToString();
        }

        /// <summary>
        /// Opens the document object and writes name, source owner and target owner; the caller
        /// must write the segments and close it.
        /// </summary>
        private void buildDocument(BridarixStringBuilder reviewBuilder, DisplayDocument document)
        {
            reviewBuilder.Append("{" + System.Environment.NewLine);
            reviewBuilder.Append(string.Format("document: \"{0}\"," + System.Environment.NewLine, SegmentToHTMLRenderer.WebEncodeString(document.Name)));
            reviewBuilder.Append("sourceOwner:");
            // The source owner is the document's base-version owner under the base role; the
            // target owner is its compared-version owner under the compared role.
            buildOwner(reviewBuilder, comparisonBaseRole, document.ComparisonBaseOwner);
            reviewBuilder.Append("targetOwner:");
            buildOwner(reviewBuilder, comparedRole, document.ComparedOwner);
        }

        /// <summary>
        /// Writes a per-document owner entry; userId is the container's sequence number, so the
        /// page can tie it to the person entries in the project details.
        /// </summary>
        private static void buildOwner(BridarixStringBuilder reviewBuilder, Role role, Person owner)
        {
            reviewBuilder.Append("{" + System.Environment.NewLine);
            reviewBuilder.Append(string.Format("roleLabel: \"{0}\"," + System.Environment.NewLine, role.Label));
            reviewBuilder.Append(string.Format("userId: {0}," + System.Environment.NewLine, owner.UserId));
            reviewBuilder.Append(string.Format("fullName: \"{0}\"," + System.Environment.NewLine, SegmentToHTMLRenderer.WebEncodeString(owner.FullName)));
            reviewBuilder.Append(string.Format("userName: \"{0}\"" + System.Environment.NewLine, SegmentToHTMLRenderer.WebEncodeString(owner.UserName)));
            reviewBuilder.Append("}," + System.Environment.NewLine);
        }

        /// <summary>
        /// Writes one row object; the source and target text are HTML already encoded by
        /// DisplayRow, so they are not encoded again.
        /// </summary>
        private static void buildSegments(BridarixStringBuilder reviewBuilder, DisplayRow row)
        {
            string sourceText = row.SourceText;
            string targetText = row.TargetText;

            reviewBuilder.Append(System.Environment.NewLine);
            reviewBuilder.Append("{" + System.Environment.NewLine);
            // Row numbers in the report are 1-based. Example: Index 0 becomes row 1.
            reviewBuilder.Append(string.Format("row: {0}," + System.Environment.NewLine, row.Index + 1));
            // Uses the lowercase "true"/"false" strings, so the value reads as a boolean literal,
            // not a string.
            reviewBuilder.Append(string.Format("changed: {0}," + System.Environment.NewLine, row.IsChangedAsString));
            reviewBuilder.Append(string.Format("source: \"{0}\"," + System.Environment.NewLine, sourceText));
            reviewBuilder.Append(string.Format("target: \"{0}\"," + System.Environment.NewLine, targetText));
            // Doubled braces are literal braces in string.Format. Example: a Fuzzy 85 row gives
            // matchRate:{ value: "fuzzy", label: "85%"}.
            reviewBuilder.Append(string.Format("matchRate:{{ value: \"{0}\", label: \"{1}\"}}," + System.Environment.NewLine, row.MatchRateValue, row.MatchRateLabel));
            reviewBuilder.Append(string.Format("isLocked: {0}," + System.Environment.NewLine, row.IsLockedAsString));
            reviewBuilder.Append("}," + System.Environment.NewLine);
        }

        /// <summary>
        /// Precomputed view of one compared row: diff HTML, match-rate strings and the counts that
        /// Person and buildSummary add up.
        /// </summary>
        public class DisplayRow
        {
            public readonly int Index;
            public readonly string SourceText;
            public readonly string TargetText;
            public readonly string MatchRateValue;
            public readonly string MatchRateLabel;
            public readonly bool IsChanged;
            public readonly bool IsLocked;
            public readonly int WordCount;
            public readonly int DeletedWords;
            public readonly int InsertedWords;
            public readonly float LevenshteinDistance;

            /// <summary>
            /// bool.ToString gives "True"/"False"; lowercasing turns these into script literals.
            /// </summary>
            public string IsChangedAsString { get { return IsChanged.ToString().ToLower(); } }
            public string IsLockedAsString { get { return IsLocked.ToString().ToLower(); } }

            /// <summary>
            /// All values are computed once here from the old and new source and target segments;
            /// the report and statistics only read them.
            /// </summary>
            public DisplayRow(ExportChangeTrackedReportDataGathererBase.ComparedRow row)
            {
                this.Index = row.Index;

                // Diffs old against new, producing a segment with marked deletions and insertions,
                // which WebEncodeSegment renders as HTML.
                Segment oldSourceTextDiff = RentaZo.CoreStructures.SegmentComparer.GenerateDiff(row.oldSourceText, row.newSourceText, null);
                Segment oldTargetTextDiff = RentaZo.CoreStructures.SegmentComparer.GenerateDiff(row.oldTargetText, row.newTargetText, null);

                this.SourceText = SegmentToHTMLRenderer.WebEncodeSegment(oldSourceTextDiff, true);
                this.TargetText = SegmentToHTMLRenderer.WebEncodeSegment(oldTargetTextDiff, true);
                this.MatchRateValue = getMatchRateValue(row.MatchType, row.MatchRate);
                this.MatchRateLabel = getMatchRateLabel(row.MatchType, row.MatchRate);

                // Only the target diff decides whether a row counts as changed; a change only in
                // the source text leaves it false.
                this.IsChanged = oldTargetTextDiff.Deletions.Any() || oldTargetTextDiff.Insertions.Any();
                this.IsLocked = row.IsLocked;
                // Word count comes from the new source text, not from the target.
                this.WordCount = countWords(row.newSourceText);
                // Deleted and inserted word counts both come from the target diff, the text
                // between the two compared versions.
                this.DeletedWords = countWords(oldTargetTextDiff, true);
                this.InsertedWords = countWords(oldTargetTextDiff, false);
                // Edit distance is taken on the raw old and new targets, not on the diff segment.
                EditDistance distance = EditDistanceCalculator.EditDistanceResultOfSegments(row.oldTargetText, row.newTargetText);
                this.LevenshteinDistance = distance.AbsoluteEditDistance;
            }

            /// <summary>
            /// Counts the words of a whole segment for statistics, using the
            /// WordCountOptions.CreateRentaZo options.
            /// </summary>
            private static int countWords(Segment segment)
            {
                return WordCounter.CountSegmentWordsForStatistics(segment, WordCountOptions.CreateRentaZo(), false).WordCount;
            }

            /// <summary>
            /// Counts once over the diff segment and returns either the deleted or the inserted
            /// count, chosen by the flag.
            /// </summary>
            private static int countWords(Segment segment, bool isDeletedWordCount)
            {
                WordChangeCounts counter = WordChangeCounter.Count(segment, WordCountOptions.CreateRentaZo(), true);
                if (isDeletedWordCount)
                {
                    return counter.DeletedWordCount;
                }
                else
                {
                    return counter.InsertedWordCount;
                }
            }

            /// <summary>
            /// Returns the token that the page filters on. Example: Fuzzy with 100 or more gives
            /// "100+", Fuzzy with 85 gives "fuzzy", and an unlisted type gives an empty string.
            /// </summary>
            private static string getMatchRateValue(ExportChangeTrackedReportDataGathererBase.MatchTypes matchType, int matchRate)
            {
                switch (matchType)
                {
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.XTranslated:
                        return "XTR";
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.Fuzzy:
                        // Only Fuzzy uses the numeric rate to choose a token.
                        return matchRate >= 100 ? "100+" : "fuzzy";
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.NoMatch:
                        return "noMatch";
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.MachineTranslated:
                        return "MT";
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// Returns the text shown for the match: fixed text for XTR and MT, the percentage for
            /// everything else.
            /// </summary>
            private static string getMatchRateLabel(ExportChangeTrackedReportDataGathererBase.MatchTypes matchType, int matchRate)
            {
                switch (matchType)
                {
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.XTranslated:
                        return "XTR";
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.MachineTranslated:
                        return "MT";
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.Fuzzy:
                    case ExportChangeTrackedReportDataGathererBase.MatchTypes.NoMatch:
                    default:
                        // Example: NoMatch with rate 0 gives "0%".
                        return matchRate.ToString() + "%";
                }
            }
        }

        /// <summary>
        /// Names one side of the comparison: Value is a plain token, while Label and FilterLabel
        /// are localized strings already HTML-escaped.
        /// </summary>
        private class Role
        {
            public readonly string Label;
            public readonly string FilterLabel;
            public readonly string Value;

            /// <summary>
            /// Private, so roles can only be made through the two factory methods below.
            /// </summary>
            private Role(string value, string label, string filterLabel)
            {
                Value = value;
                FilterLabel = filterLabel;
                Label = label;
            }

            /// <summary>
            /// Base side: the translator when a reviewer is compared with the translator, reviewer
            /// 1 when reviewer 2 is compared with reviewer 1; an unknown value gives an all-empty
            /// role.
            /// </summary>
            public static Role CreateCompersionBaseRole(ChangeTrackedReportComparedVersions comparedVersion)
            {
                switch (comparedVersion)
                {
                    case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
                    case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
                        return new Role("translator", getLocalizedStringHtmlEscaped("ChangeTrackedReport.Roles.translator"), getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filterTranslator"));
                    case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
                        return new Role("reviewer1", getLocalizedStringHtmlEscaped("ChangeTrackedReport.Roles.reviewer1"), getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filterByReviewer1"));
                    default:
                        return new Role(string.Empty, string.Empty, string.Empty);
                }
            }

            /// <summary>
            /// Compared side: reviewer 1 only for Reviewer1VsTranslator, reviewer 2 for the other
            /// two comparisons; an unknown value gives an all-empty role.
            /// </summary>
            public static Role CreateComparedRole(ChangeTrackedReportComparedVersions comparedVersion)
            {
                switch (comparedVersion)
                {
                    case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
                        return new Role("review1", getLocalizedStringHtmlEscaped("ChangeTrackedReport.Roles.reviewer1"), getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filterByReviewer1"));
                    case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
                    case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
                        return new Role("reviewer2", getLocalizedStringHtmlEscaped("ChangeTrackedReport.Roles.reviewer2"), getLocalizedStringHtmlEscaped("ChangeTrackedReport.Filters.filterByReviewer2"));
                    default:
                        return new Role(string.Empty, string.Empty, string.Empty);
                }
            }
        }

        /// <summary>
        /// One report participant, either a single linguist or a merged group; counts are zero
        /// until CalculateStatistics runs.
        /// </summary>
        private class Person
        {
            public readonly string UserName;
            public readonly string FullName;
            public readonly int UserId;
            private int assignedDocumentCount;
            private int assignedSegmentCount;
            private int assignedWordCount;
            private int reviewedDocumentCount;
            private int reviewedSegmentCount;
            private int reviewedWordCount;
            private int changedSegmentCount;
            private int insertedWordCount;
            private int deletedWordCount;
            private float levenshteinDistance;

            public int AssignedDocumentCount { get { return this.assignedDocumentCount; } }
            public int AssignedSegmentCount { get { return this.assignedSegmentCount; } }
            public int AssignedWordCount { get { return this.assignedWordCount; } }
            public int ReviewedDocumentCount { get { return this.reviewedDocumentCount; } }
            public int ReviewedSegmentCount { get { return this.reviewedSegmentCount; } }
            public int ReviewedWordCount { get { return this.reviewedWordCount; } }
            public int ChangedsegmentCount { get { return this.changedSegmentCount; } }
            public int InsertedWordCount { get { return this.insertedWordCount; } }
            public int DeletedWordCount { get { return this.deletedWordCount; } }
            public float LevenshteinDistance { get { return this.levenshteinDistance; } }

            public Person(string userName, string fullName, int userId)
            {
                FullName = fullName;
                UserName = userName;
                UserId = userId;
            }

            /// <summary>
            /// Sets every count from scratch by scanning all documents; a person can be both a base
            /// owner of some documents and a compared owner of others, and each side is counted on
            /// its own.
            /// </summary>
            public void CalculateStatistics(List<DisplayDocument> allDocuments)
            {
                // Matching is by UserId, which the container makes unique, so this picks exactly
                // the documents that hold this instance.
                DisplayDocument[] personAssignedDocuments = allDocuments.Where(x => x.ComparisonBaseOwner.UserId == this.UserId).ToArray();
                DisplayDocument[] reviewedDocuments = allDocuments.Where(x => x.ComparedOwner.UserId == this.UserId).ToArray();
                List<DisplayRow> assignedRows = personAssignedDocuments.SelectMany(x => x.Rows).ToList();
                List<DisplayRow> reviewedRows = reviewedDocuments.SelectMany(x => x.Rows).ToList();

                this.assignedDocumentCount = personAssignedDocuments.Length;
                this.assignedSegmentCount = assignedRows.Count;
                this.assignedWordCount = assignedRows.Sum(x => x.WordCount);
                this.reviewedDocumentCount = reviewedDocuments.Length;
                this.reviewedSegmentCount = reviewedRows.Count;
                this.reviewedWordCount = reviewedRows.Sum(x => x.WordCount);
                // Changed segments, inserted and deleted words and edit distance come only from
                // reviewed rows, where this person owns the compared version.
                this.changedSegmentCount = reviewedRows.Count(x => x.IsChanged);
                this.insertedWordCount = reviewedRows.Sum(x => x.InsertedWords);
                this.deletedWordCount = reviewedRows.Sum(x => x.DeletedWords);
                this.levenshteinDistance = reviewedRows.Sum(x => x.LevenshteinDistance);
            }
        }

        /// <summary>
        /// Deduplicates owners by merged user name and gives each new one a sequential id.
        /// </summary>
        private class PersonContainer
        {
            /// <summary>
            /// Created on the first Register call.
            /// </summary>
            private Dictionary<string, Person> persons;

            /// <summary>
            /// Returns the existing Person for this linguist list or creates one; expects at least
            /// one linguist, because the merge helpers read index 0.
            /// </summary>
            public Person Register(ReadOnlyCollection<ExportChangeTrackedReportDataGathererBase.Linguist> linguists)
            {
                // The key joins user names with "_". Example: ["ann", "bob"] becomes "ann_bob", so
                // the same linguists in another order make a different Person.
                string nameDvider = mergeGroupSourceUserNames(linguists);
                string fullNameDivider = mergeGroupSourceFullNames(linguists);
                if (persons == null)
                {
                    persons = new Dictionary<string, Person>();
                }

                // When the key already exists, the first registered full name is kept and later
                // names are ignored.
                if (!persons.ContainsKey(nameDvider))
                {
                    // The id is the count before adding, so ids run 0, 1, 2 in first-seen order.
                    Person p = new Person(nameDvider, fullNameDivider, persons.Count);
                    persons.Add(nameDvider, p);
                    return p;
                }
                else
                {
                    return persons[nameDvider];
                }
            }

            /// <summary>
            /// Joins full names with " + " and marks groups. Example: "Ann Lee" and "Bob Ray"
            /// become "Ann Lee + Bob Ray in GroupSourcing", while a single linguist keeps the plain
            /// name.
            /// </summary>
            private static string mergeGroupSourceFullNames(ReadOnlyCollection<ExportChangeTrackedReportDataGathererBase.Linguist> names)
            {
                string dividerName = names[0].FullName;
                if (names.Count == 1)
                {
                    return dividerName;
                }
                else
                {
                    for (int i = 1; i < names.Count; i++)
                    {
                        dividerName = dividerName + " + " + names[i].FullName;
                    }

                    return dividerName = dividerName + " in GroupSourcing";
                }
            }

            /// <summary>
            /// Joins user names with "_" and adds no group marker; the result is the dictionary
            /// key.
            /// </summary>
            private static string mergeGroupSourceUserNames(ReadOnlyCollection<ExportChangeTrackedReportDataGathererBase.Linguist> names)
            {
                string dividerName = names[0].UserName;
                if (names.Count == 1)
                {
                    return dividerName;
                }
                else
                {
                    for (int i = 1; i < names.Count; i++)
                    {
                        dividerName = dividerName + "_" + names[i].UserName;
                    }

                    return dividerName;
                }
            }

            /// <summary>
            /// Returns a snapshot array of all registered persons.
            /// </summary>
            public Person[] GetPersonsArray()
            {
                return persons.Values.ToArray();
            }
        }

        /// <summary>
        /// A compared document prepared for display: its name, its target language, its converted
        /// rows and the shared Person objects for both owners.
        /// </summary>
        private class DisplayDocument
        {
            public readonly string Name;
            public readonly string TargetLanguageCode;
            public readonly List<DisplayRow> Rows;
            public readonly Person ComparisonBaseOwner;
            public readonly Person ComparedOwner;

            public DisplayDocument(ExportChangeTrackedReportDataGathererBase.ComparedDocument document, Person comparisonBaseDocumentOwner, Person comparedDocumentOwner)
            {
                this.Name = document.DocumentName;
                this.TargetLanguageCode = document.TargetLanguageCode;
                this.ComparisonBaseOwner = comparisonBaseDocumentOwner;
                this.ComparedOwner = comparedDocumentOwner;

                // Rows are converted in input order, so a row's position here matches the order
                // written to the report.
                this.Rows = new System.Collections.Generic.List<DisplayRow>();
                foreach (ExportChangeTrackedReportDataGathererBase.ComparedRow r in document.Rows)
                {
                    Rows.Add(new DisplayRow(r));
                }
            }
        }

        /// <summary>
        /// Tag names exactly as written in the template, declared in the order they appear there;
        /// substitutePlaceholders depends on this order, and createSubstituions must supply text
        /// for every value.
        /// </summary>
        enum Placeholders
        {
            _Title_,
            _SummaryReviewReport_,
            _SummaryRole_,
            _SummaryName_,
            _SummaryAssigned_,
            _SummaryReviewed_,
            _SummaryDocument_,
            _SummarySegment_,
            _SummaryWord_,
            _SummaryChangedSegment_,
            _SummaryWordsInserted_,
            _SummaryWordsDeleted_,
            _SummaryLevenshtein_,
            _SummarySummary_,
            _FiltersDocuments_,
            _FiltersShowTagAttributes_,
            _FiltersFilters_,
            _FiltersByDocName_,
            _FiltersByMatchRate_,
            _FiltersOnlyChanged_,
            _FiltersFilterBy_,
            _FiltersShowAll_,

            _LeftColumnTitle_,
            _RightColumnTitle_,
            _DocumentsRow_,
            _DocumentsMatchRate_,
            _DocumentsNoMatching_,

            _ProjectDetails_,
            _Reviews_,
            _MatchRatesXTR_,
            _MatchRates100_,
            _MatchRatesFuzzy_,
            _MatchRatesNoMatch_,
            _MatchRatesMT_,
        }
    }
}
