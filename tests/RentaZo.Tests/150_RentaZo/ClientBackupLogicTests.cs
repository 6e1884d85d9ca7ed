using System;
using System.IO;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Utility;
using Xunit;

namespace RentaZo.Tests
{
    // BackupJob and RestoreJob wait for RentaZo.Project (120) and the reference documents (196);
    // these cover what a scheduled run does around them: naming the package and pruning old ones.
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
    }
}
