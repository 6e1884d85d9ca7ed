/*
 * Loads assemblies embedded as manifest resources under a fixed name prefix into the current
 * AppDomain and serves them back when the runtime asks to resolve an assembly. DllLoader fills the
 * shared LoadedAssemblies dictionary, keyed by simple assembly name. CurrentDomain_AssemblyResolve
 * only reads it, so it can only find assemblies once DllLoader has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RentaZo.GoogleAdvancedMT
{
    public static class AuthenticationHelper
    {
        public static Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>();

        public static void DllLoader()
        {
            // The early return makes loading happen once, but only if at least one assembly
            // loaded; an empty dictionary lets a later call try again.
            if (LoadedAssemblies.Count > 0)
            {
                return;
            }

            List<string> assemblyRelativePaths = Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(a => a.StartsWith("RentaZo.GoogleAdvancedMT.FixedAssemblies")).ToList();

            int i = 0;
            int failures = 0;
            // Failed loads are retried in turn until every resource has loaded or a full pass loads
            // none, so the final load order follows whichever loads succeed.
            while (assemblyRelativePaths.Count > 0)
            {
                if (i > assemblyRelativePaths.Count - 1)
                {
                    i = 0;
                }

                string assemblyRelativePath = assemblyRelativePaths[i];

                if (assemblyRelativePath == null)
                {
                    continue;
                }

                using (Stream steam = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyRelativePath))
                {
                    if (steam == null)
                    {
                        // A missing stream ends all loading, so any remaining resources are left
                        // unloaded.
                        break;
                    }

                    byte[] assemblyData = new byte[steam.Length];
                    steam.Read(assemblyData, 0, assemblyData.Length);

                    try
                    {
                        var a = AppDomain.CurrentDomain.Load(assemblyData);


                        // A second assembly with the same simple name makes Add throw, and the
                        // catch counts that as a failure.
                        LoadedAssemblies.Add(a.GetName().Name, a);

                        // Removing the entry shifts the next one into index i, so i stays put.
                        assemblyRelativePaths.Remove(assemblyRelativePath);
                        failures = 0;
                        continue;
                    }
                    catch
                    {
                        failures++;
                        // The failure count reaches the list size only after every remaining
                        // resource has failed once in a row.
                        if (failures >= assemblyRelativePaths.Count)
                        {
                            break;
                        }

                        if (i < assemblyRelativePaths.Count - 1)
                        {
                            i++;
                        }
                        else
                        {
                            i = 0;
                        }
                    }
                }
            }
        }

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Matching uses the simple name only, so version, culture and public key are ignored;
            // returning null lets normal resolution fail as it would without this handler.
            if (LoadedAssemblies.ContainsKey(new AssemblyName(args.Name).Name))
            {
                return LoadedAssemblies[new AssemblyName(args.Name).Name];
            }
            else
            {
                return null;
            }
        }
    }
}
