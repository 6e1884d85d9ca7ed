/*
 * Starts the CefSharp runtime for the process with a per-user cache folder, an optional bundled
 * subprocess, and remote debugging when a feature flag is on. Init returns at once if Cef is
 * already initialized, so later calls change no settings.
 */
using CefSharp;
using CefSharp.WinForms;
using RentaZo.Common.Model;
using System;
using System.IO;

namespace RentaZo.Controls.Chromium
{
    public static class ChromiumInitializer
    {
        private const string CefSharpSubDir          = "CefSharp";
        private const string BrowserSubProcessName   = "CefSharp.BrowserSubprocess.exe";
        private static readonly string RemoteDebuggingPortEnabled = "RemoteDebuggingPortEnabled";
        /// <summary>
        /// This resolves to RentaZo\WebSearchCache under the user's roaming application data
        /// folder.
        /// </summary>
        private static string CacheDirectoryPath = Path.Combine(
                                                             Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                             "RentaZo", "WebSearchCache");        
        public static void Init()
        {
            if (Cef.IsInitialized == true)            
                return;                                   

            CefSettings settings = new CefSettings();

            string cefDir = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, CefSharpSubDir);
            string subProcessPath = Path.Combine(cefDir, BrowserSubProcessName);
            // If the bundled executable is absent, CefSettings keeps its default subprocess path.
            if (File.Exists(subProcessPath) == true)            
                settings.BrowserSubprocessPath = subProcessPath;            

            // When enabled, DevTools listen on fixed port 8081, and the "*" value lets any origin
            // connect.
            if (FeatureFlags.IsFlagEnabled(RemoteDebuggingPortEnabled))
            {
                settings.RemoteDebuggingPort = 8081;
                settings.CefCommandLineArgs.Add("remote-allow-origins", "*");
            }

            settings.CachePath = CacheDirectoryPath;

            // The CEF dependency check is skipped at initialization.
            Cef.Initialize(settings, performDependencyCheck: false);
        }
    }
}
