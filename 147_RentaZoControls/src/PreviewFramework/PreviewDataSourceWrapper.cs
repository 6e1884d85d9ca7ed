/*
 * Exposes one collected preview data source to both the internal and external preview interfaces.
 * Most members pass straight through to the wrapped source. The structural-label methods do more:
 * they query the per-document provider once for each label and merge the results. One path groups
 * segment parts by segment index, separately for the source side and the target side. The other
 * path returns a sorted list of segment indexes with duplicates removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls.PreviewFramework.ExternalPreview;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.PreviewFramework {
    /// <summary>
    /// Implements the preview data source used in the new preview framework.
    /// Wraps the previewDataSource we collect in our PreviewData layer.
    /// </summary>
    public class PreviewDataSourceWrapper : IInternalPreviewDataSource, IExternalPreviewDataSource {
        /// <summary>
        /// Every pass-through member reads from this source on each call, so the wrapper holds no
        /// copies of the data.
        /// </summary>
        private readonly IPreviewDataSource previewDataSource;

        public PreviewDataSourceWrapper(IPreviewDataSource previewDataSource) {
            this.previewDataSource = previewDataSource;
        }

        #region Implementing (I)PreviewDataSource

        public Guid DocumentGuid { get { return previewDataSource.DocumentGuid; } }

        public string SourceLangCode { get { return previewDataSource.SourceLangCode; } }

        public string TargetLangCode { get { return previewDataSource.TargetLangCode; } }

        public IEnumerable<Guid> MemberDocumentGuids { get { return previewDataSource.MemberDocumentGuids; } }

        public DocumentPreviewDataProviderContainer DocumentPreviewDataProviders { get { return previewDataSource.DocumentPreviewDataProviders; } }

        public Dictionary<Guid, string> PreviewPaths { get { return previewDataSource.PreviewPaths; } }

        public int AllRowCount { get { return previewDataSource.AllRowCount; } }

        public TranslationRowForPreview GetRowForPreview(int rowIndex) { return previewDataSource.GetRowForPreview(rowIndex); }

        

        /// <summary>
        /// Returns a pair of dictionaries, source in Item1 and target in Item2, each keyed by
        /// SegmentIndex. Within a list, parts keep the order of the labels and then the order the
        /// provider returned them. For example, if label 3 gives source parts for segments 4 and 2,
        /// and label 5 gives one for segment 2, the result is {4:[p1], 2:[p2, p3]}. An empty label
        /// array returns two empty dictionaries. A label that appears twice adds its parts twice.
        /// </summary>
        public Tuple<Dictionary<int, List<SegmentPartForPreview>>, Dictionary<int, List<SegmentPartForPreview>>> GetSegmentPartsForStructuralLabels(Guid sourceDocumentGuid, int[] structuralLabels) {
            var sourceSegments = new Dictionary<int, List<SegmentPartForPreview>>();
            var targetSegments = new Dictionary<int, List<SegmentPartForPreview>>();

            foreach (var structuralLabel in structuralLabels) {
                foreach (var segment in DocumentPreviewDataProviders[sourceDocumentGuid].GetSegmentPartsForStructuralLabel(structuralLabel, DocumentPreviewDataProvider.SourceOrTargetSide.Source)) {
                    if (sourceSegments.ContainsKey(segment.SegmentIndex)) {
                        sourceSegments[segment.SegmentIndex].Add(segment);
                    } else {
                        sourceSegments[segment.SegmentIndex] = new List<SegmentPartForPreview>(new[] {segment});
                    }
                }

                foreach (var segment in DocumentPreviewDataProviders[sourceDocumentGuid].GetSegmentPartsForStructuralLabel(structuralLabel, DocumentPreviewDataProvider.SourceOrTargetSide.Target)) {
                    if (targetSegments.ContainsKey(segment.SegmentIndex)) {
                        targetSegments[segment.SegmentIndex].Add(segment);
                    } else {
                        targetSegments[segment.SegmentIndex] = new List<SegmentPartForPreview>(new[] { segment });
                    }
                }
            }

            return new Tuple<Dictionary<int, List<SegmentPartForPreview>>, Dictionary<int, List<SegmentPartForPreview>>>(sourceSegments, targetSegments);
        }

        /// <summary>
        /// Concatenates the indexes for every label, then removes duplicates and sorts them in
        /// ascending order. For example, labels giving [4, 2] and [2, 7] produce [2, 4, 7].
        /// </summary>
        public List<int> GetSegmentIndexesForStructuralLabel(Guid sourceDocumentGuid, int[] structuralLabels) {
            var segmentIndexes = new List<int>();

            foreach (var levelID in structuralLabels) {
                segmentIndexes.AddRange(DocumentPreviewDataProviders[sourceDocumentGuid].GetSegmentIndexesForStructuralLabel(levelID));
            }

            return segmentIndexes.Distinct().OrderBy(i => i).ToList();
        }

        #region IExternalPreviewDataSource

        /// <summary>
        /// Copies each property's Name and Value into a new ExternalPreview.PreviewProperty and
        /// returns them as a fresh array.
        /// </summary>
        public ExternalPreview.PreviewProperty[] GetPreviewProperties(Guid sourceDocumentGuid, int[] structuralLabels) {
            return previewDataSource.GetPreviewProperties(sourceDocumentGuid, structuralLabels).Select(p => new ExternalPreview.PreviewProperty(p.Name, p.Value)).ToArray();
        }

        public bool HasDocumentLevelPreviewProperty(Guid sourceDocumentGuid, string propertyName) {
            return previewDataSource.HasDocumentLevelPreviewProperty(sourceDocumentGuid, propertyName);
        }

        #endregion // IExternalPreviewDataSource

        #endregion // Implementing (I)PreviewDataSource
    }
}
