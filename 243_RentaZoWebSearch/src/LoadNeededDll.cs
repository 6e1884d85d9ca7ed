/*
 * Loads assemblies the runtime cannot locate from an "x64" or "x86" subfolder of the application
 * base directory, chosen by the process bitness. An instance stores a name prefix, and Resolver,
 * which fits the AssemblyResolve handler signature, acts only on requests whose name starts with
 * it.
 */
using System;
using System.Reflection;
using System.IO;

namespace RentaZo.WebSearch
{
    internal class LoadNeededDll
    {
        string nameStartsWith;

        public string NameStartsWith
        {
            get { return nameStartsWith; }
            set { nameStartsWith = value; }
        }

        public LoadNeededDll(string startsWith)
        {
            nameStartsWith = startsWith;
        }

        public Assembly Resolver(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith(nameStartsWith))
            {
                string assemblyName = args.Name.Split(new char[] { ',' }, 2)[0] + ".dll";
                string arch = Environment.Is64BitProcess ? "x64" : "x86";
                string assemblyPath =
                    Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, arch, assemblyName);
                // A missing file yields null, as does a non-matching name, so the request is left
                // unresolved by this handler.
                if (!File.Exists(assemblyPath))
                {
                    return null;
                }
                Assembly assembly = Assembly.LoadFile(assemblyPath);
                return assembly;
            }
            return null;
        }
    }
}
