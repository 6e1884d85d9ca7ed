/*
 * Collects per-language change-track reports into one report. Each language's ChangeTrackReport
 * carries a ChangeTrackReportResult, and that result's DocumentInfos drive document listing and
 * counting. CreateAggregated merges the languages by calling ChangeTrackReport.Add pairwise.
 * GetReportFilesFromOldReport rebuilds a name-to-file map from the first stored language.
 */
using System;
using System.Linq;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class ChangeTrackReportResult
    {
        /// <summary>
        /// Paired by index with ReportFileNames. GetReportFilesFromOldReport zips the two lists, so
        /// entries past the shorter list's length are dropped.
        /// </summary>
        public System.Collections.Generic.List<string> ReportFiles = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> ReportFileNames = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<ReportDocumentMetaInfo> DocumentInfos = new System.Collections.Generic.List<ReportDocumentMetaInfo>();

        public ChangeTrackReportResult()
        {
        }

        public ChangeTrackReportResult(System.Collections.Generic.List<ReportDocumentMetaInfo> documentInfos)
        {
            // Stores the passed list reference itself, so later changes to that list show up here.
            DocumentInfos = documentInfos;
        }
    }

    [Serializable]
    public class ChangeTrackReports : Report
    {
        /// <summary>
        /// OptionalField lets data serialized without this field still deserialize, leaving the
        /// field null.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public System.Collections.Generic.Dictionary<string, string> ReportFiles;

        public ChangeTrackReports(ReportInfo info, ReportSettings settings)
            : base(info, settings)
        {
            info.ReportType = ReportType.ChangeTrack;
            info.SetFileNameForNewInfo();
        }

        /// <summary>
        /// Shared selector that both listing methods use to reach each language report's document
        /// entries.
        /// </summary>
        private static readonly Func<ChangeTrackReport, System.Collections.Generic.IEnumerable<ReportDocumentMetaInfo>> listDocs =
            (ChangeTrackReport report) => report.Result.DocumentInfos;

        public override System.Collections.Generic.IEnumerable<object> ListContentByDocument()
        {
            return enumerateByDocumentResults<ChangeTrackReport, ReportDocumentMetaInfo>(listDocs);
        }

        public override System.Collections.Generic.IEnumerable<Guid> ListDocuments()
        {
            return listDocuments<ChangeTrackReport, ReportDocumentMetaInfo>(listDocs,
                         result => result.DocumentGuid, null);
        }

        public void Add(string langCode, ChangeTrackReport report)
        {
            // The document count grows on every call, before the report is handed to add.
            info.NumberOfDocuments += report.Result.DocumentInfos.Count;
            add(langCode, report);
        }

        public override object CreateAggregated(System.Collections.Generic.IList<string> targetLangs)
        {
            return createAggregatred<ChangeTrackReport>(targetLangs,
                (ChangeTrackReport aggregate, ChangeTrackReport other) => { aggregate.Add(other); });
        }

        public System.Collections.Generic.Dictionary<string, string> GetReportFilesFromOldReport()
        {
            // First throws if no language report is stored, and Cast throws if a stored report is
            // not a ChangeTrackReport.
            ChangeTrackReportResult oldResult = ReportsByLang.Values.Cast<ChangeTrackReport>().First().Result;
            var keys = oldResult.ReportFileNames;
            var values = oldResult.ReportFiles;
            // A null name list yields an empty map, and duplicate names make ToDictionary throw.
            return keys?.Zip(values, (k, v) => new { k, v })
                        .ToDictionary(x => x.k, x => x.v) ?? new System.Collections.Generic.Dictionary<string, string>();
        }
    }
}
