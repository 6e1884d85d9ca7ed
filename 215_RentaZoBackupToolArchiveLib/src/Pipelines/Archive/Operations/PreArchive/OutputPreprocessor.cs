/*
 * Pre-archive step that settles the output path. When no output is given it falls back to the
 * request's source directory, and it passes the path through full-path validation. It then shapes
 * the path by mode: Parallel strips any extension so the path names a folder, and Sequential adds
 * .zip when no extension is present.
 */
using RentaZo.Backup.Tool.ArchiveLib.Models;
using ArchiveRequest = RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using RentaZo.Utils.ArgumentValidator;
using System;
using System.IO;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class OutputPreprocessor : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            var source = context.Request.Source;
            var destination = context.Request.Destination;

            // A null source or destination fails here, before any property is read from them.
            ArgumentValidator.Instance
                .AssertNotNull(source, nameof(source))
                .AssertNotNull(destination, "output");

            destination.Path = GetSourceRootIfOutputMissing(destination, source);

            switch (destination.OutputType)
            {
                case ArchiveMode.Parallel:
                    // Example: Parallel output C:\out\backup.zip becomes C:\out\backup, and
                    // Sequential output C:\out\backup becomes C:\out\backup.zip, while
                    // C:\out\backup.7z stays as it is.
                    if (Path.HasExtension(destination.Path))
                    {
                        destination.Path = Path.ChangeExtension(destination.Path, null);
                    }
                    break;
                case ArchiveMode.Sequential:
                    if (!Path.HasExtension(destination.Path))
                    {
                        destination.Path += ".zip";
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("OutputType is not a handled value.");
            }
        }

        private static string GetSourceRootIfOutputMissing(ArchiveRequest.Destination destination, ArchiveRequest.Source source)
        {
            var output = destination.Path;
            if (string.IsNullOrEmpty(output))
            {
                output = source.Directory;
            }

            return PathUtils.ValidateFullPath(output);
        }
    }
}
