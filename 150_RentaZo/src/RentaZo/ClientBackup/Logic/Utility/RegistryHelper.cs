/*
 * Reads and writes the registry entries the wizard uses. A per-user Run value named after AppName
 * holds the wizard executable path and makes the wizard start with Windows, and a machine key
 * gives the installed wizard path. UpdatePathInRegistry rewrites the Run value with the current
 * path, but only when auto-start is already on.
 */
using Microsoft.Win32;

namespace RentaZo.ClientBackup.Logic.Utility;

public static class RegistryHelper
{
    private const string autoStartupRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

    public static void SetAutoStartOnWindowsStartup(bool isEnabled)
    {
        using var rkWinStart = Registry.CurrentUser.OpenSubKey(autoStartupRegistryPath, true);

        if (isEnabled)
        {
            rkWinStart.SetValue(BackupWizardAppHelper.AppName, BackupWizardAppHelper.GetLatestWizardExePath());
        }
        else
        {
            // Passing false means no exception is thrown when the value is already absent.
            rkWinStart.DeleteValue(BackupWizardAppHelper.AppName, false);
        }
    }

    public static bool IsAutoStartOnWindowsStartupEnabled()
    {
        using var rkWinStart = Registry.CurrentUser.OpenSubKey(autoStartupRegistryPath, false);

        // Auto-start counts as enabled only when the value is a non-empty string; a value of
        // another type counts as off.
        return !string.IsNullOrEmpty(rkWinStart.GetValue(BackupWizardAppHelper.AppName) as string);
    }

    public static void UpdatePathInRegistry()
    {
        if (IsAutoStartOnWindowsStartupEnabled())
            SetAutoStartOnWindowsStartup(true);
    }

    public static string GetBackupWizardInstallPath()
    {
        using var key = Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Bridarix");
        // Returns null when the key or value is missing, which the callers treat as "use the
        // running assembly's folder".
        return key?.GetValue("BackupWizardInstallPath") as string;
    }
}
