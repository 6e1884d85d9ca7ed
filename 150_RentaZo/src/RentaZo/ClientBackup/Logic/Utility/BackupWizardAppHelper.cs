/*
 * Builds backup file names and paths, finds the wizard and CLI executables, and reads the
 * configured trace level. A file name joins the backup name, the start date and the .mqbk
 * extension, and GetUniqueBackupFilePath adds a numeric suffix until the name is free in the
 * folder. Both executable lookups take the install path from RegistryHelper. If that value is
 * missing or names no existing file, they fall back to the running assembly's directory.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using RentaZo.ClientBackup.Logic.Models;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Logic.Utility;

public class BackupWizardAppHelper
{
    /// <summary>
    /// Also the value name of the per-user Run registry entry that RegistryHelper writes and
    /// checks.
    /// </summary>
    public static readonly string AppName = "rentaZo backup wizard";

    public static readonly string BackupWizardAppDataDir =
        Path.Combine(PathHelper.UserDataDir, "BackupWizard");

    public static string GetBackupFileNameWithoutExtension(string backupName, DateTime startTime)
    {
        // Only the date part of startTime is kept, so two backups with the same name started on
        // the same day get the same name. The name "Daily" gives "Daily - " followed by a
        // four-digit year, a two-digit month and a two-digit day.
        return $"{backupName} - {startTime:yyyy-MM-dd}";
    }

    public static string GetBackupFileName(string backupName, DateTime startTime)
    {
        return GetBackupFileNameWithoutExtension(backupName, startTime) + ".mqbk";
    }

    public static string GetUniqueBackupFilePath(string folder, string backupName, DateTime startTime)
    {
        var backupFileNameWithoutExt = GetBackupFileNameWithoutExtension(backupName, startTime);
        var backupFilePath = Path.Combine(folder, backupFileNameWithoutExt) + ".mqbk";

        var i = 1;
        // If "Daily - <date>.mqbk" exists, the loop tries "Daily - <date>_1.mqbk", then "_2" and
        // so on, and returns the first path that doesn't exist.
        while (File.Exists(backupFilePath))
        {
            var fileName = $"{backupFileNameWithoutExt}_{i++}.mqbk";
            backupFilePath = Path.Combine(folder, fileName);
        }

        return backupFilePath;
    }

    public static string GetLatestCliExePath()
    {
        var latestWizardInstallerPath = RegistryHelper.GetBackupWizardInstallPath();

        // A registry value that is null or empty, or that points to a file that no longer exists,
        // selects the copy next to the running assembly.
        if (string.IsNullOrEmpty(latestWizardInstallerPath)
            || !File.Exists(latestWizardInstallerPath))
            return Path.Combine(
                Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName,
                "RentaZo.ClientBackup.Cli.exe");

        // The registry value names the wizard executable, so the CLI is taken from the same
        // folder.
        var latestWizardInstallerDir = Path.GetDirectoryName(latestWizardInstallerPath);
        return Path.Combine(latestWizardInstallerDir, "RentaZo.ClientBackup.Cli.exe");
    }

    public static string GetLatestWizardExePath()
    {
        var latestWizardInstallerPath = RegistryHelper.GetBackupWizardInstallPath();

        return string.IsNullOrEmpty(latestWizardInstallerPath)
               || !File.Exists(latestWizardInstallerPath)
            ? Path.Combine(
                Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName,
                "RentaZo.ClientBackup.exe")
            : latestWizardInstallerPath;
    }

    public static TraceLevel GetTraceLevel()
    {
        var logLevelString = ConfigurationManager.AppSettings["LogLevel"];

        // Enum names are case-sensitive here, so "Verbose" parses but "verbose" falls back to
        // Info. A missing setting also gives Info.
        return !string.IsNullOrEmpty(logLevelString) && Enum.TryParse(logLevelString, out TraceLevel logLevel)
            ? logLevel
            : TraceLevel.Info;
    }
}
