/*
 * Checks that the archive path names an existing, fully qualified file, returning one message per
 * problem and an empty list when none apply.
 */
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using RentaZo.Utils.ArgumentValidator;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.ListFiles.Operations;

internal class ListFilesValidator : IValidator<ListFilesContext>
{
    public IList<string> Validate(ListFilesContext context)
    {
        var archivedFilePath = context.ArchivedFilePath;
        var fileSystem  = context.ServiceProvider.GetService<IFileSystem>();
        
        // Runs before any check, so a null or empty path goes to the argument validator instead of
        // producing messages.
        ArgumentValidator.Instance.AssertNotNullOrEmpty(archivedFilePath, nameof(archivedFilePath));
        List<string> errors = new();
        // Directory is tested first; because of the else, a directory is never also reported as
        // missing.
        if (fileSystem.Directory.Exists(archivedFilePath))
        {
            errors.Add("'archivedFilePath' cannot be a directory.");
        }
        else if (!fileSystem.File.Exists(archivedFilePath))
        {
            errors.Add("'archivedFilePath' file is not exist.");
        }
        
        // Independent of the existence checks, so a missing relative path gets two messages.
        if (!archivedFilePath.IsPathFullyQualified())
        {
            errors.Add("'archivedFilePath' cannot be a relative path.");
        }

        return errors;
    }
}
