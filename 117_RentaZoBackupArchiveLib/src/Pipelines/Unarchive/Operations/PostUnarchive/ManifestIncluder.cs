/*
 * After unarchiving, writes the request's source and destination to an unarchiveMetadata.json file
 * when the destination asks for a manifest and names a directory.
 */
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.PostUnarchive;

internal class ManifestIncluder : IOperation<UnarchiveContext>
{
    public void Execute(UnarchiveContext context)
    {
        var destination = context.Request.Destination;
        var source = context.Request.Source;
        var fileSystem = context.ServiceProvider.GetService<System.IO.Abstractions.IFileSystem>();

        if (destination != null && destination.IncludeManifest &&
            !string.IsNullOrEmpty(destination.Directory))
        {
            string selectedDirectory = destination.Directory;
            if (source.ArchiveType == Models.ArchiveMode.Sequential)
            {
                selectedDirectory = fileSystem.Path.GetDirectoryName(destination.Directory);
            }

            var metadataPath = fileSystem.Path.Combine(selectedDirectory,
                "unarchiveMetadata.json");
            new Models.UnarchiveRequest.UnarchiveRequest()
            {
                Source = source,
                Destination = destination
            }.ToJsonFile(metadataPath, fileSystem);
        }
    }
}
