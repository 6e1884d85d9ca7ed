/*
 * Writes the unarchive request as unarchiveMetadata.json when the destination asks for a manifest
 * and names a directory. In sequential mode the manifest goes one level above the destination
 * directory; in any other mode it goes inside it.
 */
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using System.IO.Abstractions;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;
using UnarchiveRequestModel = RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest.UnarchiveRequest;


namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.PostUnarchive;

internal class ManifestIncluder : IOperation<UnarchiveContext>
{
    public void Execute(UnarchiveContext context)
    {
        var destinationRequest = context.Request.Destination;
        var sourceRequest = context.Request.Source;

        var fileSystem = context.ServiceProvider.GetService<IFileSystem>();

        if (destinationRequest is not null && destinationRequest.IncludeManifest &&
            !string.IsNullOrEmpty(destinationRequest.Directory))
        {
            var manifestDirectory = destinationRequest.Directory!;
            if (sourceRequest.SourceType == ArchiveMode.Sequential)
            {
                // Example: a destination of "/restore/out" places the manifest at
                // "/restore/unarchiveMetadata.json".
                manifestDirectory = fileSystem.Path.GetDirectoryName(destinationRequest.Directory);
            }

            // A new request model holding only Source and Destination is what gets serialized.
            var unarchiveObjectUnarchived = new UnarchiveRequestModel
            {
                Source = sourceRequest,
                Destination = destinationRequest,
            };

            unarchiveObjectUnarchived.ToJsonFile(
                Path.Combine(manifestDirectory, "unarchiveMetadata.json"), fileSystem);
        }
    }
}
