using RentaZo.ClientBackup.Configuration;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.ClientBackup.Wizard.Settings;

namespace RentaZo.ClientBackup.Wizard
{
    // The wizard's start (not in the first commit): sets up what its pages read, then runs its main window for the package
    // or page its argument names.
    internal static class Program
    {
        [System.STAThread]
        private static void Main(string[] args)
        {
            Initialize();
            new App(args).Run(new MainWindow());
            ClientBackupAppInitializer.ShutDownTelemetry();
        }

        // As the backup command line (221) starts: the log, then the client's subsystems (activation, configs, engines,
        // container, telemetry); then the wizard's own stores, whose Data the view models read.
        internal static void Initialize()
        {
            ClientBackupAppInitializer.InitializeLog("rentaZoBackupWizard", BackupWizardAppHelper.AppName);
            ClientBackupAppInitializer.InitializeApp();
            BackupWizardPreferencesStore.Instance.Load();
            SettingsStore.Instance.Load();
        }
    }
}
