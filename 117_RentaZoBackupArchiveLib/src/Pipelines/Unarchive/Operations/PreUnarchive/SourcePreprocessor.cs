using System.Linq;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Utils.ArgumentValidator;
using Microsoft.Extensions.DependencyInjection;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.PreUnarchive;

/// <summary>
/// Turns the paths that name entries inside the zip into clean zip entry names, e.g. the
/// Sequential source "Projects\P1" becomes "Projects/P1", so they compare with the entry names.
/// </summary>
internal class SourcePreprocessor : IOperation<UnarchiveContext>
{
    public void Execute(UnarchiveContext context)
    {
        var source = context.Request.Source;
        var fileSystem = context.ServiceProvider.GetService<IFileSystem>();
        ArgumentValidator.Instance.AssertNotNullOrEmpty(source.Archives, nameof(source.Archives));

        foreach (Models.Archive archive in source.Archives)
        {
            if (source.ArchiveType == ArchiveMode.Sequential)
            {
                archive.Source = fileSystem.Path.ValidateCleanZipEntryName(archive.Source);
            }

            archive.Include = archive.Include?.Select(fileSystem.Path.ValidateCleanZipEntryName).ToList();
            archive.Exclude = archive.Exclude?.Select(fileSystem.Path.ValidateCleanZipEntryName).ToList();
            archive.Map?.ForEach(entry => entry.Source = fileSystem.Path.ValidateCleanZipEntryName(entry.Source));
        }
    }
}
