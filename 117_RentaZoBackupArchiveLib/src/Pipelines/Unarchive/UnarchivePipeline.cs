using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Operations;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.PostUnarchive;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.PreUnarchive;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive;

internal class UnarchivePipeline : OperationPipeline<UnarchiveContext>
{
    public UnarchivePipeline()
    {
        // The entry names are cleaned before the validator checks them; the manifest is written
        // only after unarchiving succeeds.
        Add(new SourcePreprocessor())
            .Add(new SourceValidatorLoggerAdapter<UnarchiveContext>(new UnarchiveValidator()))
            .Add(new UnarchiveTrigger())
            .Add(new ManifestIncluder());
    }
}
