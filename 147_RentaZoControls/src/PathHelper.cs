/*
 * Provides two data folders, created on first use: a per-machine one and a per-user one, each the
 * client app folder name under the matching special folder. Each path is computed once under a
 * shared lock, its folder is created if missing, and the path is cached for later reads.
 */
using System;
using System.IO;

using RentaZo.Common;

namespace RentaZo.Controls
{
    public static class PathHelper
    {
        private static string programDataPath;

        public static string ProgramDataDir
        {
            get
            {
                // If CreateDirectory throws, the field stays null and the next read tries again.
                if (programDataPath == null)
                {
                    lock (syncRoot)
                    {
                        if (programDataPath == null)
                        {
                            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDefines.ClientAppDirName);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            programDataPath = path;
                        }
                    }
                }
                return programDataPath;
            }
        }

        /// <summary>
        /// Shared by both properties, so the two first-time setups never run at the same time.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static volatile string userProgramDataPath;

        public static string UserDataDir
        {
            get
            {
                // Same pattern as ProgramDataDir, based on the roaming per-user application data
                // folder.
                if (userProgramDataPath == null)
                {
                    lock (syncRoot)
                    {
                        if (userProgramDataPath == null)
                        {
                            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            userProgramDataPath = path;
                        }
                    }
                }
                return userProgramDataPath;
            }
        }
    }
}
