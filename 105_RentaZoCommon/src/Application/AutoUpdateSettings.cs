/*
 * Stores the auto-update flags and skipped-version strings in a small XML file under the common
 * application data folder, and falls back to the registry for the two enable/install flags.
 * ReadFromFile parses that file strictly and returns null unless the root element closes properly,
 * so callers then use ReadFromRegistry instead. CheckForUpdates runs the external update client,
 * waits for it, and records whether it exited with 0 as UpdateAvailable. LaunchUpdate later
 * consumes that flag: it clears it, saves, and starts the client without waiting. ReadFromFile and
 * SaveToFile share one static lock, which orders file access only between threads of this process.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Xml;
using System.IO;

using RentaZo.Activator.Common;

namespace RentaZo.Common.Application
{
    /// <summary>
    /// Auto-update settings stored in an XML file under the common application data folder.
    /// </summary>
    public class AutoUpdateSettings
    {
        /// <summary>
        /// Static, so every caller of ReadFromFile and SaveToFile in the process contends on the
        /// same lock; other processes touching the file are not coordinated by it.
        /// </summary>
        private static object fileLockObject = new object();
        /// <summary>
        /// Read and save both combine this name with the common application data folder and
        /// AppDefines.ClientAppDirName, so they always address the same file.
        /// </summary>
        private static string stgsFileName = "AutoUpdateSettings.xml";

        /// <summary>
        /// True only on an instance built directly; ReadFromFile starts from false and sets true
        /// only on an explicit "true", and ReadFromRegistry normally overwrites it.
        /// </summary>
        public bool AutoUpdateEnabled = true;
        public bool AutoUpdateAutoInstall;
        /// <summary>
        /// Set by CheckForUpdates from the update client's exit code and cleared by LaunchUpdate
        /// just before it starts the client.
        /// </summary>
        public bool UpdateAvailable;
        // The skipped upgrade warning (written from its callers: 120's UpgradeManager and NewVersionWarningViewModel):
        // the warning stays hidden while the newest, eligible and current versions are the ones stored.
        public bool SkipUpgradeWarning;
        /// <summary>
        /// Saved as an attribute value with null written as empty, so a null string reads back from
        /// the file as "" rather than null.
        /// </summary>
        public string SkippedNewVersion;
        public string SkippedEligibleVersion;
        public string SkippedCurrentVersion;

        /// <summary>
        /// Walks every attribute of the current element and returns the last one named "value", or
        /// null when there is none.
        /// </summary>
        private static string getValue(XmlTextReader reader)
        {
            string value = null;
            while(reader.MoveToNextAttribute())
            {
                if(reader.Name == "value") value = reader.Value;
            }
            return value;
        }

        public static AutoUpdateSettings ReadFromFile()
        {
            AutoUpdateSettings stgs = null;

            // These start as false or null, so any element absent from the file yields false or
            // null in the result, not the field initializers.
            bool autoUpdateEnabled = false;
            bool autoUpdateAutoInstall = false;
            bool updateAvailable = false;
            bool skipUpgradeWarning = false;
            string skippedNewVersion = null;
            string skippedEligibleVersion = null;
            string skippedCurrentVersion = null;

            lock(fileLockObject)
            {
                XmlTextReader reader = null;
                // Set only when the root's end tag is reached; an early break or a swallowed
                // exception leaves it false and the method returns null.
                bool settingsTagSuccQuited = false;
                try
                {
                    // Get the file path
                    string filePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    filePath = System.IO.Path.Combine(filePath, AppDefines.ClientAppDirName);
                    filePath = System.IO.Path.Combine(filePath, stgsFileName);

                    // Read the XML file
                    reader = new XmlTextReader(filePath);
                    // With no resolver, the reader does not fetch external resources such as a DTD
                    // the file refers to.
                    reader.XmlResolver = null;
                    bool isAutoUpdateElementRead = false;
                    while (reader.Read())
                    {
                        // An XML element found...
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if(isAutoUpdateElementRead)
                            {
                                // Children must be self-closing, as SaveToFile writes them; a
                                // child with content or its own end tag stops parsing without
                                // success.
                                if(!reader.IsEmptyElement) break;
                                
                                if(reader.Name == "AutoUpdateEnabled")
                                {
                                    if(getValue(reader) == "true") autoUpdateEnabled = true;
                                }
                                else if(reader.Name == "AutoUpdateAutoInstall")
                                {
                                    if(getValue(reader) == "true") autoUpdateAutoInstall = true;
                                }
                                else if(reader.Name == "UpdateAvailable")
                                {
                                    if(getValue(reader) == "true") updateAvailable = true;
                                }
                                else if(reader.Name == "SkipUpgradeWarning")
                                {
                                    if(getValue(reader) == "true") skipUpgradeWarning = true;
                                }
                                else if(reader.Name == "SkippedNewVersion")
                                {
                                    skippedNewVersion = getValue(reader);
                                }
                                else if(reader.Name == "SkippedEligibleVersion")
                                {
                                    skippedEligibleVersion = getValue(reader);
                                }
                                else if(reader.Name == "SkippedCurrentVersion")
                                {
                                    skippedCurrentVersion = getValue(reader);
                                }
                                else
                                {
                                    // An element name not handled here makes the whole read fail
                                    // and return null, so any element added to SaveToFile also
                                    // needs a branch here.
                                    break;
                                }
                                
                            }
                            else
                            {
                                // The first element must be a non-empty AutoUpdateSettings root; a
                                // self-closing root fails because no end tag would follow.
                                if(reader.IsEmptyElement ||
                                    reader.Name != "AutoUpdateSettings") break;
                                
                                isAutoUpdateElementRead = true;
                            }
                        }
                        else if(reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Because children are self-closing, the only end element that can
                            // legitimately appear is the root's.
                            if(!isAutoUpdateElementRead || reader.Name != "AutoUpdateSettings")
                            {
                                break;
                            }
                            
                            settingsTagSuccQuited = true;
                            break;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Runs even when the file is missing or malformed, where the catch above
                    // swallows the exception, so the file handle is released.
                    if (reader != null) reader.Close();
                }

                // The instance is built only after a complete read, so callers never receive
                // half-parsed values but must handle null.
                if(settingsTagSuccQuited)
                {
                    stgs = new AutoUpdateSettings();
                    stgs.AutoUpdateEnabled = autoUpdateEnabled;
                    stgs.AutoUpdateAutoInstall = autoUpdateAutoInstall;
                    stgs.UpdateAvailable = updateAvailable;
                    stgs.SkipUpgradeWarning = skipUpgradeWarning;
                    stgs.SkippedNewVersion = skippedNewVersion;
                    stgs.SkippedEligibleVersion = skippedEligibleVersion;
                    stgs.SkippedCurrentVersion = skippedCurrentVersion;
                }
            }

            return stgs;
        }

        /// <summary>
        /// Rewrites the whole file each time with all seven elements, each self-closing with a
        /// value attribute, which is the exact shape ReadFromFile accepts; exceptions such as a
        /// missing directory are swallowed.
        /// </summary>
        public static void SaveToFile(AutoUpdateSettings stgs)
        {
            lock(fileLockObject)
            {
                XmlTextWriter writer = null;
                try
                {
                     // Get the file path
                    string filePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    filePath = System.IO.Path.Combine(filePath, AppDefines.ClientAppDirName);
                    filePath = System.IO.Path.Combine(filePath, stgsFileName);

                    // Opening by path creates the file or replaces its contents; the output is
                    // UTF-8.
                    writer = new XmlTextWriter(filePath, System.Text.Encoding.UTF8);

                    // start begin
                    writer.WriteStartDocument();
                    
                    // root element of file
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("AutoUpdateSettings");

                    // AutoUpdateEnabled
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("AutoUpdateEnabled");
                    writer.WriteAttributeString("value", stgs.AutoUpdateEnabled ? "true" : "false");
                    writer.WriteEndElement();

                    // AutoUpdateAutoInstall
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("AutoUpdateAutoInstall");
                    writer.WriteAttributeString("value", stgs.AutoUpdateAutoInstall ? "true" : "false");
                    writer.WriteEndElement();

                    // UpdateAvailable
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("UpdateAvailable");
                    writer.WriteAttributeString("value", stgs.UpdateAvailable ? "true" : "false");
                    writer.WriteEndElement();

                    // The skipped upgrade warning and its versions
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("SkipUpgradeWarning");
                    writer.WriteAttributeString("value", stgs.SkipUpgradeWarning ? "true" : "false");
                    writer.WriteEndElement();
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("SkippedNewVersion");
                    // A null string is written as an empty value, so ReadFromFile returns "" for
                    // it.
                    writer.WriteAttributeString("value", stgs.SkippedNewVersion ?? "");
                    writer.WriteEndElement();
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("SkippedEligibleVersion");
                    writer.WriteAttributeString("value", stgs.SkippedEligibleVersion ?? "");
                    writer.WriteEndElement();
                    writer.WriteWhitespace("\r\n");
                    writer.WriteStartElement("SkippedCurrentVersion");
                    writer.WriteAttributeString("value", stgs.SkippedCurrentVersion ?? "");
                    writer.WriteEndElement();

                    // end of root element (must be the last root element)
                    writer.WriteWhitespace("\r\n");
                    // Closing the root produces the end tag that ReadFromFile requires before it
                    // reports success.
                    writer.WriteEndElement();

                    writer.WriteWhitespace("\r\n");

                    // flush
                    writer.Flush();
                }
                catch
                {

                }
                finally
                {
                    if (writer != null) writer.Close();
                }
            }
        }

        /// <summary>
        /// Reads only AutoUpdateEnabled and AutoUpdateAutoInstall from a fixed HKLM key opened
        /// read-only; every other field keeps its default, so UpdateAvailable and
        /// SkipUpgradeWarning are false and the strings are null. Each value has its own try, so
        /// one failure does not skip the other. A missing key gives false, but an exception in the
        /// first block leaves AutoUpdateEnabled at its initializer value of true.
        /// </summary>
        public static AutoUpdateSettings ReadFromRegistry()
        {
            AutoUpdateSettings settings = new AutoUpdateSettings();

            //
            // Read AutoUpdateEnabled:
            //
            try
            {
                RegistryKey key = null;
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bridarix", false);
                if (key == null)
                    settings.AutoUpdateEnabled = false;
                else
                {
                    // The as-cast turns a non-string value such as a DWORD into null, which then
                    // compares unequal to "true".
                    string s = key.GetValue("AutoUpdateEnabled") as string;
                    key.Close();
                    settings.AutoUpdateEnabled = (s == "true");
                }
            }
            catch
            {
            }

            //
            // Read AutoUpdateAutoInstall:
            //
            try
            {
                RegistryKey key = null;
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bridarix", false);
                if (key == null)
                    settings.AutoUpdateAutoInstall = false;
                else
                {
                    string s = key.GetValue("AutoUpdateAutoInstall") as string;
                    key.Close();
                    settings.AutoUpdateAutoInstall = (s == "true");
                }
            }
            catch
            {
            }

            return settings;
        }

        /// <summary>
        /// Formats Major.Minor.Build, for example 3, 2 and 15 become "3.2.15", dropping any
        /// revision, and rewrites the status file in the installation directory with that single
        /// ApplicationVersion element. It does nothing when the file does not exist, and write
        /// errors are swallowed.
        /// </summary>
        public static void FixVersionForAutoUpdate(RentaZoVersion ver)
        {
            string version = ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString();
            string filePath = Path.Combine(AppDefines.InstallationDirectory, "UpdateClient_Status.xml");
            if(!File.Exists(filePath)) return;
            try
            {                
                // FileMode.Truncate requires an existing file and empties it before the ASCII text
                // is written.
                using (StreamWriter writer = new StreamWriter(new FileStream(filePath, FileMode.Truncate), System.Text.Encoding.ASCII))
                {
                    writer.WriteLine("<Configuration>");
                    writer.WriteLine("\t<ApplicationVersion>" + version + "</ApplicationVersion>");
                    writer.WriteLine("</Configuration>");
                    writer.Flush();
                    writer.Close();
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Runs the update client with "/Code" and blocks until it exits; exit code 0 means an
        /// update is available and any other code means none. Starting the process has no try, so a
        /// missing client throws to the caller. The result is merged into the stored settings,
        /// saved, and returned.
        /// </summary>
        public static bool CheckForUpdates()
        {
            string installationDir = AppDefines.InstallationDirectory;
            string autoupdateClientFilePath = installationDir;
            autoupdateClientFilePath = Path.Combine(autoupdateClientFilePath, "AUClient.exe");

            ProcessStartInfo psi = new ProcessStartInfo(autoupdateClientFilePath, "/Code");
            Process process = new Process();
            process.StartInfo = psi;
            process.Start();
            // There is no timeout, so the calling thread waits as long as the client runs.
            process.WaitForExit();
            int exitCode = process.ExitCode;
            process.Dispose();

            // Settings are read after the client exits, so values written in the meantime are
            // preserved and only UpdateAvailable changes.
            AutoUpdateSettings stgs = AutoUpdateSettings.ReadFromFile();
            if (stgs == null)
                stgs = AutoUpdateSettings.ReadFromRegistry();
            stgs.UpdateAvailable = (exitCode == 0);
            AutoUpdateSettings.SaveToFile(stgs);
            return stgs.UpdateAvailable;
        }

        /// <summary>
        /// Starts the update client only when its executable exists, an update is flagged, and
        /// either auto-install is on or RunUpdateOnExit is set in the user application data.
        /// </summary>
        public static void LaunchUpdate()
        {
            string installationDir = AppDefines.InstallationDirectory;
            string autoupdateClientFilePath = installationDir;
            autoupdateClientFilePath = Path.Combine(autoupdateClientFilePath, "AUClient.exe");
            FileInfo autoupdateClientFI = new FileInfo(autoupdateClientFilePath);

            AutoUpdateSettings stgs = AutoUpdateSettings.ReadFromFile();
            if (stgs == null)
            {
                // The registry fallback is saved so later file reads succeed; its UpdateAvailable
                // is always false, so this path never launches the client.
                stgs = AutoUpdateSettings.ReadFromRegistry();
                AutoUpdateSettings.SaveToFile(stgs);
            }

            if (autoupdateClientFI.Exists && stgs.UpdateAvailable)
            {
                if (stgs.AutoUpdateAutoInstall || RentaZo.Common.Application.UserApplicationData.Instance.RunUpdateOnExit)
                {
                    // The flag is cleared and saved before Start, so it is already cleared if
                    // Start throws, and the next LaunchUpdate will not relaunch.
                    stgs.UpdateAvailable = false;
                    AutoUpdateSettings.SaveToFile(stgs);

                    ProcessStartInfo psi = new ProcessStartInfo(
                        autoupdateClientFilePath, "/Tray /TimerIntro /TimerFinal");
                    Process prs = new Process();
                    prs.StartInfo = psi;
                    prs.Start();
                    // Dispose releases only this Process object; the started client keeps running
                    // independently.
                    prs.Dispose();
                }
            }
        }
    }
}
