/*
 * Pairs an imported CorpusInfo with whether it was newly created; the importer adds only new
 * results to ResourcesCreated.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;

using RentaZo.ReferenceDocuments.Common;

public record LiveDocsImportResult(CorpusInfo ResourceInfo, bool IsNewResource)
{
    public static LiveDocsImportResult CreateForNewResource(CorpusInfo corpusInfo) =>
        new(corpusInfo, IsNewResource: true);

    public static LiveDocsImportResult CreateForExistingOrRemoteResource(CorpusInfo corpusInfo) =>
        new(corpusInfo, IsNewResource: false);
}
