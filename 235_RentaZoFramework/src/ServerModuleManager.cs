/*
 * Singleton that loads at most one server module. From a directory's DLLs it picks the single
 * addin assembly signed with the server key, then creates and initializes the module named by that
 * assembly's module attribute. It reuses ModuleManager's check and creation helpers. The module
 * and its descriptor are held in fields: GetModule returns the module or null, and
 * UnregisterAndCleanupModules calls its Cleanup.
 */
using System;
using System.IO;
using System.Reflection;

using RentaZo.Common.Interfaces;

namespace RentaZo.Framework
{
    public class ServerModuleManager
    {
        private static ServerModuleManager theInstance = new ServerModuleManager();

        private IModule module;
        private ModuleInfo moduleInfo;

        public static ServerModuleManager Instance
        {
            get
            {
                return theInstance;
            }
        }

        private ServerModuleManager()
        {
        }

        public void LoadModule(string moduleDir)
        {
            DirectoryInfo dirInf = new DirectoryInfo(moduleDir);
            if (!dirInf.Exists)
            {
                return;
            }

            FileInfo[] files = dirInf.GetFiles("*.dll");

            // A null or empty name means no unique signed addin was found, and nothing is loaded.
            string dllName = this.getSignedDllName(files);

            if (!string.IsNullOrEmpty(dllName))
            {
                this.loadAssemblyModule(dllName);
            }

        }

        public void UnregisterAndCleanupModules()
        {
            // Does nothing if no module was loaded.
            if (module != null)
            {
                module.Cleanup();
            }
        }

        /// <summary>
        /// Null until a module has loaded successfully.
        /// </summary>
        public object GetModule()
        {
            return module;
        }

        /// <summary>
        /// Returns a path only when exactly one file is a signed addin. Zero matches, a second
        /// match or any failure while checking types returns null.
        /// </summary>
        private string getSignedDllName(FileInfo[] files)
        {
            string result = null;

            foreach (FileInfo finfo in files)
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(finfo.FullName);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                bool isMTAddin;
                try
                {
                    isMTAddin = ModuleManager.IsMTAddin(assembly);
                }
                catch
                {
                    return null;
                }

                if (isMTAddin &&
                    ModuleManager.IsAddinSigned(finfo.FullName, assembly, true))
                {
                    if (result == null)
                    {
                        result = finfo.FullName;
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each successful module attribute overwrites the fields, so with several attributes the
        /// last one created wins. Creation errors go to the global exception handler.
        /// </summary>
        private void loadAssemblyModule(string assemblyPath)
        {
            Assembly assembly = Assembly.LoadFrom(assemblyPath);

            foreach (Attribute attr in assembly.GetCustomAttributes(true))
            {
                ModuleAttribute moduleAttribute = attr as ModuleAttribute;

                if (moduleAttribute != null)
                {
                    try
                    {
                        ModuleInfo moduleInfo = null;
                        moduleInfo = new ModuleInfo(moduleAttribute.ClassName, assemblyPath, assembly);
                        IModule created = ModuleManager.CreateModule(moduleInfo);
                        created.Initialize();
                        this.module = created;
                        this.moduleInfo = moduleInfo;
                    }
                    catch (System.Exception e)
                    {
                        GlobalServiceManager.Instance.BaseServices.ExceptionHandler.
                            ProcessException(e, "ModuleManager.ModuleLoadFailed");
                    }
                }
            }
        }
    }
}
