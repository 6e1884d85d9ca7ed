/*
 * Builds the listing workflow: the listing validator, wrapped in a logging adapter, followed by
 * the Trigger operation that reads the archive.
 */
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.ListFiles.Operations;
using RentaZo.Backup.Tool.Common.Operations;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.ListFiles;

internal class ListFilesPipeline : OperationPipeline<ListFilesContext>
{
    public ListFilesPipeline()
    {
        Add(new SourceValidatorLoggerAdapter<ListFilesContext>(new ListFilesValidator()))
            .Add(new Trigger());
    }
}
