/*
 * Builds the archive flow as a fixed chain of six operations that run in the order added. The
 * validator is wrapped in the adapter, so its messages become one ValidationException before
 * sizing and the trigger run.
 */
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.PostArchive;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.PreArchive;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Operations;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive;

internal class ArchivePipeline : OperationPipeline<ArchiveContext>
{
    public ArchivePipeline()
    {
        Add(new OutputPreprocessor())
            .Add(new SourcePreprocessor())
            .Add(new SourceValidatorLoggerAdapter<ArchiveContext>(new ArchiveValidator()))
            .Add(new SourceSizeEstimator())
            .Add(new ArchiveTrigger())
            .Add(new ManifestIncluder());
    }
}
