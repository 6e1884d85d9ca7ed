/*
 * Holds an LQA error-list result as a report whose single entry is stored under the empty-string
 * language key, and it supports no per-language aggregation. The document count is the number of
 * distinct GUIDs taken from the documents without an LQA model, the documents grouped by LQA
 * model, and the empty documents. ListContentByDocument flattens those collections together with
 * the file-level statistics into one read-only list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.POVReports;
using RentaZo.Project.ProjectOperations.LQARejectedSegmentExport;

namespace RentaZo.Project.Reports
{
    [Serializable]
    public class LqaErrorListReport : Report
    {
        public LqaErrorListReport(ReportInfo reportInfo, ReportSettings settings, GlobalLQADocInfo data) : base(reportInfo, settings)
        {
            this.info.ReportType = ReportType.LqaErrorList;
            this.info.SetFileNameForNewInfo();
            // The file-level statistics are not included in this count, so it covers only the
            // three collections that GetDocumentGuids reads.
            this.info.NumberOfDocuments = GetDocumentGuids(data).Count;
            this.reportsByLang[string.Empty] = data;
        }

        /// <summary>
        /// Because this is an as-cast, it is null if the stored entry is not a GlobalLQADocInfo.
        /// </summary>
        public GlobalLQADocInfo Data => this.ReportsByLang[string.Empty] as GlobalLQADocInfo;

        public override object CreateAggregated(IList<string> targetLangs)
        {
            // Always throws, so callers read the result through Data instead of aggregating.
            throw new NotSupportedException();
        }

        public override IEnumerable<object> ListContentByDocument()
        {
            List<object> content = new List<object>();
            // Items come in a fixed order: all model groups flattened, then documents without a
            // model, then file-level statistics, then empty documents.
            content.AddRange(this.Data.LqaDocInfosWithTheSameLQAModel.SelectMany((KeyValuePair<Guid, List<IndividualLQADocInfo>> i) => i.Value));
            content.AddRange(this.Data.DocumentsWithoutLQAModel);
            content.AddRange(this.Data.FileLevelLQAStatistics.Values);
            content.AddRange(this.Data.EmptyDocuments);
            return content.AsReadOnly();
        }

        public override IEnumerable<Guid> ListDocuments()
        {
            return GetDocumentGuids(Data);
        }

        private static HashSet<Guid> GetDocumentGuids(GlobalLQADocInfo data)
        {
            HashSet<Guid> guids = new HashSet<Guid>();
            // Union already drops duplicate GUIDs, so a document that appears in more than one
            // collection is counted once.
            foreach (Guid docGuid in data.DocumentsWithoutLQAModel.Select(d => d.DocGuid)
                .Union(data.LqaDocInfosWithTheSameLQAModel.SelectMany(i => i.Value.Select(d => d.DocGuid)))
                .Union(data.EmptyDocuments.Select(d => d.DocumentGuid)))
            {
                guids.Add(docGuid);
            }
            return guids;
        }
    }
}
