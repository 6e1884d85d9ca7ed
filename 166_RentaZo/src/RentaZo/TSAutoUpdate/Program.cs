/*
 * Runs a Terminal Server auto-update pass. It first requires multi-user deployment and the
 * presence of RentaZo.AutoUpdate.exe. It then gets a fingerprint from an activator loaded for the
 * process bitness and runs the client with /check. If that reports an update, the configured mode
 * decides the next step: run the client again with /tsupdate after asking running clients to shut
 * down, or send an email notification. Each expected failure writes an error entry with source
 * "rentaZo" to the Windows event log and returns -1.
 */
using System;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Threading;

using RentaZo.Controls.Application.GlobalSettings;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using Bridarix.Utils.Threading;
using RentaZo.Common.Activation;

namespace RentaZo.TSAutoUpdate
{
    class Program
    {
        /// <summary>
        /// Returns -1 when a step of the update fails, 0 otherwise; unexpected errors are only logged.
        /// </summary>
        static int Main(string[] args)
        {
            try
            {
                // Both precondition checks run before Log.Initialize, so these early failures are
                // reported only through the event log.
                if (DeploymentMode.MultiUserDeploymentMode != MultiUserDeploymentModes.MultiUser)
                {
                    EventLog eventLog = new EventLog();
                    eventLog.Source = "rentaZo";
                    eventLog.WriteEntry("rentaZo auto-update failed; rentaZo is not deployed in Terminal Server mode.", EventLogEntryType.Error);
                    return -1;
                }

                // If we cannot find the auto-update client, abort.
                if (!System.IO.File.Exists(Path.Combine(Common.Application.InstallationDirectory.Get(), "RentaZo.AutoUpdate.exe")))
                {
                    EventLog eventLog = new EventLog();
                    eventLog.Source = "rentaZo";
                    eventLog.WriteEntry("rentaZo auto-update failed; cannot find auto-update client.", EventLogEntryType.Error);
                    return -1;
                }

                // Reached only after both preconditions pass, so logging is set up just for runs
                // that will actually contact the client.
                Log.Initialize("", "");

                // The fingerprint is empty when the activator cannot be loaded or queried, so the
                // client then receives "/check " with nothing after it.
                string fingerprint = getFingerprint();

                string pathToAUExecutable = Path.Combine(
                    Common.Application.InstallationDirectory.Get(),
                    "RentaZo.AutoUpdate.exe"
                );

                // Check if there is an updated version first.
                Process proc = Process.Start(new ProcessStartInfo(
                    pathToAUExecutable,
                    "/check " + fingerprint
                ));

                // Dont wait for exit forever, abort after a while, there should be no reason for it to take more than a few moments. (Update server timeout to 1 minute)
                if (!proc.WaitForExit((int)TimeSpan.FromMinutes(1).TotalMilliseconds))
                {
                    // First try to kill since untimely return may cause a rentaZo session to open up.
                    try
                    {
                        // Kill can throw if the process exits between the timeout and this call;
                        // the exception is swallowed so the timeout is still logged and -1
                        // returned.
                        proc.Kill();
                    }
                    catch { }

                    // The check is allowed 60000 ms, which is TimeSpan.FromMinutes(1) converted to
                    // milliseconds.
                    EventLog eventLog = new EventLog();
                    eventLog.Source = "rentaZo";
                    eventLog.WriteEntry("rentaZo auto-update failed; checking for update timeout occurred.", EventLogEntryType.Error);
                    return -1;
                }

                // Any other exit code, and any update mode besides the two handled below, falls
                // through to return 0, so "no update" is not an error.
                if (proc.ExitCode == 0)
                {
                    // There is an updated version.

                    if (TSAutoUpdateConfig.Instance.UpdateMode == TSAutoUpdateConfig.AutoUpdateModes.AutoUpdate)
                    {
                        return doAutoUpdate(fingerprint);
                    }
                    else if (TSAutoUpdateConfig.Instance.UpdateMode == TSAutoUpdateConfig.AutoUpdateModes.EmailNotification)
                    {
                        return doEmailNotification();
                    }
                }
            }
            catch
            {
                // Problem occurred, log and abort.
                EventLog eventLog = new EventLog();
                // The try also wraps doAutoUpdate and doEmailNotification, so an exception thrown
                // inside either ends up here and Main returns 0 rather than -1.
                eventLog.Source = "rentaZo";
                eventLog.WriteEntry("rentaZo auto-update application failed.", EventLogEntryType.Error);
            }

            return 0;
        }

        #region Do Auto-Update or Notification

        /// <summary>
        /// Sends the "update available" email to the configured address with the configured
        /// settings; returns -1 after logging when sending fails, 0 otherwise.
        /// </summary>
        private static int doEmailNotification()
        {
            try
            {
                // A failure to load the activator is ignored so the email is still attempted.
                ActivationHandler.Activator = getActivator();
            }
            catch { }

            // Must run before the GetString calls below so the subject and body come from the
            // current user's UI language.
            RentaZoResourceManager.InitForFixedLangMode(
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage
            );

            string errorMessage;
            // The body resource is used as a format string with Environment.MachineName as {0},
            // identifying which server has the update.
            bool result = Bridarix.Utils.Email.EmailSender.SendEmail(
                TSAutoUpdateConfig.Instance.EmailNotificationSettings,
                TSAutoUpdateConfig.Instance.EmailAddress,
                RentaZoResourceManager.Instance.GetString("TerminalServer.AutoUpdate.UpdateAvalableEmail.Subject"),
                String.Format(RentaZoResourceManager.Instance.GetString("TerminalServer.AutoUpdate.UpdateAvalableEmail.Body"), Environment.MachineName),
                "",
                out errorMessage
            );

            if (!result)
            {
                EventLog eventLog = new EventLog();
                eventLog.Source = "rentaZo";
                // A null errorMessage is replaced with "unknown reason" so the entry always states
                // a cause.
                eventLog.WriteEntry(String.Format("rentaZo auto-update email notification failed: {0}.", errorMessage ?? "unknown reason"), EventLogEntryType.Error);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Asks running clients to shut down, waits for them, then runs the client with /tsupdate
        /// and checks its result; returns 0 on success, -1 on timeout or a non-zero exit code.
        /// </summary>
        private static int doAutoUpdate(string fingerprint)
        {
            bool cantlock;
            // The named lock lives for the whole using block, so it is disposed on every path out,
            // including each early -1 return.
            using (NamedSystemLock clientLock = NamedSystemLock.CreateNoAcquire("RentaZoClientNotAllowedToStart", out cantlock))
            {
                // Signal running rentaZo clients to shutdown if it looks like they are running.
                if (NamedSystemLock.ExistsWithName(Common.Application.AppMutexNames.RentaZoClientRunning))
                {
                    // Setting this named event is how running clients are asked to shut down; the
                    // wait loop below only observes the running-client mutex.
                    NamedSystemEvent shutdownEvent = new NamedSystemEvent(NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(Common.Application.AppMutexNames.RentaZoClientShouldShutDown), true);
                    shutdownEvent.Set();

                    // Wait for rentaZo to shutdown.
                    #region Cancel on Timeout

                    DateTime timeoutTime = DateTime.Now + TimeSpan.FromMinutes(3.0);
                    // The loop sleeps 20 s before each check, so even immediate shutdown costs 20
                    // s. With a 3-minute deadline, checks fall at about 20, 40 … 180, 200 s, and
                    // failure is declared at about 200 s at the latest.
                    while (true)
                    {
                        Thread.Sleep(20000);
                        if (NamedSystemLock.ExistsWithName(Common.Application.AppMutexNames.RentaZoClientRunning))
                        {
                            // The deadline is tested only while the mutex still exists, so clients
                            // that are gone by the final poll still count as a success.
                            if (DateTime.Now > timeoutTime)
                            {
                                EventLog eventLog = new EventLog();
                                eventLog.Source = "rentaZo";
                                eventLog.WriteEntry("rentaZo auto-update failed; running rentaZo instances did not exit for update.", EventLogEntryType.Error);
                                return -1;
                            }

                            continue;
                        }

                        break;
                    }
                    #endregion Cancel on Timeout
                }

                string pathToAUExecutable = Path.Combine(
                    Common.Application.InstallationDirectory.Get(),
                    "RentaZo.AutoUpdate.exe"
                );

                // Start up update process
                Process proc = Process.Start(new ProcessStartInfo(
                    pathToAUExecutable,
                    "/tsupdate " + fingerprint
                ));

                // Dont wait for exit forever, abort after a while. (Update timeout is 15 minutes)
                if (!proc.WaitForExit((int)TimeSpan.FromMinutes(15).TotalMilliseconds))
                {
                    // First try to kill since untimely return may cause a rentaZo session to open up.
                    try
                    {
                        // Kill exceptions are swallowed for the same reason as in Main, so the
                        // timeout entry is still written.
                        proc.Kill();
                    }
                    catch { }

                    // The update run is allowed 900000 ms (15 minutes) before being treated as
                    // timed out.
                    EventLog eventLog = new EventLog();
                    eventLog.Source = "rentaZo";
                    eventLog.WriteEntry("rentaZo auto-update failed; update timeout occurred.", EventLogEntryType.Error);
                    return -1;
                }

                if (proc.ExitCode != 0)
                {
                    EventLog eventLog = new EventLog();
                    eventLog.Source = "rentaZo";
                    // The exit code is included in the entry because it is the only detail of the
                    // client's failure available here.
                    eventLog.WriteEntry(String.Format("rentaZo auto-update failed; update process exited with code {0}.", proc.ExitCode), EventLogEntryType.Error);
                    return -1;
                }

                // The success entry is written while the lock is still held, after the client
                // exited with code 0.
                EventLog eventLog2 = new EventLog();
                eventLog2.Source = "rentaZo";
                eventLog2.WriteEntry("rentaZo auto-update completed succesfully and installed a new version.", EventLogEntryType.Information);
            }

            return 0;
        }

        #endregion Do Auto-Update or Notification

        #region 32/64 Related Helpers

        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process; this reflects the process bitness, not the
        /// operating system's.
        /// </summary>
        private static bool isProcess64Bit()
        {
            return IntPtr.Size == 8;
        }

        #endregion 32/64 Related Helpers

        /// <summary>
        /// Returns the activator's serial fingerprint, or "" if loading the activator or reading
        /// serial info throws; the activator is disposed either way.
        /// </summary>
        private static string getFingerprint()
        {
            string fingerprint = "";
            try
            {
                using (IActivator activator = getActivator())
                {
                    SerialNumber sn = new SerialNumber();
                    activator.GetSerialInfo(sn);
                    fingerprint = sn.Fingerprint;
                }
            }
            catch
            {
                // Ignore id errors.
            }

            return fingerprint;
        }

        /// <summary>
        /// Creates the proper activator based on application bitness.
        /// </summary>
        private static IActivator getActivator()
        {
            // The activator DLL is looked up in an x64\ or x86\ folder beside this executable,
            // matching the running process's bitness.
            string executingAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string path;
            if (isProcess64Bit())
            {
                path = "x64\\";
            }
            else
            {
                path = "x86\\";
            }

            executingAssemblyPath = Path.Combine(executingAssemblyPath, path);

            // LoadFile loads from this exact path; a missing or wrong-bitness file throws, and
            // each caller catches that.
            Assembly activatorAssembly = Assembly.LoadFile(Path.Combine(executingAssemblyPath, "RentaZo.Collector.dll"));
            Type activatorType = activatorAssembly.GetType("RentaZo.Activator.Activator");
            // The type must have a constructor taking ProductGroups; it is built with
            // ProductGroups.Collector. The caller owns the returned IActivator.
            return (IActivator)ConstructionHelper.ConstructObject(activatorType, new Type[] { typeof(ProductGroups) }, new object[] { ProductGroups.Collector });
        }
    }
}
