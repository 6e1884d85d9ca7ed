using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Bridarix.Utils;
using RentaZo.Backup.ArchiveLib;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Project;
using Xunit;

namespace RentaZo.Tests
{
    // BackupJob and RestoreJob wait for the TM engine collection (169) and the resource registries; these cover
    // what a scheduled run does around them (naming the package, pruning old ones) and the restore reading a package's manifest.
    public class ClientBackupLogicTests
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        private string package(string name)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, name);
            return path;
        }

        [Fact]
        public void A_taken_package_name_gets_the_next_free_suffix()
        {
            var day = new DateTime(2024, 3, 5, 2, 0, 0);
            package("Daily - 2024-03-05.mqbk");
            package("Daily - 2024-03-05_1.mqbk");
            Assert.Equal(Path.Combine(dir, "Daily - 2024-03-05_2.mqbk"), BackupWizardAppHelper.GetUniqueBackupFilePath(dir, "Daily", day));
        }

        [Fact]
        public void Pruning_keeps_the_newest_packages_of_the_schedule_only()
        {
            Guid schedule = Guid.NewGuid(), other = Guid.NewGuid();
            var store = new HistoryStore { Data = new BackupHistory() };
            HistoryItem item(Guid id, string name, int day) =>
                new HistoryItem { Id = id, FilePath = package(name), FinishedAt = new DateTime(2024, 3, day) };
            store.Data.Jobs.AddRange(new[] { item(schedule, "a", 1), item(schedule, "c", 3), item(schedule, "b", 2), item(other, "o", 1) });


            store.DeleteOldPackages(schedule, 0); // none to keep means keep all
            Assert.True(File.Exists(Path.Combine(dir, "a")));
            store.DeleteOldPackages(schedule, 2);
            Assert.False(File.Exists(Path.Combine(dir, "a")));
            Assert.All(new[] { "b", "c", "o" }, n => Assert.True(File.Exists(Path.Combine(dir, n))));
        }

        [Fact]
        public void Restore_reads_the_manifest_of_a_backup_package()
        {
            var id = Guid.NewGuid();
            var manifest = Path.Combine(dir, "content.xml");
            SerializationHelper.SerializeXML(new BackupInfo
            {
                Projects = new List<ProjectBackupInfo> { new ProjectBackupInfo { ProjectInfo = new ProjectAdminInfoBlock
                    { CoreInfo = new ProjectAdminInfoBlock.ProjectRegistryCoreInfo { ID = id, Name = "Manual", TargetLangCodes = new[] { "fre" } } } } },
                RentaZoOptions = new List<RentaZoOption> { new RentaZoOption(package("Preferences.xml"), RentaZoOptionType.UserSettings) }
            }, manifest);
            var file = Path.Combine(dir, "Daily.mqbk");
            new ArchiveManager(o => o.MaxDegreeOfParallelism = 1).Archive(new ArchiveRequest
            {
                Source = new Source { Archives = new List<Archive> { new Archive { Source = manifest, Destination = "./" } } },
                Destination = new Destination { File = file, IncludeManifest = false }
            }, CancellationToken.None);

            var info = new BackupInfoExtractor(file).Extract();
            Assert.Equal(id, info.Projects[0].ProjectInfo.CoreInfo.ID);
            Assert.Equal("Preferences.xml", info.RentaZoOptions[0].FileName);
            Assert.True(info.HasContent);
            Assert.Throws<ArgumentException>(() => new BackupInfoExtractor(Path.ChangeExtension(file, ".zip")));
        }
    }
}
