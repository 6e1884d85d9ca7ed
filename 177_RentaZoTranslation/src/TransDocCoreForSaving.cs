/*
 * Document data needed for saving: length, view membership and source documents, corruption and
 * content-version markers, row access by index, extraction of a naturally sorted range, and the
 * server timestamp of the last changed row.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    public interface TransDocCoreForSaving
    {
        int Length { get; }
        bool IsView { get; }

        ViewMemberDocumentContainer MemberDocumentInfos { get; }

        TranslationDocumentCore GetNaturalSortedRange(int start, int len);

        ViewSource ViewInfo { get; }

        bool IsDataCorrupt { get; }

        DocumentInfo DocumentInfo { get; }
        MinRequiredContentVersion MinRequiredContentVersion { get; }

        TranslationDocumentCore.ViewsSourceDocuments SourceDocumentsOfView { get; }
        TranslationRow this[int idx] { get; }

        uint GetServerTimeStampOfLastChangedRow();
    }
}
