using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using RentaZo.Common.Framework;

namespace RentaZo.DocConverterFramework.Sdk
{
    public abstract class OfficeApplicationPool
    {
        /// <summary>
        /// Maps process ids the pool started to the time they were detected as new.
        /// </summary>
        protected ConcurrentDictionary<int, DateTime> officeProcesses = new ConcurrentDictionary<int, DateTime>();
        protected string executableName;

        protected abstract object createOfficeApplicationClass();
        private readonly object syncRoot = new object();

        protected OfficeApplicationPool(string officeAppExecutableName)
        {
            // The name is compared with ProcessName, which has no ".exe" suffix, both here and in
            // GetProcessesByName.
            executableName = officeAppExecutableName;

            // Shutdown of RentaZo will be in any case before MOSD or DE plugin.
            // ApplicationExit is raised but never reached at least in Word due to synchronous invocation.
            if (GlobalServiceManager.Instance.BaseServices.Application != null)
                GlobalServiceManager.Instance.BaseServices.Application.ApplicationShutdown
                    += Application_ApplicationShutdown;
        }

        private void Application_ApplicationShutdown()
        {
            // Only processes this pool recorded are killed, and only if they still run under the
            // same executable name.
            foreach (var kvp in officeProcesses)
            {
                Process process;
                try
                {
                    process = Process.GetProcessById(kvp.Key);
                }
                catch (ArgumentException)
                {
                    // Such process not running.
                    continue;
                }

                string name;
                try
                {
                    name = process.ProcessName;
                }
                catch
                {
                    continue; // If we are not able to get the name of the process we can't decide.
                }

                if (string.Equals(name, executableName, StringComparison.OrdinalIgnoreCase))
                {
                    bool startedAfter;
                    try
                    {
                        // A start time no later than the recorded time guards against a reused id
                        // belonging to a newer, unrelated process.
                        startedAfter = process.StartTime <= kvp.Value;
                    }
                    catch
                    {
                        startedAfter = false;
                    }

                    if (startedAfter)
                    {
                        try
                        {
                            process.Kill();
                            // Written at error level so the kill appears in the log whatever the
                            // verbosity.
                            Logger.WriteError("Office process killed due to application shutdown.");
                        }
                        catch (Exception e)
                        {
                            Logger.WriteError("Office process killing due to application shutdown failed: " + e.Message);
                            // Most likely due to missing permissions. It is not our problem.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Obtains an Office application class instance. Should return the same instance for everybody, and not
        /// create a new instance if there's one in use.
        /// </summary>
        /// <returns>An instance of an uninitialized Office application class.</returns>
        public object GetOfficeApplicationClass()
        {
            return GetOfficeApplicationClass(out var startedByPool); // ignored
        }

        /// <summary>
        /// Obtains an Office application class instance plus indicates whether a new Office process has been started or not.
        /// Should return the same instance for everybody, and not create a new instance if there's one in use.
        /// </summary>
        /// <param name="startedByPool">True if a new Office process has been started.</param>
        /// <returns>An instance of an uninitialized Office application class.</returns>
        public object GetOfficeApplicationClass(out bool startedByPool)
        {
            startedByPool = false;

            // The lock keeps two calls from each counting the other's new process as their own.
            lock (syncRoot)
            {
                var previousProcesses = Process.GetProcessesByName(executableName);
                var result = createOfficeApplicationClass();
                var newProcesses = Process.GetProcessesByName(executableName);

                // Any process present after creation but not before is taken as started by this
                // call; only the first one found is recorded.
                foreach (var process in newProcesses)
                {
                    var found = false;
                    foreach (var previous in previousProcesses)
                    {
                        if (process.Id == previous.Id) { found = true; break; }
                    }

                    if (!found)
                    {
                        officeProcesses.TryAdd(process.Id, DateTime.Now);
                        startedByPool = true;
                        break;
                    }
                }

                return result;
            }
        }

    }
}
