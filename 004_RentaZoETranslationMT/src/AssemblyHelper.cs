/*
 * Loads each embedded resource whose name starts with the Selenium prefix into the current
 * AppDomain and caches it by simple assembly name, then serves assembly-resolve requests from that
 * cache. The resolve handler returns only assemblies DllLoader has already cached, and null
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RentaZo.ETranslationMT
{
    public static class AssemblyHelper {

        public static Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>();

        public static void DllLoader()
        {
            // Once anything is cached, further calls do nothing.
            if (LoadedAssemblies.Count > 0) return;
            var resNames =
                Assembly.GetExecutingAssembly().
                         GetManifestResourceNames().
                         Where(a => a.StartsWith("RentaZo.ETranslationMT.Selenium")).
                         ToList();
            int counter = 0;
            int failures = 0;
            // Resources that fail are retried round-robin; the loop stops when all are loaded or
            // failures exceed the remaining count. For example, with 3 left, the 4th failure in a
            // row ends it.
            while (resNames.Count > 0 && failures <= resNames.Count)
            {
                // counter starts with 0. If is is greater than the number of resources (= resNames.Count - 1), it starts from the beginning
                if (counter > resNames.Count - 1) counter = 0;
                string res = resNames[counter];
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(res))
                {
                    if (stream == null) break;
                    var assemblyData = new byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    try {
                        var asmbl = AppDomain.CurrentDomain.Load(assemblyData);
                        // A duplicate simple name makes Add throw, which counts as a failure.
                        LoadedAssemblies.Add(asmbl.GetName().Name, asmbl);
                        resNames.Remove(res);
                        failures = 0;
                    }
                    catch { failures++; } // Probably is not a valid .Net dll.
                    counter++;
                }
            }
        }

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Keying on the simple name matches any version or culture asked for.
            var simpleName = new AssemblyName(args.Name).Name;
            if (LoadedAssemblies.ContainsKey(simpleName))
                return LoadedAssemblies[simpleName];
			return null;
        }

    }
}
