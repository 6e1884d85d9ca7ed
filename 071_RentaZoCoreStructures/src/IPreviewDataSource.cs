/*
 * Gives a preview everything it reads from a document. It holds the source and target language
 * codes with their right-to-left flags, member document Guids, and preview paths and tag
 * definitions keyed by Guid. It also fetches rows for preview, either by index among AllRowCount
 * rows or by row Guid, along with tag content and preview properties.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
    public interface IPreviewDataSource
    {
        Guid DocumentGuid { get; }
        string SourceLangCode { get; }
        string TargetLangCode { get; }
        DocumentPreviewDataProviderContainer DocumentPreviewDataProviders { get; }

        IEnumerable<Guid> MemberDocumentGuids { get; }

        Dictionary<Guid, string> PreviewPaths { get; }
        Dictionary<Guid, TagDefinition> TagDefinitions { get; }
        bool SourceRTL { get; }
        bool TargetRTL { get; }
        int AllRowCount { get; }
        TranslationRowForPreview GetRowForPreview(int rowIndex);
        TranslationRowForPreview GetRowForPreview(System.Guid rowGuid);
        /// <summary>
        /// Tag content is looked up per document Guid, so the same tag text can resolve differently
        /// in different member documents.
        /// </summary>
        string GetTagContentForPreview(Guid documentGuid, string mqTag);

        PreviewProperty[] GetPreviewProperties(System.Guid documentGuid, int[] structuralLabels);

        bool HasDocumentLevelPreviewProperty(System.Guid documentGuid, string propertyName);
    }
}
