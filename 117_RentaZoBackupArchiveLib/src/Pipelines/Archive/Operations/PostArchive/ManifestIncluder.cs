/*
 * Post-archive step that saves the request's source, destination and compression settings as JSON
 * in 'archiveMetadata.json' when the destination asks for a manifest. The file goes into the
 * destination directory for parallel output, or beside the archive file for sequential output. The
 * file system comes from the context's service provider, so one must be registered there.
 */
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.PostArchive
{
    internal class ManifestIncluder : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            Destination destinationForManifest = context.Request.Destination;
            Models.ArchiveRequest.Source sourceForManifest = context.Request.Source;
            CompressionSettings compressionSettingsForManifest = context.Request.CompressionSettings;

            var fileSystem = context.ServiceProvider.GetService<System.IO.Abstractions.IFileSystem>();

            if (destinationForManifest.IncludeManifest)
            {
                string directoryForManifestPath = destinationForManifest.Path;
                if (destinationForManifest.OutputType == Models.ArchiveMode.Sequential)
                {
                    // For sequential output Path is the archive file, so its parent is used:
                    // 'C:\out\a.zip' puts the manifest at 'C:\out\archiveMetadata.json'.
                    directoryForManifestPath = fileSystem.Path.GetDirectoryName(destinationForManifest.Path);
                }
                string manifestPath = fileSystem.Path.Combine(directoryForManifestPath, "archiveMetadata.json");

                // A fresh request is built, so AppendTimeStamp stays at its default false in the
                // manifest instead of copying the original value.
                ArchiveRequest archiveRequestForManifest = new()
                {
                    Source = sourceForManifest,
                    Destination = destinationForManifest,
                    CompressionSettings = compressionSettingsForManifest
                };

                archiveRequestForManifest.ToJsonFile(manifestPath, fileSystem);
            }
        }
    }
}
