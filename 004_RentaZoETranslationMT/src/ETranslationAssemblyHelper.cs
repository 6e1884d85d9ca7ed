/*
 * Resolves assembly load requests for the current application domain. It first reuses an assembly
 * that is already cached or loaded, and otherwise loads one embedded as a resource in a configured
 * container assembly. DllLoader must run first to set the container and the skip list; until then,
 * any request not already loaded returns null. Both methods share static state under one lock, and
 * each resolved assembly is cached by its short name, so later requests return the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RentaZo.ETranslationMT
{
    public class ETranslationAssemblyHelper
    {
        /// <summary>
        /// Holds full resource names, not assembly names, because it is matched against the
        /// resource name built below.
        /// </summary>
        private static HashSet<string> embeddedResourcesToSkip;        
        private static Assembly assemblyContainingEmbeddedAssemblies;
        /// <summary>
        /// Keyed by short assembly name, with the dictionary's default ordinal, case-sensitive
        /// comparison.
        /// </summary>
        private static readonly Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>();
        private static readonly object LoadLock = new object();

        /// <summary>
        /// Sets up the helper to find and load embedded resources directly on incoming requests.
        /// </summary>
        public static void DllLoader(HashSet<string> knownAssembliesToSkipWhileLoading, Assembly assemblyContainingAssembliesToLoad)
        {
            lock (LoadLock)
            {
                embeddedResourcesToSkip = knownAssembliesToSkipWhileLoading;
                assemblyContainingEmbeddedAssemblies = assemblyContainingAssembliesToLoad;
            }
        }

        /// <summary>
        /// Finds and loads the embedded resource of the given assembly name
        /// </summary>
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name).Name;
            lock (LoadLock)
            {
                if (LoadedAssemblies.ContainsKey(assemblyName))
                    return LoadedAssemblies[assemblyName];
                var alreadyLoaded = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a =>
                        !a.IsDynamic &&
                        string.Equals(a.GetName().Name, assemblyName, System.StringComparison.OrdinalIgnoreCase));
                if (alreadyLoaded != null)
                {
                    LoadedAssemblies.Add(assemblyName, alreadyLoaded);
                    return alreadyLoaded;
                }

                var containerAssembly = assemblyContainingEmbeddedAssemblies;
                if (containerAssembly == null)
                {
                    return null;
                }
                // For container "Host" and a request for "Foo", the resource looked up is
                // "Host.Foo.dll".
                var resourceName = $"{containerAssembly.GetName().Name}.{assemblyName}.dll";

                if (embeddedResourcesToSkip != null && embeddedResourcesToSkip.Contains(resourceName))
                {
                    return null;
                }

                using (var stream = containerAssembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                        return null;
                    using (var memoryStream = new MemoryStream())
                    {
                        stream.CopyTo(memoryStream);
                        var loaded = AppDomain.CurrentDomain.Load(memoryStream.ToArray());
                        LoadedAssemblies.Add(assemblyName, loaded);
                        return loaded;
                    }
                }
            }
        }
    }
}
