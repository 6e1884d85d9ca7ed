using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Backup.Tool.ArchiveLib;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.Common.Pipelines;
using Xunit;
using Restore = RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Tests
{
    public class BackupToolArchiveLibTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "rz215" + Guid.NewGuid().ToString("N"));

        public BackupToolArchiveLibTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "src", "sub"));
            File.WriteAllText(Path.Combine(root, "src", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(root, "src", "c.txt"), "gamma");
            File.WriteAllText(Path.Combine(root, "src", "sub", "b.txt"), "beta");
        }

        public void Dispose() => Directory.Delete(root, true);

        private string P(params string[] parts) => Path.Combine(root, Path.Combine(parts));

        // Parallel mode: one zip per archive under the output folder, named after the source.
        private void ArchiveAndRestore(Archive archive, CompressionSettings settings = null, string restoreTo = null)
        {
            new ArchiveManager().Archive(new ArchiveRequest
            {
                Source = new Source { Archives = new List<Archive> { archive } },
                Destination = new Destination { Directory = P("out"), IncludeManifest = false },
                CompressionSettings = settings
            });
            new UnarchiveManager().Unarchive(new Restore.UnarchiveRequest
            {
                Source = new Restore.Source { Directory = P("out"), Archives = new List<Archive> { new Archive { Source = P("out", "src.zip"), Destination = restoreTo ?? P("restored") } } },
                Destination = new Restore.Destination { IncludeManifest = false }
            });
        }

        [Fact]
        public void FolderIsArchivedAndRestored()
        {
            ArchiveAndRestore(new Archive { Source = P("src") });
            Assert.Equal("alpha", File.ReadAllText(P("restored", "a.txt")));
            Assert.Equal("beta", File.ReadAllText(P("restored", "sub", "b.txt")));
        }

        [Fact]
        public void ExcludeMapAndLz4RulesApply()
        {
            ArchiveAndRestore(new Archive
            {
                Source = P("src"),
                Exclude = new List<string> { "sub" },
                Map = new List<MapEntry> { new MapEntry { Source = "a.txt", Destination = "renamed/a.txt" } }
            }, new CompressionSettings { Type = CompressionType.Lz4 });
            Assert.Equal("alpha", File.ReadAllText(P("restored", "renamed", "a.txt")));
            Assert.Equal("gamma", File.ReadAllText(P("restored", "c.txt")));
            Assert.False(File.Exists(P("restored", "a.txt")));
            Assert.False(Directory.Exists(P("restored", "sub")));
        }

        // A request saved as JSON keeps its single-file (sequential) destination when loaded.
        [Fact]
        public void SavedSingleFileRequestStillWritesOneFile()
        {
            var fs = new System.IO.Abstractions.FileSystem();
            new ArchiveRequest
            {
                Source = new Source { Archives = new List<Archive> { new Archive { Source = P("src") } } },
                Destination = new Destination { File = P("out", "all.zip"), IncludeManifest = false }
            }.ToJsonFile(P("job.json"), fs);
            new ArchiveManager().Archive(ArchiveRequest.FromJsonFile(P("job.json"), fs));
            Assert.True(File.Exists(P("out", "all.zip")));
        }

        [Fact]
        public void RelativeRestoreDestinationIsRejected()
        {
            Assert.Throws<ValidationException>(() => ArchiveAndRestore(new Archive { Source = P("src") }, restoreTo: "restored"));
        }
    }
}
