/*
 * Builds the archive workflow as one chain of six operations: output and source preprocessing,
 * validation through a logging adapter, size estimation, the archive trigger, and manifest
 * inclusion.
 */
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.PostArchive;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.PreArchive;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger;
using RentaZo.Backup.Tool.Common.Operations;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive;

internal class ArchivePipeline : OperationPipeline<ArchiveContext>
{
    public ArchivePipeline()
    {
        // Each Add returns an object that exposes Add, so the order written here is the order of
        // registration.
        Add(new OutputPreprocessor())
            .Add(new SourcePreprocessor())
            .Add(new SourceValidatorLoggerAdapter<ArchiveContext>(new ArchiveValidator()))
            .Add(new SourceSizeEstimator())
            .Add(new ArchiveTrigger())
            .Add(new ManifestIncluder());
    }
}
