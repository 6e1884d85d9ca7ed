using System;
using Microsoft.Win32;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.ClientBackup.Wizard.Settings;
using Xunit;

namespace RentaZo.Tests
{
    // The wizard's pages wait for their markup and the backup jobs; its settings page is built and
    // does its job: auto-start goes to the Run key, the log choice to the settings file.
    public class SettingsViewModelTests
    {
        [Fact]
        public void SettingsPageStoresItsChoices()
        {
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Dispose();
            System.IO.Directory.CreateDirectory(BackupWizardAppHelper.BackupWizardAppDataDir); // made by the installed client
            SettingsStore.Instance.Load();
            var type = typeof(SettingsStore).Assembly.GetType("RentaZo.ClientBackup.Wizard.Settings.SettingsViewModel");
            var vm = System.Activator.CreateInstance(type, true);
            void set(string name, bool value) => type.GetProperty(name).SetValue(vm, value);

            set("IsAutoStartEnabled", true);
            Assert.True(RegistryHelper.IsAutoStartOnWindowsStartupEnabled());
            set("IsAutoStartEnabled", false);
            Assert.False(RegistryHelper.IsAutoStartOnWindowsStartupEnabled());

            set("DeleteLogs", true);
            var saved = new SettingsStore();
            saved.Load();
            Assert.True(saved.Data.DeleteLogsOlderThan30Days);
        }
    }
}
