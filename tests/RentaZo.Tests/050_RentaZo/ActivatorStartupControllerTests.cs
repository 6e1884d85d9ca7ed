using Bridarix.Utils.Threading;
using RentaZo.Common.Application;
using Xunit;

namespace RentaZo.Tests
{
    public class ActivatorStartupControllerTests
    {
        // Start-up stops before activation while a client backup or restore holds its lock.
        [Fact]
        public void StartupIsRefusedWhileBackupOrRestoreRuns()
        {
            using (NamedSystemLock.AcquireLock(AppMutexNames.RentaZoBackupRestoreIsInProgress, "busy"))
                Assert.Equal(ActivatorStartupController.Result.BackupRestoreIsInProgress, ActivatorStartupController.Initialize());
        }
    }
}
