/*
 * Resolves three directory paths once each and caches them in static fields: a machine-wide
 * application data folder, a per-user application data folder, and a temp folder inside the
 * per-user one. Each property goes through ensureDirFieldInitialized, which builds the path on
 * first read and, for the two per-user folders only, creates the directory before caching it.
 */
using System;
using System.IO;

using RentaZo.Common;

namespace RentaZo.Controls
{
    public static class PathHelper2
    {
        static readonly object syncRoot = new object();
        static string appDataDir;
        static string userAppDataDir;
        static string userTempDir;

        /// <summary>
        /// The field is checked once without the lock, so reads after setup skip locking. It is
        /// checked again inside the lock, so threads racing on first use build the path only once.
        /// The ref parameter lets this one helper fill whichever field is passed.
        /// </summary>
        static void ensureDirFieldInitialized(
            ref string dirField, Func<string> getDirFunc, bool createDirIfDoesNotExist)
        {
            if (dirField == null)
            {
                lock (syncRoot)
                {
                    if (dirField == null)
                    {
                        // The field is set only after the directory is created, so if CreateDirectory
                        // throws, later calls retry creation.
                        string dir = getDirFunc();
                        if (createDirIfDoesNotExist && !Directory.Exists(dir))
                            Directory.CreateDirectory(dir);
                        dirField = dir;
                    }
                }
            }
        }

        public static string AppDataDir
        {
            get
            {
                // Passing false means the machine-wide folder is only located, never created, so
                // it may not exist on disk.
                ensureDirFieldInitialized(
                    ref appDataDir,
                    () => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDefines.ClientAppDirName),
                    false);
                return appDataDir;
            }
        }

        public static string GetAppDataDataSubDir(string subDirName)
        {
            return Path.Combine(AppDataDir, subDirName);
        }

        public static string UserDataDir
        {
            get
            {
                ensureDirFieldInitialized(
                    ref userAppDataDir,
                    () => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName),
                    true);
                return userAppDataDir;
            }
        }

        public static string GetUserDataSubDir(string subDirName)
        {
            return Path.Combine(UserDataDir, subDirName);
        }

        public static string UserTempDir
        {
            get
            {
                // GetUserDataSubDir reads UserDataDir, which calls ensureDirFieldInitialized again
                // while syncRoot is still held. A C# lock can be re-entered by the same thread, so
                // this does not block, and the user data folder is created first.
                ensureDirFieldInitialized(
                    ref userTempDir,
                    () => GetUserDataSubDir("temp"),
                    true);
                return userTempDir;
            }
        }
    }
}
