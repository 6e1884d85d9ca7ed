using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.PostUnarchive;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.PreUnarchive;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.Trigger;
using RentaZo.Backup.Tool.Common.Operations;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive;

internal class UnarchivePipeline : OperationPipeline<UnarchiveContext>
{
    /// <summary>
    /// The request is validated before the size estimate opens the zip; the manifest is written
    /// only after unarchiving succeeds.
    /// </summary>
    public UnarchivePipeline()
    {
        Add(new SourceValidatorLoggerAdapter<UnarchiveContext>(new UnarchiveValidator()))
            .Add(new SourceSizeEstimator())
            .Add(new UnarchiveTrigger())
            .Add(new ManifestIncluder());
    }
}
