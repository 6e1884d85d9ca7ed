/*
 * Holds the functions, project info and package corpus info that RemoteLiveDocsHandler needs to
 * register a remote corpus.
 */
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers;

public class RemoteLiveDocsHandlerContext
{
    public required IHandoffLiveDocsFunctions LiveDocsFunctions { get; init; }
    public required ProjectBasicInfo ProjectInfo { get; init; }
    public required CorpusInfo PackageLiveDocsInfo { get; init; }
}
