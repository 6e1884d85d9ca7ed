/*
 * Starts the Chromium engine once per process with settings for this application. A repeated call
 * returns at once because Cef.IsInitialized is already true. The subprocess path is set only when
 * that executable exists in the CefSharp folder under the application base; otherwise CefSharp's
 * default lookup applies. The cache is placed under the roaming application data folder.
 */
using System;
using System.IO;
using CefSharp;
using CefSharp.WinForms;
using RentaZo.Controls.Application;
using RentaZo.Common.Model;

namespace RentaZo.Controls.WebSearch
{
    public static class ChromiumInitializer
    {
        private const string CefSharpSubDir = "CefSharp";
        private const string BrowserSubProcessName = "CefSharp.BrowserSubprocess.exe";
        private static string CacheDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo", "WebSearchCache");

        public static void Init()
        {
            if (Cef.IsInitialized)
            {
                return;
            }

            CefSettings settings = new CefSettings ( );
            string browserSubProcessPath = Path.Combine ( AppDomain.CurrentDomain.SetupInformation.ApplicationBase, CefSharpSubDir, BrowserSubProcessName );
            if ( File.Exists ( browserSubProcessPath ))
            {
                settings.BrowserSubprocessPath = browserSubProcessPath;
            }

            // With this flag on, DevTools can attach on port 8081, and the extra argument accepts
            // connections from any origin.
            if ( FeatureFlags.IsFlagEnabled ( FeatureFlagNames.RemoteDebuggingPortEnabled ) )
            {
                settings.RemoteDebuggingPort = 8081;
                settings.CefCommandLineArgs.Add ( "remote-allow-origins", "*" );
            }

            settings.CachePath = CacheDirectoryPath;

            // With shutdownOnProcessExit set to false, CefSharp does not register its own shutdown
            // on process exit.
            Cef.Initialize ( settings, shutdownOnProcessExit: false );
        }
    }
}
