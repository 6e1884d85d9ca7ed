/*
 * Prepares native and managed loading for one of two hard-wired products. It first preloads
 * ucrtbase.dll from a bitness folder. It then records the assembly name prefixes it serves and,
 * optionally, hooks AppDomain.AssemblyResolve. When the runtime cannot find an assembly,
 * OnAssemblyResolve matches the requested name against those prefixes. It probes the base
 * directory's x86\ or x64\ subfolder, then the product's probe paths, then a Collector.Site file
 * as a fallback. All state is static. Each InitForProduct call appends more names, and only the CP
 * branch sets probePaths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Bridarix.Utils.Application
{
    public enum HardWiredProduct
    {
        RentaZo,
        CP
    };

	public static class AssemblyLoader64
	{
		/// <summary>
		/// The BOOL result is ignored by the only caller, so a failed preload passes silently.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern bool LoadLibraryA(string hModule);

		private static List<string> dllNames = new List<string>();
		private static string[] probePaths;
		/// <summary>
		/// Null means the directory of the executing assembly is used as the base for probing.
		/// </summary>
		private static string basePath = null;

        public static void InitForProduct(HardWiredProduct hwp, bool handleAssemblyResolve = true, string basePath = null)
        {
            AssemblyLoader64.basePath = basePath;
            string prodRelPath = hwp == HardWiredProduct.CP ? "Connectors" : "";

            string bitProcessRelDir = @"x86\";
            if (Is64BitOS.IsProcess64Bit)
                bitProcessRelDir = @"x64\";

            LoadLibraryA(Path.Combine(prodRelPath, bitProcessRelDir, "ucrtbase.dll"));

            // Entries are prefixes matched against requested display names, not exact file names.
            switch (hwp)
            {
                case HardWiredProduct.RentaZo:
                    dllNames.Add("RentaZo.Collector");
                    dllNames.Add("RentaZo.ActivatorServer");
                    dllNames.Add("RentaZo.TMEngineWrapper");
                    dllNames.Add("RentaZo.Indexer");
                    dllNames.Add("RentaZo.TBEngineWrapper");
                    dllNames.Add("System.Data.SQLite");
                    dllNames.Add("System.Data.SqlServerCe");
                    dllNames.Add("RentaZo.DocConverters.BinaryResourceConverterWrapper");
                    break;
                case HardWiredProduct.CP:
                    dllNames.Add("RentaZo.CP.Collector");
                    dllNames.Add("System.Data.SqlServerCe");
                    dllNames.Add("SharpSvn");
                    dllNames.Add("msvcr100");
                    // Only CP gets an extra probe folder, searched after the plain bitness folder.
                    probePaths = new[] { "Connectors" };
                    break;
                default:
                    throw new NotImplementedException("Product " + hwp.ToString() + " not handled yet");
            }

			// Callers that pass false must subscribe OnAssemblyResolve themselves, and calling
			// with true twice subscribes the handler twice.
			if (handleAssemblyResolve)
				AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
		}

		public static Assembly OnAssemblyResolve(Object sender, ResolveEventArgs args)
		{
			string assemblyName = null;
			foreach (string name in dllNames)
			{
				// Matching is a case-insensitive prefix test against the full display name, so
				// "RentaZo.Collector, Version=…" matches "RentaZo.Collector"; the first matching
				// entry in list order wins.
				if (args.Name.StartsWith(name, StringComparison.InvariantCultureIgnoreCase))
				{
					assemblyName = name;
					break;
				}
			}
			// Returning null leaves assemblies this loader does not serve to other handlers or to
			// the runtime's failure path.
			if (assemblyName == null)
				return null;

			string bitProcessRelDir = @"x86\";
			if (Is64BitOS.IsProcess64Bit)
				bitProcessRelDir = @"x64\";
			Assembly result = tryLoadFromDir(bitProcessRelDir, assemblyName);
			if (result != null)
				return result;

			if (probePaths != null)
			{
				foreach (string probePath in probePaths)
				{
					// For CP in a 64-bit process this probes base\Connectors\x64\<name>.DLL.
					result = tryLoadFromDir(Path.Combine(probePath, bitProcessRelDir), assemblyName);
					if (result != null)
						return result;
				}
			}

			// Only RentaZo.Collector has a fallback, to RentaZo.Collector.Site.DLL in the bitness
			// folder.
			if (result == null && assemblyName == "RentaZo.Collector")
			{
				string pluginBasePath = basePath;
				if (pluginBasePath == null)
					pluginBasePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				assemblyName += ".Site";
				// For example base\x64\RentaZo.Collector.Site.DLL; unlike tryLoadFromDir, no
				// exception is caught here, so a load failure escapes from the resolve handler.
				string rentaZoCollectorSiteDllPath = Path.Combine(pluginBasePath, bitProcessRelDir + assemblyName + ".DLL");
				if (File.Exists(rentaZoCollectorSiteDllPath))
				{
					result = Assembly.LoadFile(rentaZoCollectorSiteDllPath);
				}
			}
			return result;
		}

		private static Assembly tryLoadFromDir(string relFolder, string assemblyName)
		{
			// The folder and file name are joined by string concatenation, so relFolder must end
			// in a backslash, as every caller's does.
			string path = Path.Combine(basePath ?? System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), relFolder + assemblyName + ".DLL");
			Assembly assembly = null;
			try
			{
				if (File.Exists(path))
				{
					// Assembly.LoadFile loads exactly this file, without probing; only
					// FileNotFoundException is swallowed, and other load errors propagate.
					assembly = Assembly.LoadFile(path);
				}
			}
			catch (FileNotFoundException)
			{
			}
			return assembly;
		}
	}
}
