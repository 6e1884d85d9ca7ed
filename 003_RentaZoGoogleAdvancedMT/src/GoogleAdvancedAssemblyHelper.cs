/*
 * Answers assembly load requests for the current AppDomain with the signature of an
 * AssemblyResolve handler. DllLoader must be called first to set the assembly that holds embedded
 * DLLs and the resource names to skip. Until then, only assemblies already loaded can be resolved.
 * Each request tries three sources in order: the cache, the assemblies already in the domain, and
 * an embedded resource loaded from its bytes. One lock covers all of this static state.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Google.Apis.Auth.OAuth2;

#endregion

namespace RentaZo.GoogleAdvancedMT
{
    public class GoogleAdvancedAssemblyHelper
    {
        /// <summary>
        /// Keyed by simple assembly name without version or culture, and looked up
        /// case-sensitively, unlike the AppDomain scan below.
        /// </summary>
        private static readonly Dictionary<string, Assembly> LoadedAssemblies = new();
        private static HashSet<string> embeddedResourcesToSkip;
        private static Assembly assemblyContainingEmbeddedAssemblies;
        /// <summary>
        /// Both DllLoader and the resolver hold this lock, so configuration and resolution never
        /// interleave.
        /// </summary>
        private static readonly object LoadLock = new();

        /// <summary>
        /// A later call replaces both values; the skip set must hold full resource names as built
        /// in CurrentDomain_AssemblyResolve.
        /// </summary>
        public static void DllLoader(HashSet<string> knownAssembliesToSkipWhileLoading, Assembly assemblyContainingAssembliesToLoad)
        {
            lock (LoadLock)
            {
                embeddedResourcesToSkip = knownAssembliesToSkipWhileLoading;
                assemblyContainingEmbeddedAssemblies = assemblyContainingAssembliesToLoad;
            }
        }

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only the simple name is kept, so a request for any version is answered by whichever
            // assembly of that name is found.
            string assemblyName = new AssemblyName(args.Name).Name;
            lock (LoadLock)
            {
                if (LoadedAssemblies.ContainsKey(assemblyName))
                {
                    return LoadedAssemblies[assemblyName];
                }
                // An assembly already in the domain with the same simple name, ignoring case, is
                // reused and cached; dynamic assemblies are excluded from the match.
                Assembly alreadyLoadedAssembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => !a.IsDynamic && string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase));

                if (alreadyLoadedAssembly != null)
                {
                    LoadedAssemblies.Add(assemblyName, alreadyLoadedAssembly);
                    return alreadyLoadedAssembly;
                }

                // Returning null tells the runtime this handler could not resolve the request.
                if (assemblyContainingEmbeddedAssemblies == null)
                {
                    return null;
                }

                // Example: container "RentaZo.GoogleAdvancedMT" and requested "Grpc.Core" give
                // "RentaZo.GoogleAdvancedMT.Grpc.Core.dll".
                string resourceName = assemblyContainingEmbeddedAssemblies.GetName().Name + "." + assemblyName + ".dll";
                if (embeddedResourcesToSkip != null)
                {
                    if (embeddedResourcesToSkip.Contains(resourceName))
                    {
                        return null;
                    }
                }

                using Stream stream = assemblyContainingEmbeddedAssemblies.GetManifestResourceStream(resourceName);
                if (stream == null)
                {
                    return null;
                }

                using MemoryStream memoryStream = new();
                // AppDomain.Load takes the raw image bytes, so the resource stream is first copied
                // into memory.
                stream.CopyTo(memoryStream);

                Assembly dynamicallyLoadedAssembly = AppDomain.CurrentDomain.Load(memoryStream.ToArray());
                // Caching here means a later request for the same name returns this instance
                // instead of loading the bytes a second time.
                LoadedAssemblies.Add(assemblyName, dynamicallyLoadedAssembly);
                return dynamicallyLoadedAssembly;

            }
        }
    }
}
