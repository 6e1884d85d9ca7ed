/*
 * Post-archive step that writes a manifest when the destination asks for one. The manifest holds
 * the request's source, destination and compression settings as JSON in a file named
 * archiveMetadata.json placed beside the output.
 */
using RentaZo.Backup.Tool.ArchiveLib.Models;
using ArchiveRequest = RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System.IO;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.PostArchive
{
    internal class ManifestIncluder : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            var destination = context.Request.Destination;
            var source = context.Request.Source;
            var compressionSettings = context.Request.CompressionSettings;
            var fileSystem = context.ServiceProvider.GetService<System.IO.Abstractions.IFileSystem>();

            if (destination.IncludeManifest)
            {
                var resultPath = destination.Path;
                // A sequential output path names the zip itself, so the manifest goes into its
                // parent folder, e.g. C:\out\backup.zip gives C:\out\archiveMetadata.json; a
                // parallel path is already the folder.
                if (destination.OutputType == ArchiveMode.Sequential)
                {
                    resultPath = fileSystem.Path.GetDirectoryName(destination.Path);
                }
                var manifest = new ArchiveRequest.ArchiveRequest()
                {
                    Source = source,
                    Destination = destination,
                    CompressionSettings = compressionSettings
                };
                manifest.ToJsonFile(Path.Combine(resultPath, "archiveMetadata.json"), fileSystem);
            }
        }
    }
}
