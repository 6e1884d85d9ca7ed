/*
 * Checks that the archive path given for listing names an existing file and not a directory,
 * returning the problems found as messages.
 */
using System.Collections.Generic;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Utils.ArgumentValidator;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Backup.ArchiveLib.Pipelines.ListFiles.Operations;

internal class ListFilesValidator : IValidator<ListFilesContext>
{
    public IReadOnlyCollection<string> Validate(ListFilesContext context)
    {
        var archivedFilePath = context.ArchivedFilePath;
        var fileSystem = context.ServiceProvider.GetService<System.IO.Abstractions.IFileSystem>();

        ArgumentValidator.Instance
            .AssertNotNullOrEmpty(
                archivedFilePath,
                nameof(archivedFilePath));

        var invalidInput = new List<string>();

        // The directory test comes first, so a directory path yields only that message and not the
        // missing-file one as well.
        if (fileSystem.Directory.Exists(archivedFilePath))
        {
            invalidInput.Add("'archivedFilePath' cannot be a directory.");
        }
        else if (!fileSystem.File.Exists(archivedFilePath))
        {
            invalidInput.Add("'archivedFilePath' file does not exist.");
        }

        return invalidInput.AsReadOnly();
    }
}
