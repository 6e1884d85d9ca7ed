/*
 * Carries what EntireLiveDocsHandler needs for one corpus: job and progress reporting, functions
 * and package source, project info, the data entry path, the root folder, the package corpus info
 * and the Guid mapping shared with the importer.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.ReferenceDocuments.Common;

public class EntireLiveDocsHandlerContext
{
    public required IJob ParentJob { get; init; }
    public required IProgressContext ProgressContext { get; init; }
    public required IHandoffLiveDocsFunctions LiveDocsFunctions { get; init; }
    public required IHandoffLiveDocsSource LiveDocsSource { get; init; }
    public required ProjectBasicInfo ProjectInfo { get; init; }
    public required string DataPath { get; init; }
    public required string LiveDocsRootFolder { get; init; }
    public required CorpusInfo PackageLiveDocsInfo { get; init; }
    public required Dictionary<Guid, Guid> AlreadyImportedLiveDocsGuidMapping { get; init; }

    /// <summary>
    /// True selects the binary import paths; false imports from a zip stream.
    /// </summary>
    public required bool IsBinaryData { get; init; }
}
