using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Backup.ArchiveLib;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Exceptions;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Exceptions;
using Xunit;
using Restore = RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Tests
{
    public class BackupArchiveLibTests : IDisposable
    {
        private readonly System.IO.Abstractions.FileSystem fs = new System.IO.Abstractions.FileSystem();
        private readonly string root = Path.Combine(Path.GetTempPath(), "rz" + Guid.NewGuid().ToString("N"));

        public BackupArchiveLibTests()
        {
            Directory.CreateDirectory(root + "/src/sub");
            File.WriteAllText(root + "/src/a.txt", "alpha");
            File.WriteAllText(root + "/src/sub/b.txt", "beta");
        }

        public void Dispose() => Directory.Delete(root, true);

        // As BackupJob does: one sequential zip, entries under "Projects\P1".
        private string Backup(List<string> exclude = null)
        {
            var file = root + "/out/backup.mqbk";
            new ArchiveManager(o => o.FileSystem = fs).Archive(new ArchiveRequest
            {
                Source = new Source { Archives = new List<Archive> { new Archive { Source = root + "/src", Destination = "Projects\\P1", Exclude = exclude } } },
                Destination = new Destination { File = file, IncludeManifest = false }
            });
            return file;
        }

        // As RestoreJob does: one archive of the backup file into a folder.
        private void Restore(string file, params Archive[] archives) =>
            new UnarchiveManager(o => o.FileSystem = fs).Unarchive(new Restore.UnarchiveRequest
            {
                Destination = new Restore.Destination { IncludeManifest = false },
                Source = new Restore.Source { File = file, Archives = new List<Archive>(archives) }
            });

        [Fact]
        public void FolderIsBackedUpAndRestored()
        {
            Restore(Backup(), new Archive { Source = "Projects\\P1", Destination = root + "/restored" });
            Assert.Equal("alpha", File.ReadAllText(root + "/restored/a.txt"));
            Assert.Equal("beta", File.ReadAllText(root + "/restored/sub/b.txt"));
        }

        [Fact]
        public void ExcludeOnBackupAndIncludeOnRestoreFilterFiles()
        {
            Restore(Backup(new List<string> { "sub" }), new Archive { Source = "Projects\\P1", Destination = root + "/r1" });
            Assert.True(File.Exists(root + "/r1/a.txt"));
            Assert.False(Directory.Exists(root + "/r1/sub"));

            Restore(Backup(), new Archive { Source = "Projects\\P1", Destination = root + "/r2", Include = new List<string> { "sub" } });
            Assert.True(File.Exists(root + "/r2/sub/b.txt"));
            Assert.False(File.Exists(root + "/r2/a.txt"));
        }

        [Fact]
        public void BadRestoreRequestsFail()
        {
            Assert.Throws<ValidationException>(() =>
                Restore(root + "/missing.mqbk", new Archive { Source = "Projects", Destination = root + "/r" }));

            // Nested archive sources would claim the same entries.
            var ex = Assert.Throws<UnarchiveException>(() => Restore(Backup(),
                new Archive { Source = "Projects", Destination = root + "/r1" },
                new Archive { Source = "Projects\\P1", Destination = root + "/r2" }));
            Assert.IsType<ArgumentException>(ex.InnerException);
        }
    }
}
