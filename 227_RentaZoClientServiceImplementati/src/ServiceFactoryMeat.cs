/*
 * Sets up assembly resolution and one-time runtime initialization for a client API, then hands out
 * service objects. The static constructor hooks AppDomain.AssemblyResolve and primes the handler
 * for Bridarix.Utils before calling the loader init. Resolution looks in this assembly's folder,
 * then in a DocConverters subfolder as .DLL and then .EXE, and finally delegates to
 * AssemblyLoader64. Results are cached in a shared dictionary under a lock. The instance
 * constructor runs the guarded static setup of TM engine, activation, resources, logging and
 * resource handlers, then rejects editions below Translator before any Create method can be used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Logging;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Common.LightResources.Stopwords;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.ResFx;
using RentaZo.Project;
using RentaZo.Project.ExportPath;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.TranslationEnvironment.NonTranslatable;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.Controls;
using RentaZo.TranslationMemory;
using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using EditionType = RentaZo.Activator.Common.Edition.EditionTypes;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.DocConverterFramework.FontSubstitution;
using RentaZo.TMEngineWrapper;

namespace RentaZo.ClientService.Implementation
{
	/// <summary>
	/// Note: be sure to always create this on STA thread.
	/// </summary>
	public class ServiceFactoryMeat
	{
		/// <summary>
		/// Cache of loaded assemblies keyed by full file path; static, shared by every resolve
		/// call, and accessed only while holding a lock on itself.
		/// </summary>
		private static Dictionary<string, Assembly> loadedAssemblies = new Dictionary<string, Assembly>();
		/// <summary>
		/// Runs last in the static constructor, after the resolve handler is registered, so
		/// assemblies the loader needs can already be found by that handler.
		/// </summary>
		private static void doInit()
		{
			// https://stackoverflow.com/a/8025210
			// this inits with processor architecture mismatch checks:
			AssemblyLoader64.InitForProduct(HardWiredProduct.RentaZo);
		}

		static ServiceFactoryMeat()
		{
			// Registered first so that assemblies missing from default probing are found by the
			// handlers below during the rest of initialization.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			// The handler is called directly so that Bridarix.Utils gets loaded from this
			// assembly's folder before AssemblyLoader64 is first touched.
			CurrentDomain_AssemblyResolve(null, new ResolveEventArgs("Bridarix.Utils"));
			doInit();
		}
		/// <summary> Loads assemblies from the directory of this assembly first, then falls back to the other lookup locations. </summary>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// The lock spans the whole search, including doAssResolve, so concurrent resolves are
			// serialized and the helper relies on this caller holding it.
			lock (loadedAssemblies)
			{
			String ap = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// Example: "Bridarix.Utils, Version=..., Culture=neutral" gives p[0] =
			// "Bridarix.Utils" and the path "<this folder>\Bridarix.Utils.DLL"; a bare name
			// without commas is used whole.
			String[] p = args.Name.Split(',');
			String na = Path.Combine(ap, p[0] + ".DLL");
			// A cached hit returns the same Assembly instance, so each path is loaded via LoadFile
			// at most once.
			if (loadedAssemblies.ContainsKey(na)) return loadedAssemblies[na];
			Assembly assm = null;
			try
			{
				// load it
				if (File.Exists(na))
					assm = Assembly.LoadFile(na);
			}
			catch { }
			// Load errors were swallowed above, so a failed load just falls through to the next
			// location.
			if (assm != null)
			{
				loadedAssemblies[na] = assm;
				return assm;
			}

			return doAssResolve(sender, args);
			}
		}

		/// <summary>
		/// Must be called with loadedAssemblies locked. It repeats the first-folder check, then
		/// tries DocConverters as .DLL and .EXE, then the utility loader, returning null if every
		/// step fails.
		/// </summary>
		private static Assembly doAssResolve(object sender, ResolveEventArgs args)
		{
			String ap = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			String[] p = args.Name.Split(',');
			String na = Path.Combine(ap, p[0] + ".DLL");
			if (loadedAssemblies.ContainsKey(na)) return loadedAssemblies[na];
			Assembly assm = null;
			try
			{
				// load it
				if (File.Exists(na))
					assm = Assembly.LoadFile(na);
			}
			catch { }
			if (assm != null)
			{
				loadedAssemblies[na] = assm;
				return assm;
			}


			// ap is reassigned here, so the .EXE lookup below also targets the DocConverters
			// folder.
			ap = Path.Combine(ap, "DocConverters");
			na = Path.Combine(ap, p[0] + ".DLL");
			if (loadedAssemblies.ContainsKey(na)) return loadedAssemblies[na];
			try
			{
				// load it
				if (File.Exists(na))
					assm = Assembly.LoadFile(na);
			}
			catch { }
			if (assm != null)
			{
				loadedAssemblies[na] = assm;
				return assm;
			}
			na = Path.Combine(ap, p[0] + ".EXE");
			if (loadedAssemblies.ContainsKey(na)) return loadedAssemblies[na];
			try
			{
				// load it
				if (File.Exists(na))
					assm = Assembly.LoadFile(na);
			}
			catch { }
			if (assm != null)
			{
				loadedAssemblies[na] = assm;
				return assm;
			}

			// Last resort once no file in either folder matched.
			assm = doUtilsResolve(sender, args);
			if (assm != null)
			{
				// The result is cached under the DocConverters .EXE key built above, so a repeat
				// request for the same name is answered by that key's cache check.
				loadedAssemblies[na] = assm;
			}
			return assm;
		}

		private static Assembly doUtilsResolve(object sender, ResolveEventArgs args)
		{
			return AssemblyLoader64.OnAssemblyResolve(sender, args);
		}

		/// <summary>
		/// Set only at the end of staticInitialize, so an exception midway leaves it false and a
		/// later call starts the setup again.
		/// </summary>
		private static bool staticInitialized;

		#region ctor
		/// <summary>
		/// Kick for static init.
		/// </summary>
		internal static void Kick()
		{
			// Lets callers force the static setup without constructing an instance and without the
			// edition check.
			staticInitialize();
		}

		private static void staticInitialize()
		{
			if (staticInitialized) return;
			RentaZo.TMEngineWrapper.TranslationMemory.InitModule();

			// The activator must be assigned before the constructor calls GetStrongestEdition.
			ActivationHandler.Activator = new RentaZo.Activator.Activator(ProductGroups.TranslatorUser);
			RentaZoResourceManager.InitForFixedLangMode("en");

			// initialize logging
			var localAppDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// Log files go under ApplicationData\<ClientAppDirName>\Log.
			var appDataDir = System.IO.Path.Combine(localAppDataDir, AppDefines.ClientAppDirName);
			var logDirPath = System.IO.Path.Combine(appDataDir, "Log");

			Log.Initialize("rentaZo", "rentaZo");
			var logFileListener = new FileLogListener(logDirPath, "RentaZo-ClientAPI", "log", true, System.Diagnostics.Process.GetCurrentProcess().Id);
			AppInitializer.Init();
			// Handlers are registered after AppInitializer.Init, and the client resource manager
			// is created only after all of them are registered.
			registerResourceTypes();

			staticInitialized = true;
		}

		private static void registerResourceTypes()
		{
			ResourceManager.Instance.RegisterResourceType(new VeldeViklationResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new SegmentationResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new NonTranslatableResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new IgnoreListResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new AutoCorrectResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new FilterConfigResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new ExportPathResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new KeyboardShortcutsResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new TMSettingsResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new StopwordResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new LQAResourceHandler());
			ResourceManager.Instance.RegisterResourceType(new FontSubstitutionResourceHandler());

			// Blocks until creation finishes; a failure in the task surfaces here as an
			// AggregateException from Wait.
			ClientResourceManager.EnsureCreatedAsync().Wait();
		}

		/// <summary>
		/// ctor
		/// </summary>
		public ServiceFactoryMeat()
		{
			staticInitialize();

			var edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient));

			// A missing edition counts the same as one below Translator; either way no instance is
			// returned, so no services can be created.
			if (edition == null || edition.EditionType < EditionType.Translator)
			{
				throw new InvalidOperationException("The current edition of rentaZo does not support access to the RentaZo.ClientService API.");
			}
		}
		#endregion

		/// <summary>
		/// Creates the service.
		/// </summary>
		/// <returns></returns>
		public ITMService CreateTMService()
		{
			// Each call returns a new instance; nothing is cached or shared between calls.
			return new TMService();
		}

		/// <summary>
		/// Creates the service.
		/// </summary>
		/// <returns></returns>
		public IFilterService CreateFilterService()
		{
			return new FilterService();
		}

		/// <summary>
		/// Creates the service.
		/// </summary>
		/// <returns></returns>
		public IProcessingService CreateProcessingService()
		{
			return new ProcessingService();
		}
	}
}
