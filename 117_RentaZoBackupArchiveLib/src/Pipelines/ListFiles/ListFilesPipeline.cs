/*
 * Lists an archive's entries by first validating the archive path, which throws on problems, and
 * only then running the trigger that reads the entries.
 */
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Operations;
using RentaZo.Backup.ArchiveLib.Pipelines.ListFiles.Operations;

namespace RentaZo.Backup.ArchiveLib.Pipelines.ListFiles;

internal class ListFilesPipeline : OperationPipeline<ListFilesContext>
{
    public ListFilesPipeline()
    {
        Add(new SourceValidatorLoggerAdapter<ListFilesContext>(new ListFilesValidator()))
            .Add(new Trigger());
    }
}
