using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security.AccessControl;

namespace RentaZo.Activator.Common
{
    public class TSEditionPolicyConfig
    {
        private class ConfigFileAccessScope : IDisposable
        {
            const string MutexName = "RentaZo_AppPreferences";
            Mutex m;
            public ConfigFileAccessScope()
            {
                bool usedToCreate;
                MutexSecurity mutexSecurity = new MutexSecurity();
                mutexSecurity.AddAccessRule(new MutexAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl, AccessControlType.Allow));
                // The Global\ prefix makes the mutex shared across all terminal-server sessions,
                // and the Everyone full-control rule lets any user's process open a mutex another
                // user created.
                m = new Mutex(false, @"Global\" + MutexName, out usedToCreate, mutexSecurity);
                try
                {
                    m.WaitOne();
                }
                catch (AbandonedMutexException) { }
            }

            public void Dispose()
            {
                if (m != null) m.ReleaseMutex();
                m.Close();
            }
        }

        private static TSEditionPolicyConfig __instance;
        private static FileSystemWatcher fileWatcher;
        private static string FilePath;

        public List<string> PMModeUsers = new List<string>();


        private TSEditionPolicyConfig()
        {
        }

        public static TSEditionPolicyConfig Instance {
            get {
                // Without a lock, concurrent first access can run load twice; each run replaces
                // __instance.
                if (__instance == null) load();
                return __instance;
            }
        }

        static TSEditionPolicyConfig()
        {
            FilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\TSEditionPolicyConfig.xml";
            fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath));
            fileWatcher.NotifyFilter= NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.Security;
            fileWatcher.EnableRaisingEvents = true;
            // Every change to the file, including this process's own Save, reloads and replaces
            // __instance, so references held earlier go stale.
            fileWatcher.Changed += new FileSystemEventHandler(fileWatcher_Changed);
        }

        static void fileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                load();
            }
            catch (Exception) { } // Keep the previously loaded instance; a later change event reloads it.
        }

        public void Save()
        {
            using (new ConfigFileAccessScope())
            {
                // The shared tc counter caps total attempts at three across both the inner retry
                // and the outer verify loop.
                for (int tc = 3; tc > 0; )
                {
                    // The outer loop reopens with FileMode.Create, which truncates the file, so
                    // each pass rewrites it from empty.
                    using (Stream s = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        while (tc > 0)
                        {
                            tc--;
                            try
                            {
                                // Disposing the StreamWriter also closes s, so a second inner pass
                                // on the same stream would fail; in practice only the first pass
                                // writes.
                                using (TextWriter tw = new StreamWriter(s))
                                {
                                    new XmlSerializer(typeof(TSEditionPolicyConfig)).Serialize(tw, this);
                                }
                                break;
                            }
                            catch (FileNotFoundException) { if (tc == 0) throw; } //Sometimes the file is written, but this writer throws the FileNotFoundException. Probably because the stream buffer has not been flushed yet.
                        }
                    }

                    //Sometimes the file is written, but the beginning is cut off (to 0 empty bytes).
                    //This should not happen, because the access to the file is protected by the GLOBAL inter-user mutex.
                    //There is also a possibility of this really happening with more than 3 plugins processes reading/writing at the same time
                    //In that case we try 3 times - at least we check if the file was OK the last time we tried.

                    //So verify the end result...
                    using (TextReader tr = new StreamReader(FilePath))
                    {
                        string l = tr.ReadLine();
                        // A line shorter than six characters or not starting with "<?xml" is
                        // treated as a damaged write and triggers another attempt, or an exception
                        // once tc reaches zero.
                        if (l == null || l.Length < 6 || l.Substring(0, 5) != "<?xml")
                        {
                            if (tc == 0) throw new Exception("XML serialization error.");
                        }
                        else break; //All right, we have the file with the correct beginning.        
                    }
                }
            }
        }


        static void load()
        {
            using (new ConfigFileAccessScope())
            {
                if (File.Exists(FilePath))
                {
                    using (Stream s = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // Up to two deserialization attempts; a FileNotFoundException on the last
                        // one is rethrown.
                        for (int tc = 2; tc > 0; )
                        {
                            tc--;
                            try
                            {
                                __instance = (TSEditionPolicyConfig)new XmlSerializer(typeof(TSEditionPolicyConfig)).Deserialize(s);
                                break;
                            }
                            catch (FileNotFoundException) { if (tc == 0) throw; }
                        }
                    }
                }
                else __instance = new TSEditionPolicyConfig();
            }
        }

        public IEnumerable<SecurityIdentifier> PMModeUserSIDs {
            get {
                // Each entry must be a SID string such as "S-1-5-21-..."; a malformed entry throws
                // when enumerated.
                foreach (String s in PMModeUsers) yield return new SecurityIdentifier(s);
            }
        }

        /// <summary>
        /// Matches on the SID of the current thread's Windows identity, so renamed accounts still
        /// match.
        /// </summary>
        public bool IsCurrentUserListedAsPM()
        {
            foreach (SecurityIdentifier sid in PMModeUserSIDs)
                if (sid.Equals(WindowsIdentity.GetCurrent().User)) return true;

            return false;
        } 
    }
}
