// No first-commit file holds this class: written from its callers (the wizard's result pages).
using System.Diagnostics;
using System.IO;
using RentaZo.Common.Application;

namespace RentaZo.ClientBackup.Wizard
{
    /// <summary>
    /// The exit actions of the wizard's result pages.
    /// </summary>
    internal static class AppUtility
    {
        public static void ExitCurrentApp()
        {
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Starts the installed client (RentaZo.exe in the installation directory), then exits.
        /// </summary>
        public static void ExitCurrentAppAndOpenRentaZo()
        {
            Process.Start(Path.Combine(InstallationDirectory.Get(), "RentaZo.exe"));
            ExitCurrentApp();
        }
    }
}
