/*
 * Supplies preview code with translation rows, per-document preview folders, inline tag renderers,
 * display flags and index lookups. LabReplacementTable treats a single key in PreviewPaths as a
 * one-document preview.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.Delegates;

namespace RentaZo.CoreStructures
{
    public interface IPreviewDataProvider
    {
        Dictionary<Guid, string> PreviewPaths { get; }
        /// <summary>
        /// LabReplacementTable looks up one provider per SrcDocumentGuid it finds among the rows.
        /// </summary>
        Dictionary<Guid, ITagPreviewInformationProvider> ITagPreviewInformationProviders { get; }
        bool SourceRTL { get; }
        bool TargetRTL { get; }
        void SetFillPreviewDelegates(SimpleDelegate sd, SimpleDelegateIntIntParam sdii);
        bool AlignHighLightToTheTop { get; }
        bool RawHTMLmode { get; }
        int RowCount { get; }
        int GetFirstSegmentPartIdxForPreview(int row);
        TranslationRowForPreview GetRowForPreview(int i);
        TranslationRowForPreview GetRowForPreview(Guid g);
        int GetNoFilterSortRowIndex(int sortedIdx);
        string GetTagContentForPreview(Guid docGuid, string mqTag);

    }
}
