/*
 * Singleton that loads every DLL in a directory and creates and initializes one module per module
 * attribute on each assembly. Assemblies exporting a type that implements the IPluginDirector
 * interface need a base64 RSA signature file beside them, checked against a public key embedded in
 * this assembly; other assemblies load unchecked. Modules and their descriptors are kept in two
 * parallel lists, which UnregisterAndCleanupModules empties. ServerModuleManager also uses the
 * static check and creation helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using RentaZo.Common.Interfaces;

namespace RentaZo.Framework
{
	/// <summary>
	/// This class is responsible for loading and unloading the modules.
	/// </summary>
	public class ModuleManager
	{
		private static ModuleManager theInstance = new ModuleManager();

		public static ModuleManager Instance
		{
			get {return theInstance;}
		}

        /// <summary>
        /// This list is kept index-aligned with moduleInfos. Both are appended together, only after
        /// a module initializes, and GetModules relies on modules[i] matching moduleInfos[i].
        /// </summary>
        private List<IModule> modules = new List<IModule>();
        private List<ModuleInfo> moduleInfos = new List<ModuleInfo>();

		private ModuleManager()
		{
		}

		/** This allows the user to load the modules in a given directory */
		public void LoadModules(string moduleDir)
		{
			DirectoryInfo dirInf = new DirectoryInfo(moduleDir);
			if (!dirInf.Exists)
			{
				return;
			}

			// Only the top directory is searched, and files that fail to load are skipped inside
			// loadAssemblyModules.
			FileInfo[] files = dirInf.GetFiles("*.dll");
			foreach (FileInfo finfo in files)
			{
				loadAssemblyModules(finfo.FullName);
			}
		}

		public void UnregisterAndCleanupModules()
		{
			// Cleanup runs in load order, and the lists are cleared only afterwards, so an
			// exception from one module's Cleanup leaves both lists untouched.
			foreach (IModule module in modules)
			{
				module.Cleanup();
			}
            modules.Clear();
            moduleInfos.Clear();
		}

        public bool ModuleExists(string moduleClassName)
        {
            bool result = false;
            foreach (ModuleInfo mi in moduleInfos)
            {
                if (mi.ModuleClassName == moduleClassName)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// A null name returns every loaded module; otherwise only modules with that exact class
        /// name are returned. The result is a new list, so later loads do not change it.
        /// </summary>
        public IEnumerable<object> GetModules(string moduleClassName)
		{
            List<object> result = new List<object>();
            for (int idx = 0; idx < modules.Count; ++idx)
            {
                if (moduleClassName == null || moduleInfos[idx].ModuleClassName == moduleClassName)
                {
                    result.Add(modules[idx]);
                }
            }
            return result;
		}

        /// <summary>
        /// Returns true if any exported type implements an interface with that full name.
        /// GetExportedTypes can throw, and both callers catch that.
        /// </summary>
        internal static bool IsMTAddin(Assembly assembly)
        {
            Type[] types = assembly.GetExportedTypes();
            foreach (Type type in types)
            {
                Type mtInterface = type.GetInterface("RentaZo.MTInterfaces.IPluginDirector");
                if (mtInterface != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The signature file sits beside the assembly with its extension swapped: C:\mods\Foo.dll
        /// gives C:\mods\Foo.kgsign, or C:\mods\Foo.skgsign when useServerKey is true. A missing
        /// file, or any read, decode or verify failure, yields false rather than an exception.
        /// </summary>
        internal static bool IsAddinSigned(string assemblyPath, Assembly assembly, bool useServerKey)
        {
            //get the need signature dll path
            string dllPath = Path.GetFullPath(
                Path.Combine(Path.GetDirectoryName(assemblyPath), Path.GetFileNameWithoutExtension(assemblyPath)));
            if (!useServerKey)
            {
                dllPath += ".kgsign";
            }
            else
            {
                dllPath += ".skgsign";
            }

            if (!File.Exists(dllPath))
            {
                return false;
            }

            string signatureString = null;
            try
            {
                using (StreamReader reader = new StreamReader(dllPath))
                {
                    signatureString = reader.ReadToEnd();
                }
            }
            catch
            {
                return false;
            }

            byte[] signatureArray = null;
            try
            {
                signatureArray = Convert.FromBase64String(signatureString);
            }
            catch
            {
                return false;
            }

            bool isValid = false;
            byte[] addinData = null;
            try
            {
                // The whole assembly file is hashed, so any change to its bytes after signing
                // makes verification fail.
                addinData = File.ReadAllBytes(assemblyPath);
            }
            catch (System.Exception)
            {
                return false;
            }
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            //Get the key from the embedded public key resource
            try
            {
                Assembly theExecutingAssembly = Assembly.GetExecutingAssembly();
                Stream strm;
                if (useServerKey)
                {
                    strm = theExecutingAssembly.GetManifestResourceStream("RentaZo.Framework.Modules.RentaZoServerMTAddinPublicKey.xml");
                }
                else
                {
                    strm = theExecutingAssembly.GetManifestResourceStream("RentaZo.Framework.Modules.MemoQMTAddinPublicKey.xml");
                }
                string publicKey = new StreamReader(strm).ReadToEnd();
                provider.FromXmlString(publicKey);
                
                SHA1Managed sha1Hash = new SHA1Managed();
                byte[] hashBytes = null;
                try
                {
                    hashBytes = sha1Hash.ComputeHash(addinData);
                    // This checks an RSA signature over the SHA-1 hash of the file bytes; the OID
                    // tells VerifyHash which hash produced hashBytes.
                    isValid = provider.VerifyHash(hashBytes, CryptoConfig.MapNameToOID("SHA1"), signatureArray);
                }
                catch
                {
                    return false;
                }
            }
            finally
            {
                // This runs on every path, including the early return in the inner catch, so the
                // key provider is released.
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

            if (!isValid)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Failures to load the assembly, inspect its types or verify a required signature skip the
        /// file silently. Only module creation errors reach the exception handler.
        /// </summary>
        private void loadAssemblyModules(string assemblyPath)
        {
            Assembly assembly;
            try
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }
            catch
            {
                return;
            }

            bool isMTAddin;
            try
            {
                isMTAddin = IsMTAddin(assembly);
            }
            catch
            {
                return;
            }

            // Only addin assemblies are checked, and they are checked against the client key
            // (useServerKey false).
            if (isMTAddin)
            {
                if (!IsAddinSigned(assemblyPath, assembly, false))
                {
                    return;
                }
            }

            // ModuleAttribute allows multiple instances per assembly, so one DLL can contribute
            // several modules, each created and initialized in turn.
            foreach (Attribute attr in assembly.GetCustomAttributes(true))
            {
                ModuleAttribute moduleAttribute = attr as ModuleAttribute;

                if (moduleAttribute != null)
                {
                    try
                    {
                        ModuleInfo moduleInfo = null;
                        moduleInfo = new ModuleInfo(moduleAttribute.ClassName, assemblyPath, assembly);
                        IModule module = CreateModule(moduleInfo);
                        // Initialize runs before the module is recorded, so a module that throws
                        // here is neither listed nor cleaned up later.
                        module.Initialize();
                        modules.Add(module);
                        moduleInfos.Add(moduleInfo);
                    }
                    catch (System.Exception e)
                    {
                        // The global exception handler must be set beforehand. If it is null, the
                        // resulting exception leaves this method and stops the remaining files
                        // from loading.
                        GlobalServiceManager.Instance.BaseServices.ExceptionHandler.
                            ProcessException(e, "ModuleManager.ModuleLoadFailed");
                    }
                }
            }
        }

        /// <summary>
        /// The type is created through its default constructor and must be named by its full,
        /// case-sensitive name. For an unknown name CreateInstance returns null, which becomes an
        /// ApplicationException here.
        /// </summary>
        internal static IModule CreateModule(ModuleInfo moduleInfo)
        {
            if (moduleInfo.Assembly == null)
            {
                throw new System.ArgumentException("moduleInfo.Assembly can not be null.");
            }

            object module = moduleInfo.Assembly.CreateInstance(moduleInfo.ModuleClassName);

            if (module == null)
            {
                throw new System.ApplicationException("The module class could not be created!");
            }

            IModule createdModule = module as IModule;

            if (createdModule == null)
            {
                throw new System.ApplicationException("The loaded module does not implement the IModule interface.");
            }

            return createdModule;
        }
	}
}
