using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Wizard.Settings;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using Xunit;

namespace RentaZo.Tests
{
    // The wizard's backup and restore pages as the program starts them: with a backup folder chosen, the backup page
    // names a package there and backs up the options by default; the package its job writes, opened on the restore
    // page, shows what it holds and enables "restore". It runs in an application domain of its own, as a new start of the
    // wizard: its start sets process-wide singletons (the activator among them) once.
    public class RestorePageTests
    {
        [Fact]
        public void A_package_from_the_backup_page_opens_on_the_restore_page()
        {
            ProgramStart.InNewProgram(run);
        }

        private static void run()
        {
            ProgramStart.Resources();
            var asm = typeof(SettingsStore).Assembly;
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            asm.GetType("RentaZo.ClientBackup.Wizard.Program").GetMethod("Initialize", any).Invoke(null, null);
            object get(object o, string name) => o.GetType().GetProperty(name, any).GetValue(o);

            // The folder as "browse" stores it in the wizard's preferences (themselves one of the options backed up).
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var prefs = asm.GetType("RentaZo.ClientBackup.Configuration.BackupWizardPreferencesStore").GetProperty("Instance").GetValue(null);
            var data = get(prefs, "Data");
            data.GetType().GetProperty("BackupFolderPath").SetValue(data, dir);
            prefs.GetType().GetMethod("Save", new Type[0]).Invoke(prefs, null);

            var backupPage = System.Activator.CreateInstance(asm.GetType("RentaZo.ClientBackup.Wizard.Backup.BackupScopeViewModel"), new object[] { null, null });
            var file = (string)get(backupPage, "BackupFilePath");
            Assert.Equal(dir, Path.GetDirectoryName(file));
            Assert.True(((GalaSoft.MvvmLight.Command.RelayCommand)get(backupPage, "BackUpCommand")).CanExecute(null));
            // The job as the progress page runs it (there the history goes to the main view model's store).
            var settings = (BackupSettings)backupPage.GetType().GetMethod("CreateBackupSettings", any).Invoke(backupPage, null);
            var job = new BackupJob(settings, new ActivationHandler(), new ProjectRegistry(), new TranslationMemoryRegistry(), new TermBaseRegistry(),
                new CorpusRegistry(), new LightResourceRegistry(), new MuseRegistry(), new RentaZoOptionRegistry(), new HistoryStore(),
                MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>());
            var result = job.ExecuteAsync(CancellationToken.None).Result;
            Assert.False(result.HasError, result.ErrorException?.ToString());

            var restorePage = System.Activator.CreateInstance(asm.GetType("RentaZo.ClientBackup.Wizard.Restore.RestoreViewModel"), new object[] { null });
            var restore = (GalaSoft.MvvmLight.Command.RelayCommand<bool>)get(restorePage, "RestoreCommand");
            Assert.False(restore.CanExecute(true));
            restorePage.GetType().GetProperty("BackupFilePath").SetValue(restorePage, file);
            var info = (BackupInfo)get(restorePage, "BackupInfo");
            Assert.Contains("Preferences-BackupWizard.xml", info.RentaZoOptions.Select(o => o.FileName));
            Assert.True(restore.CanExecute(true));
        }

        // The backup page tells its "back up" button to look again when "browse" sets the package path and when the
        // options choice changes, either of which can make backing up possible.
        [Fact]
        public void The_backup_button_looks_again_at_a_new_path_and_options_choice()
        {
            ProgramStart.InNewProgram(backupButton);
        }

        private static void backupButton()
        {
            ProgramStart.Resources();
            var asm = typeof(SettingsStore).Assembly;
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            asm.GetType("RentaZo.ClientBackup.Wizard.Program").GetMethod("Initialize", any).Invoke(null, null);
            var page = System.Activator.CreateInstance(asm.GetType("RentaZo.ClientBackup.Wizard.Backup.BackupScopeViewModel"), new object[] { null, null });
            var backUp = (GalaSoft.MvvmLight.Command.RelayCommand)page.GetType().GetProperty("BackUpCommand").GetValue(page);
            int raised = 0;
            backUp.CanExecuteChanged += (s, e) => raised++;

            page.GetType().GetProperty("BackupFilePath").SetValue(page, Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mqbk"));
            Assert.Equal(1, raised);
            page.GetType().GetProperty("BackUpRentaZoOptions").SetValue(page, false); // on by default
            Assert.Equal(2, raised);
        }
    }
}
