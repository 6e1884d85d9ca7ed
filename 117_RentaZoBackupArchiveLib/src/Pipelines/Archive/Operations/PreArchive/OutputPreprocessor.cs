/*
 * Finalizes the request's output path before archiving, rewriting it in place on the shared
 * Destination object. A null or empty destination path falls back to the source directory, and the
 * result goes through ValidateFullPath. The mode then adjusts the extension: Parallel drops it
 * unless a timestamp is to be appended, and Sequential adds .zip when there is none.
 */
using RentaZo.Backup.ArchiveLib.Extensions;
using System;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Utils.ArgumentValidator;
using System.IO.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class OutputPreprocessor : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            Source source = context.Request.Source;
            Destination destination = context.Request.Destination;
            IFileSystem fileSystem = context.ServiceProvider.GetService<IFileSystem>();
            ArgumentValidator.Instance.AssertNotNull(source, nameof(source))
                                      .AssertNotNull(destination, "output");


            // Resolved before the switch so the extension rules also apply to the fallback
            // directory; SourcePreprocessor uses this path as the base for Parallel archive
            // destinations.
            destination.Path = GetSourceRootIfOutputMissing(destination, source, fileSystem);

            switch (destination.OutputType)
            {
                case ArchiveMode.Parallel:
                    // Example: 'D:\out\backup.zip' becomes 'D:\out\backup', because passing null
                    // to ChangeExtension removes the extension and its dot; with AppendTimeStamp
                    // set, the extension is kept.
                    if (fileSystem.Path.HasExtension(destination.Path) && !context.Request.AppendTimeStamp)
                    {
                        destination.Path = fileSystem.Path.ChangeExtension(destination.Path, null);
                    }
                    break;
                case ArchiveMode.Sequential:
                    // Example: 'D:\out\backup' becomes 'D:\out\backup.zip', while
                    // 'D:\out\backup.tar' is left as is.
                    if (!fileSystem.Path.HasExtension(destination.Path))
                    {
                        destination.Path += ".zip";
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("OutputType is not a handled value.");
            }
        }


        private static string GetSourceRootIfOutputMissing(Destination destination, Source source, IFileSystem fileSystem)
        {
            var output = destination.Path;
            if (string.IsNullOrEmpty(output))
            {
                output = source.Directory;
            }
            return fileSystem.Path.ValidateFullPath(output);
        }
    }
}
