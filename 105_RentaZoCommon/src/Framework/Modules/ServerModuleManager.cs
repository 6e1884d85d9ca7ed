using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using Bridarix.Utils.Application;

namespace RentaZo.Framework.Legacy
{
	/// <summary>
	/// This attribute declares fields of an assembly that load a modul at server startup.
	/// </summary>
	[AttributeUsage( AttributeTargets.Assembly, AllowMultiple = true, Inherited = false )]
	public class ModuleAttribute : Attribute
	{
		/// <summary>
		/// The name of the module
		/// </summary>
		protected string moduleName;

		/// <summary>
		/// The class name of the module to load
		/// </summary>
		protected string className;

		/// <summary>
		/// Gets or sets the name of the module
		/// </summary>
		/// <value>The name of the module.</value>
		public string ModuleName
		{
			get
			{
				return moduleName;
			}
			set
			{
				moduleName = value;
			}
		}

		/// <summary>
		/// Gets or sets the class name of the module to load
		/// </summary>
		/// <value>The name of the class.</value>
		public string ClassName
		{
			get
			{
				return className;
			}
			set
			{
				className = value;
			}
		}
	}

	/// <summary>
	/// The ServerModuleManager provides easy access to the server loading in-house created modules
	/// </summary>
	public class ServerModuleManager
	{
		#region Private members
		/// <summary>
		/// the instance
		/// </summary>
		static ServerModuleManager theInstance;
		#endregion

		#region Private constructor

		/// <summary>
		/// Private constructor, must use public static methods to create this singleton instance
		/// </summary>
		private ServerModuleManager()
		{
		}
		#endregion

		#region Public members

		/// <summary>
		/// Unique instance of this manager
		/// </summary>
		public static ServerModuleManager Instance
		{
			get
			{
				return theInstance;
			}
		}
		#endregion

		static ServerModuleManager()
		{
			theInstance = new ServerModuleManager();
		}

		/// <summary>
		/// the IModule instance for this application
		/// </summary>
		private IModule module;
		/// <summary>
		/// Module info
		/// </summary>
		ModuleInfo moduleInfo;

		/// <summary>
		/// Load modules from the specified directory
		/// </summary>
		/// <param name="moduleDir">the directory</param>
		public void LoadModule(string moduleDir)
		{
			DirectoryInfo shlDir = new DirectoryInfo(moduleDir);
			if (!shlDir.Exists)
				return;
			
			FileInfo[] files = shlDir.GetFiles("*.dll");
			string path = getSignedDllName(files);
			if (!string.IsNullOrEmpty(path))
				loadAssemblyModule(path);			
		}

		/// <summary>
		/// Cleanup the loaded modules
		/// </summary>
		public void UnregisterAndCleanupModules()
		{
			// Does nothing when no module was loaded. The module reference is kept after cleanup.
			if (module != null)
			{
				module.Cleanup();
			}
		}

		/// <summary>
		/// Get the module
		/// </summary>
		/// <returns>The module as an object</returns>
		public object GetModule()
		{
			return module;
		}

		/// <summary>
		/// Returns a path only when exactly one activated, signed add-in is found. Zero or two or
		/// more give null, and so does an exception while testing whether a file is an add-in.
		/// </summary>
		private string getSignedDllName(FileInfo[] files)
		{
			//Now lets see which dls are valid addins
			string name = null;
			foreach (FileInfo aFile in files)
			{
				// Every dll in the folder is loaded into the process here, even those later
				// rejected.
				Assembly assembly;
				try
				{
					assembly = Assembly.LoadFrom(aFile.FullName);
				}
				catch (BadImageFormatException)
				{
					continue;
				}
				try
				{
					if (!ModuleManager.IsMTAddin(assembly))
						continue;
				}
				catch
				{
					return null;
				}

				if ((isActivated(assembly)) &&
					(ModuleManager.IsAddinSigned(aFile.FullName, assembly, true)))
				{
					// now check if we have chosen a name
					if (name == null) // acceptable
						name = aFile.FullName;

					else 
						return null; // more than one valid dll, it will not be loaded!
				}
			}

			return name;
		}

		/// <summary>
		/// Only the first ModuleAttribute is consulted. A throwing constructor or activation check
		/// counts as not activated, and an assembly without the attribute is never activated.
		/// </summary>
		private bool isActivated(Assembly assembly)
		{
			foreach (object attribute in assembly.GetCustomAttributes(true))
			{
				ModuleAttribute attr = attribute as ModuleAttribute;
				if (attr != null)
				{
					try
					{
						// A throwaway instance is created just to ask IsActivated; the module
						// loaded later is a separate instance.
						ModuleInfo info = new ModuleInfo(attr.ClassName, "", assembly);
						IModule module = ModuleManager.CreateModule(info);
						return module.IsActivated;
					}
					catch (Exception)
					{
						return false;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// If the assembly carries several ModuleAttributes, each one is created and initialized,
		/// and the last successful one replaces the stored module. Failures are reported, not
		/// thrown.
		/// </summary>
		private void loadAssemblyModule(string assemblyPath)
		{
			Assembly addinAssembly = Assembly.LoadFrom(assemblyPath);
			foreach (object attribute in addinAssembly.GetCustomAttributes(true))
			{
				ModuleAttribute attr = attribute as ModuleAttribute;
				if (attr != null)
				{
					try
					{
						ModuleInfo info = null;

						info = new ModuleInfo(attr.ClassName, assemblyPath, addinAssembly);
						IModule created = ModuleManager.CreateModule(info);
						created.Initialize();
						module = created;
						moduleInfo = info;
					}
					catch (Exception e)
					{
						ExceptionHandler.Instance.ProcessException(e, "ModuleManager.ModuleLoadFailed", true);
					}
				}
			}
		}
	}
}
