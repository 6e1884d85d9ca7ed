/*
 * Acts as an installer helper run with "setup <path>" or "remove". On setup, and only when the
 * process is in the Administrators role, it grants Everyone full control over the RentaZo folder
 * under common application data and all non-symlink content beneath it. It then writes the install
 * path and software name into HKLM, may write a resource path config from an embedded template,
 * creates an event log source and reserves the REST base address with netsh. On remove it deletes
 * those two registry values and the URL reservation. Settings files are read as raw text and
 * searched with regexes, not parsed as XML.
 */
namespace CalroRa.CustomInno
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Security;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using Microsoft.Win32;
    using Microsoft.Win32.Security;

    /// <summary>
    /// Program class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Security identifier.
        /// </summary>
        private static Sid targetSid = Sids.World;

        /// <summary>
        /// Registry sub key name.
        /// </summary>
        private static string regSubKeyName = @"SOFTWARE\WOW6432Node\Bridarix";

        /// <summary>
        /// Major version.
        /// </summary>
        private static string majorVersion = "12";

        /// <summary>
        /// Minor version.
        /// </summary>
        private static string minorVersion = "7";

        /// <summary>
        /// Registry key for install path.
        /// </summary>
        private static string installPathRegKeyNamePrefix = "RentaZoInstallPath";

        /// <summary>
        /// Registry key for install path.
        /// </summary>
        private static string installPathRegKeyName = installPathRegKeyNamePrefix + majorVersion + minorVersion;

        /// <summary>
        /// Registry key for software name.
        /// </summary>
        private static string softwareNameRegKeyName = "MemoQSWName" + majorVersion + minorVersion;

        /// <summary>
        /// Name of the registry value.
        /// </summary>
        private static string softwareNameRegValue = "rentaZo " + majorVersion;

        /// <summary>
        /// Loads folder and subfolders, then updates the folder rights.
        /// </summary>
        private static void changeRights()
        {
            // The root gets its own folder rule first, because recursiveChangeRights only changes
            // the files and subfolders it finds, never the folder passed to it.
            var rentazoFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\RentaZo";

            changeFolderRight(rentazoFolderPath);

            recursiveChangeRights(rentazoFolderPath);
        }

        /// <summary>
        /// Traverse the folder tree from the root and changes the file rights.
        /// </summary>
        /// <param name="dirPath">Directory tree root /C code style/.</param>
        private static void recursiveChangeRights(string dirPath)
        {
            var dirInfo = new DirectoryInfo(dirPath);
            // A root that is a reparse point (symlink or junction) is skipped entirely, so the
            // rights change never follows a link outside the tree.
            if (dirInfo.Attributes.HasFlag(FileAttributes.ReparsePoint))
            {   
                // прескача папки symlink
                return;
            }

            var fileNames = Directory.GetFiles(dirPath);
            foreach (string fileName in fileNames)
            {
                changeFileRigth(fileName);
            }

            var dirs = Directory.GetDirectories(dirPath);

            foreach (string dirName in dirs)
            {
                // Linked subfolders are neither changed nor descended into, matching the root
                // check above.
                if (new DirectoryInfo(dirName).Attributes.HasFlag(FileAttributes.ReparsePoint))
                {
                    continue;
                }

                // Each subfolder gets its inheritable rule before its own files are visited in the
                // recursive call.
                changeFolderRight(dirName);
                recursiveChangeRights(dirName);
            }
        }

        /// <summary>
        /// Obtains security object for the file.
        /// </summary>
        /// <param name="filePath">Path to file.</param>
        private static void changeFileRigth(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            var fsSecurity = fileInfo.GetAccessControl();

            var ntSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            // Files take no inheritance flags, since a file has no children to pass the rule to.
            var newAccessFileRule = new FileSystemAccessRule(
                ntSid,
                FileSystemRights.FullControl,
                InheritanceFlags.None,
                PropagationFlags.None,
                AccessControlType.Allow);

            fsSecurity.AddAccessRule(newAccessFileRule);

            CanonicalizeDacl(fsSecurity);
            // SetAccessRule replaces every Allow rule for the same SID with this one, so it runs
            // on the reordered list and leaves exactly one Everyone Allow entry, superseding the
            // AddAccessRule above.
            fsSecurity.SetAccessRule(newAccessFileRule);

            // Nothing is written to disk until this call, so a failure earlier leaves the file's
            // ACL unchanged.
            fileInfo.SetAccessControl(fsSecurity);
        }

        /// <summary>
        /// Obtains security object for the folder.
        /// </summary>
        /// <param name="directoryPath">Path to folder.</param>
        private static void changeFolderRight(string directoryPath)
        {
            var dirInfo = new DirectoryInfo(directoryPath);
            var dSecurity = dirInfo.GetAccessControl();

            var ntSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            // ContainerInherit and ObjectInherit make the Everyone rule flow to subfolders and
            // files created later inside this folder.
            var newAccessRule = new FileSystemAccessRule(
                ntSid,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow);

            dSecurity.AddAccessRule(newAccessRule);

            CanonicalizeDacl(dSecurity);
            dSecurity.SetAccessRule(newAccessRule);

            dirInfo.SetAccessControl(dSecurity);
        }

        /// <summary>
        /// Reorders the rentaZo security options.
        /// </summary>
        /// <param name="objectSecurity">Security object.</param>
        internal static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
        {
            if (objectSecurity == null)
            {
                throw new ArgumentNullException("objectSecurity");
            }

            // A list already in canonical order is left untouched, so the SDDL round trip below
            // only happens when reordering is needed.
            if (objectSecurity.AreAccessRulesCanonical)
            {
                return;
            }

            // Only the Access section is converted to SDDL, so owner, group and audit data are
            // neither read nor written back here.
            RawSecurityDescriptor rawSD = new RawSecurityDescriptor(objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));
            List<CommonAce> deniedAceList = new List<CommonAce>();
            List<CommonAce> deniedObjectAceList = new List<CommonAce>();
            List<CommonAce> inheritedAceList = new List<CommonAce>();
            List<CommonAce> allowedAceList = new List<CommonAce>();
            List<CommonAce> allowedObjectAceList = new List<CommonAce>();
            CommonAce commonAce;

            #pragma warning disable 618
            // Inherited entries go to one list in their original relative order; explicit ones are
            // split by ACE type into four lists.
            foreach (var ace in rawSD.DiscretionaryAcl)
            #pragma warning restore 618
            {
                commonAce = (CommonAce)ace;

                if ((commonAce.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                {
                    inheritedAceList.Add(commonAce);
                }
                else
                {
                    switch (commonAce.AceType)
                    {
                        case AceType.AccessAllowed:
                            allowedAceList.Add(commonAce);
                            break;

                        case AceType.AccessDenied:
                            deniedAceList.Add(commonAce);
                            break;

                        case AceType.AccessAllowedObject:
                            allowedObjectAceList.Add(commonAce);
                            break;

                        case AceType.AccessDeniedObject:
                            deniedObjectAceList.Add(commonAce);
                            break;
                    }
                }
            }

            int aceIndex = 0;
            // Order built here is explicit deny, explicit object deny, explicit allow, explicit
            // object allow, then all inherited entries. For example, an inherited allow followed
            // by an explicit deny comes out as the deny first, then the inherited allow.
            RawAcl newDacl = new RawAcl(rawSD.DiscretionaryAcl.Revision, rawSD.DiscretionaryAcl.Count);
            // All five lambdas share the captured aceIndex, so each list continues numbering where
            // the previous one stopped.
            deniedAceList.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            deniedObjectAceList.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            allowedAceList.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            allowedObjectAceList.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            inheritedAceList.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            // An ACE of a type outside the four cases lands in no list, so the counts differ; the
            // DACL is then left as it was rather than losing that entry.
            if (aceIndex != rawSD.DiscretionaryAcl.Count)
            {
                return;
            }

            rawSD.DiscretionaryAcl = newDacl;
            // The reordered DACL is written back into the in-memory security object only; callers
            // must still call SetAccessControl to persist it.
            objectSecurity.SetSecurityDescriptorSddlForm(rawSD.GetSddlForm(AccessControlSections.Access), AccessControlSections.Access);
        }

        /// <summary>
        /// Creates directory "C:\ProgramData\RentaZo\Resources" (if needed) and Cfg-LocalResourcePath.xml file there
        /// with LocalResourcePath value taken from "C:\ProgramData\RentaZo\AppPreferences.xml" file.
        /// </summary>
        private static void setCustomLightResourcePath()
        {
            var rentaZoResourcePathFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            rentaZoResourcePathFolder = Path.Combine(rentaZoResourcePathFolder, "RentaZo");

            var appPreferencesPath = Path.Combine(rentaZoResourcePathFolder, "AppPreferences.xml");
            // A missing or unreadable AppPreferences.xml, or one with empty text, ends the method
            // without creating anything.
            if (!File.Exists(appPreferencesPath))
            {
                // nothing to do
                return;
            }

            string appPreferencesText = null;
            try
            {
                appPreferencesText = File.ReadAllText(appPreferencesPath);
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(appPreferencesText))
            {
                // nothing to do
                return;
            }

            // Captures the text between <LocalResourcePath> and the next "<". For example,
            // "<LocalResourcePath>D:\Res</LocalResourcePath>" yields "D:\Res".
            var regex = new Regex(@"\<LocalResourcePath\>([^\<]+)\<");
            var match = regex.Match(appPreferencesText);
            if (match.Groups.Count != 2)
            {
                // nothing to do
                return;
            }

            rentaZoResourcePathFolder = Path.Combine(rentaZoResourcePathFolder, "Resources");

            var cfgLocalResourcePathPath = Path.Combine(rentaZoResourcePathFolder, "Cfg-LocalResourcePath.xml");
            // An existing Cfg-LocalResourcePath.xml is never overwritten, so values set after a
            // first install survive reinstalls.
            if (File.Exists(cfgLocalResourcePathPath))
            {
                // nothing to do
                return;
            }
            
            // The template is an embedded manifest resource, so its name must match the assembly's
            // default namespace plus the file name.
            var embeddedResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CalroRa.CustomInno.Cfg-LocalResourcePath.xml");
            var embeddedResourceReader = new StreamReader(embeddedResourceStream);
            var embeddedResourceText = embeddedResourceReader.ReadToEnd();
            embeddedResourceReader.Close();

            // The template is a composite format string: "{0}" receives the captured path, and any
            // literal braces in it must be doubled or Format throws.
            embeddedResourceText = string.Format(embeddedResourceText, match.Groups[1].Value);
            // CreateDirectory does nothing if the Resources folder already exists, so it is done
            // right before writing.
            Directory.CreateDirectory(rentaZoResourcePathFolder);
            var writer = File.CreateText(cfgLocalResourcePathPath);
            writer.Write(embeddedResourceText);
            writer.Close();
        }

        /// <summary>
        /// Register URL for access for Previow SDK REST service.
        /// </summary>
        private static void registerPreviewSDKRestEndpoint()
        {
            string deafultBaseAddress = getPreviewSDKRestBaseAddress();
            if (string.IsNullOrEmpty(deafultBaseAddress))
            {
                // nothing to do
                return;
            }

            // The SDDL "D:(A;;GX;;;WD)" allows generic execute to Everyone (WD), letting non-admin
            // processes listen on this URL prefix.
            var netshProcessInfo = new ProcessStartInfo("netsh", "http add urlacl url=" + deafultBaseAddress + " sddl=D:(A;;GX;;;WD)");
            netshProcessInfo.UseShellExecute = true;
            // The "runas" verb requires UseShellExecute to be true and asks Windows to start netsh
            // elevated.
            netshProcessInfo.Verb = "runas";
            netshProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;

            // Waiting for netsh keeps the steps in order; its exit code is not checked.
            Process.Start(netshProcessInfo).WaitForExit();
        }

        /// <summary>
        /// Unregister URL for access for Previow SDK REST service.
        /// </summary>
        private static void unregisterPreviewSDKRestEndpoint()
        {
            string deafultBaseAddress = getPreviewSDKRestBaseAddress();
            if (string.IsNullOrEmpty(deafultBaseAddress))
            {
                // nothing to do
                return;
            }

            // The delete must use the same URL string that was added, which is why both methods
            // build it through getPreviewSDKRestBaseAddress.
            var netshProcessInfo = new ProcessStartInfo("netsh", "http delete urlacl url=" + deafultBaseAddress);
            netshProcessInfo.UseShellExecute = true;
            netshProcessInfo.Verb = "runas";
            netshProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;

            Process.Start(netshProcessInfo).WaitForExit();
        }

        /// <summary>
        /// Gets the base address of the Previow SDK REST service with '+' as host.
        /// </summary>
        private static string getPreviewSDKRestBaseAddress()
        {
            var rentaZoResourcePathFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            rentaZoResourcePathFolder = Path.Combine(rentaZoResourcePathFolder, "RentaZo");

            var restProtocolWrapperSettingsPath = Path.Combine(rentaZoResourcePathFolder, "RestProtocolWrapperSettings.xml");
            if (!File.Exists(restProtocolWrapperSettingsPath))
            {
                // nothing to do
                return null;
            }

            string restProtocolWrapperSettingsText = null;
            try
            {
                restProtocolWrapperSettingsText = File.ReadAllText(restProtocolWrapperSettingsPath);
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(restProtocolWrapperSettingsText))
            {
                // nothing to do
                return null;
            }

            // Takes the raw text of the first <BaseAddress> element, in the same way the
            // LocalResourcePath regex does.
            var regex = new Regex(@"\<BaseAddress\>([^\<]+)\<");
            var match = regex.Match(restProtocolWrapperSettingsText);
            if (match.Groups.Count != 2)
            {
                // nothing to do
                return null;
            }

            // take out "as is" content of BaseAddress with any host value,
            // and replace this host value with '+'
            var uriBuilder = new UriBuilder(new Uri(match.Groups[1].Value));
            uriBuilder.Host = "+";

            // The URL is XML-escaped before it is handed to netsh as part of the command line.
            return SecurityElement.Escape(uriBuilder.ToString());
        }

        /// <summary>
        /// posle instalacion.
        /// </summary>
        /// <param name="appLocation">app location.</param>
        /// <param name="isBeta">beta.</param>
        private static void PostInstall(string appLocation, bool isBeta)
        {
            // The principal policy is set so the domain's principal is a WindowsPrincipal; the
            // role check below reads the current Windows identity directly.
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

            //// проверка дали процеса е с администраторски права
            var currentUser = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            // Without admin rights the whole post-install step is skipped silently: no rights,
            // registry, event source or URL changes.
            if (!currentUser.IsInRole(WindowsBuiltInRole.Administrator))
            {
                // не го правим процеса от админстратор
                return;
            }

            changeRights();

            // CreateSubKey opens the key or creates it. The path names WOW6432Node explicitly, so
            // it is the same location that 32-bit code sees as SOFTWARE\Bridarix.
            RegistryKey key = Registry.LocalMachine;
            key = key.CreateSubKey(regSubKeyName);
            key.SetValue(installPathRegKeyName, appLocation);

            // Removes install-path values left by other versions that point at this same folder.
            // For example, "RentaZoInstallPath126" with the same path is deleted, while the new
            // "RentaZoInstallPath127" is kept by the name check.
            foreach (var name in key.GetValueNames())
            {
                if (name.StartsWith(installPathRegKeyNamePrefix) && key.GetValue(name).ToString() == appLocation
                    && name != installPathRegKeyName)
                {
                    key.DeleteValue(name);
                }
            }

            key.Close();

            RegistryKey swkey = Registry.LocalMachine;
            swkey = swkey.CreateSubKey(regSubKeyName);
            swkey.SetValue(softwareNameRegKeyName, softwareNameRegValue);
            swkey.Close();

            setCustomLightResourcePath();

            // The source is registered with a log of the same name, and creating it needs the
            // admin rights checked above.
            if (!EventLog.SourceExists("rentaZo"))
            {
                EventLog.CreateEventSource("rentaZo", "rentaZo");
            }

            registerPreviewSDKRestEndpoint();
        }

        /// <summary>
        /// след деинсталация.
        /// </summary>
        /// <param name="isBeta">иначе.</param>
        private static void PostUninstall(bool isBeta)
        {
            try
            {
                var key = Registry.LocalMachine;
                // CreateSubKey is used here too, so uninstall recreates the key if it is missing
                // instead of failing.
                key = key.CreateSubKey(regSubKeyName);
                if (key != null)
                {
                    // Passing false means a value that is already gone raises no exception.
                    key.DeleteValue(installPathRegKeyName, false);
                }

                var key2 = Registry.LocalMachine;
                key2 = key2.CreateSubKey(regSubKeyName);
                if (key2 != null)
                {
                    key2.DeleteValue(softwareNameRegKeyName, false);
                }

                unregisterPreviewSDKRestEndpoint();
            }
            catch (System.UnauthorizedAccessException)
            {
                MessageBox.Show("Elevated access rights are needed. Please, run as Administrator.");
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(string.Format("An unknown error occurred while unregistering the registry keys. Details:{0}  + {1}", Environment.NewLine, exc));
            }
        }

        /// <summary>
        /// input point за приложението.
        /// </summary>
        /// <param name="args">args args.</param>
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                // Accepted forms are "setup <installPath>", which needs exactly two arguments, and
                // "remove"; anything else shows a message and exits.
                if (args.Length < 1)
                {
                    MessageBox.Show("Command line argument missing", "RentaZo install script");
                    return;
                }

                if (args[0] == "setup")
                {
                    if (args.Length != 2)
                    {
                        MessageBox.Show("Second \"setup\" argument missing (install path)", "RentaZo install script");
                        return;
                    }

                    PostInstall(args[1], false);
                }
                else
                if (args[0] == "remove")
                {
                    PostUninstall(false);
                }
                else
                {
                    MessageBox.Show("Allowed command line arguments are \"setup\" and \"remove\"", "RentaZo install script");
                    return;
                }
            }
            catch (System.Exception exc)
            {
                // Any exception not handled below, including failures from PostInstall, ends up in
                // a message box rather than an unhandled crash.
                MessageBox.Show(exc.ToString());
            }
        }
    }
}
