/*
 * Starts Chromium through CefSharp with high-DPI support, a browser subprocess taken from a
 * CefSharp folder under the application base, and a cache directory chosen by the caller.
 */
using CefSharp;
using System;
using System.IO;

namespace RentaZo.WebSearch
{
    public static class ChromiumInitializer
    {
        private const String CefSharpSubDir = "CefSharp";

        public static void Init(string cachePath)
        {
            var settings = new CefSettings
            {
                BrowserSubprocessPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, CefSharpSubDir, "CefSharp.BrowserSubprocess.exe"),
                CachePath = cachePath
            };
            Cef.EnableHighDPISupport();
            Cef.Initialize(settings, false, false);
        }
    }
}
