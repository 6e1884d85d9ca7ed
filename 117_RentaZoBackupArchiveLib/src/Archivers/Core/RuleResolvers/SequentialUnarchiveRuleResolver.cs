/*
 * Routes each zip entry to one of several archives by matching the entry's leading path against
 * each archive's Source, then filters and places the entry using that archive's rules. Include,
 * exclude and map sources are rebased under that archive's Source and cleaned into zip-entry form
 * before comparison. Entries that match no archive are skipped, and an entry whose root matches
 * two archives throws. CreateDestinationPath throws when no archive matches, so it belongs only
 * after ShouldUnarchived accepts the entry.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Utils;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers
{
    internal class SequentialUnarchiveRuleResolver : IUnarchiveRuleResolver
    {
        private readonly List<Archive> archives;
        private readonly IFileSystem fileSystem;

        public SequentialUnarchiveRuleResolver(List<Archive> archives, IFileSystem fileSystem)
        {
            this.archives = archives;
            this.fileSystem = fileSystem;
        }

        public bool ShouldUnarchived(string entryName)
        {
            entryName = fileSystem.Path.RemoveLz4FileExtension(entryName);

            var foundArchive = TryMatchEntryNameToArchive(entryName);
            if (foundArchive == null)
            {
                return false;
            }

            return ShouldUnarchived(foundArchive, entryName);
        }

        /// <summary>
        /// isMatching is true when the entry misses a non-empty Include list or hits a non-empty
        /// Exclude list, so its negation is the acceptance. For example, Source docs with Include
        /// a.txt compares the entry against the combined, cleaned pattern for docs and a.txt.
        /// </summary>
        private bool ShouldUnarchived(Archive archive, string entryName)
        {
            var isMatching =
                (archive.Include != null && archive.Include.Any()
                                         && !archive.Include
                                             .Select(include =>
                                             {
                                                 var tmpSource = archive.Source;

                                                 var destination = fileSystem.Path.Combine(tmpSource, include);
                                                 return ZipUtils.BuildCleanZipEntryName(destination);
                                             })
                                             .ContainsMatchablePath(entryName, true, fileSystem))
                || (archive.Exclude != null && archive.Exclude.Any()
                                            && archive.Exclude
                                                .Select(exclude =>
                                                {
                                                    var tmpSource = archive.Source;

                                                    var destination = fileSystem.Path.Combine(tmpSource, exclude);
                                                    return ZipUtils.BuildCleanZipEntryName(destination);
                                                })
                                                .ContainsMatchablePath(entryName, true, fileSystem));

            return !isMatching;
        }

        /// <summary>
        /// This makes the same decision as the single-argument overload, but also returns the
        /// matched archive, only when the entry is accepted; rejected or unmatched entries yield
        /// null.
        /// </summary>
        public virtual bool ShouldUnarchived(string entryName, out Archive archive)
        {
            entryName = fileSystem.Path.RemoveLz4FileExtension(entryName);

            var foundArchive = TryMatchEntryNameToArchive(entryName);
            if (foundArchive == null)
            {
                archive = null;
                return false;
            }

            var shouldUnarchived = ShouldUnarchived(foundArchive, entryName);
            archive = shouldUnarchived ? foundArchive : null;

            return shouldUnarchived;
        }

        public string CreateDestinationPath(string entryName)
        {
            entryName = fileSystem.Path.RemoveLz4FileExtension(entryName);

            var foundArchive = TryMatchEntryNameToArchive(entryName);
            if (foundArchive == null)
            {
                throw new ArgumentException(
                    $"{nameof(foundArchive)} must not be null, because it has to belongs some archive at this point.");
            }

            // Map sources are rebased under Source in the same way as the filters, while map
            // destinations are kept unchanged.
            var mapToCheckFirst = foundArchive.Map?
                .Select(entry =>
                {
                    var tmpSource = foundArchive.Source;

                    var destination = fileSystem.Path.Combine(tmpSource, entry.Source);

                    return new MapEntry
                    {
                        Source = ZipUtils.BuildCleanZipEntryName(destination),
                        Destination = entry.Destination
                    };
                })
                .ToList();

            string destinationPath;
            if (mapToCheckFirst.TryCreateCustomDestination(entryName, false, out var customDestination, fileSystem))
            {
                destinationPath = customDestination;
            }
            else if (foundArchive.Source.Equals(entryName))
            {
                // An entry equal to Source itself goes straight to Destination, mirroring how the
                // sequential archive resolver names a single-file Source.
                destinationPath = foundArchive.Destination;
            }
            else
            {
                // Otherwise, the part of the entry below Source is appended to Destination. For
                // example, Source docs and entry docs/a/b.txt place the remainder after docs under
                // Destination.
                var difference = fileSystem.Path.GetDifferenceAsRelative(foundArchive.Source, entryName, true);
                destinationPath = fileSystem.Path.Combine(foundArchive.Destination, difference);
            }

            return fileSystem.Path.ValidateFullPath(destinationPath);
        }

        private Archive TryMatchEntryNameToArchive(string entryName)
        {
            // Every archive is tested, so nested Sources such as docs and docs/sub both match
            // docs/sub/x and trigger the exception below rather than choosing one. This runs once
            // in ShouldUnarchived and again in CreateDestinationPath for each extracted entry.
            var matchingArchives = archives
                .FindAll(archive => fileSystem.Path.IsRootPathMatching(archive.Source, entryName, true, true));

            if (matchingArchives.Count > 1)
            {
                throw new ArgumentException("More than one archive has the same source root that matching with: "
                                            + entryName + ". Do not nest the archives into each other!");
            }

            if (matchingArchives.Count == 0)
            {
                return null;
            }

            return matchingArchives.First();
        }
    }
}
