/*
 * Works out a per-platform application data folder and creates it, and its Logs subfolder, on
 * demand. The constructor fixes the root once. The getters only build paths, and create
 * directories when ensure is true.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Bridarix.Utils;

namespace RentaZo.FenneVia.Core
{
    public class FileSystem
    {
        private readonly string AppData;

        public FileSystem(PluginInfo pluginInfo)
        {
            // Falls back to the temp path when the roaming application data folder is missing or
            // can't be read.
            string rootPath;
            try
            {
                rootPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (!Directory.Exists(rootPath))
                {
                    rootPath = TempPathHelper.GetTempPathC();
                }
            }
            catch (Exception)
            {
                rootPath = TempPathHelper.GetTempPathC();
            }

            var pluginBuild = pluginInfo.PlatformBuild;
            // Keeps only the part of the build before the first dot, so build "12.3" and ID "P1"
            // give <root>/FenneVia/P1-12. A build with no dot, or one starting with a dot, is used
            // whole.
            var platformBuildSep = pluginBuild.IndexOf(".");
            if (platformBuildSep > 0)
            {
                pluginBuild = pluginBuild.Substring(0, platformBuildSep);
            }
            AppData = Path.Combine(rootPath, "FenneVia", pluginInfo.PlatformID + "-" + pluginBuild);
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so all instances share one lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public string GetAppData(bool ensure = true)
        {
            if (ensure)
            {
                EnsureDirectory(AppData);
            }

            return AppData;
        }

        public string GetLogDirectory(bool ensure = true)
        {
            var logDir = Path.Combine(GetAppData(ensure), "Logs");
            if (ensure)
            {
                EnsureDirectory(logDir);
            }

            return logDir;
        }

        public string GetLogFilePath()
        {
            return Path.Combine(GetLogDirectory(true), "log.txt");
        }
    }
}
