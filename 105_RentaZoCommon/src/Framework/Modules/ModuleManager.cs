/*
 * Discovers, loads and holds the process's add-in modules as a lazily created singleton.
 * Initialize must run first: it reads the embedded skip list and sets up the lazy instance, and
 * building that instance scans the add-in folders and loads each eligible DLL. Each assembly is
 * loaded, checked for a module attribute and classified by add-in kind. Those that pass the
 * signing test are created and initialized at once; unsigned add-ins are collected and loaded only
 * if the approval callback names them. Modules and their ModuleInfo entries are appended in
 * matching order, and GetModules relies on that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Addins.Common.Framework;
using RentaZo.Common.Async;
// The add-ins implement RentaZo.Addins.Common's IModule/IModuleEx, which this namespace's older ones would hide.
using IAddinModule = RentaZo.Addins.Common.Framework.IModule;
using IAddinModuleEx = RentaZo.Addins.Common.Framework.IModuleEx;

namespace RentaZo.Common.Framework.Modules
{
  public class ModuleManager : ModuleManagerBase
  {
    /// <summary>
    /// Null until Initialize runs; Instance and UnregisterAndCleanupModulesSafe check it to tell
    /// whether setup has happened.
    /// </summary>
    private static LazyEx<ModuleManager> _lazyInstance;
    /// <summary>
    /// Entry i matches moduleInfos[i], because doLoadModule adds to both lists together.
    /// </summary>
    private List<IAddinModule> modules = new List<IAddinModule>();
    private List<ModuleInfo> moduleInfos = new List<ModuleInfo>();
    private readonly IModuleEnvironment moduleEnvironment;
    /// <summary>
    /// File names with extension, one per line of the embedded resource, compared case-sensitively
    /// with each DLL's name; filled before any instance exists.
    /// </summary>
    private static HashSet<string> KnownAssembliesToSkipWhileLoading = new HashSet<string>();

    public static ModuleManager Instance
    {
      get
      {
        // Throws until Initialize has been called; the first read creates the manager, which loads
        // all modules on the calling thread.
        if (ModuleManager._lazyInstance == null)
          throw new Exception("Not initialized yet.");
        return ModuleManager._lazyInstance.Value;
      }
    }

    public static void Initialize(IUnsignedPluginsApprove unsignedPluginsApproval, object moduleEnvironment)
    {
      // A call after a successful Initialize throws, so the skip list and the lazy factory are not
      // set up twice.
      if (ModuleManager._lazyInstance != null)
        throw new Exception("Already initialied.");
      Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Common.Framework.Modules.AssembliesToSkip.txt");
      using (StreamReader streamReader = new StreamReader(manifestResourceStream))
      {
        while (!streamReader.EndOfStream)
          ModuleManager.KnownAssembliesToSkipWhileLoading.Add(streamReader.ReadLine());
      }
      // Nothing is loaded yet, because the factory runs on the first read of Value. If
      // moduleEnvironment does not implement IModuleEnvironment, the cast yields null and modules
      // receive a null environment.
      ModuleManager._lazyInstance = new LazyEx<ModuleManager>((Func<ModuleManager>) (() => new ModuleManager(unsignedPluginsApproval, moduleEnvironment as IModuleEnvironment)), LazyThreadSafetyMode.ExecutionAndPublication);
    }

    public static Task EnsureCreatedAsync() => ModuleManager._lazyInstance.EnsureCreatedSafeAsync();

    public List<IAddinModule> Modules => this.modules;

    public List<ModuleInfo> ModuleInfos => this.moduleInfos;

    private ModuleManager(
      IUnsignedPluginsApprove unsignedPluginsHandler,
      IModuleEnvironment moduleEnvironment)
    {
      this.moduleEnvironment = moduleEnvironment;
      // CodeBase is a file URI; its local path is the folder.
      string directoryName = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
      string path = Path.Combine(directoryName, "..", "..", "Addins", "bin");
      List<string> moduleDirs;
      // When ..\..\Addins\bin exists, the assembly's own folder is scanned first and then that
      // folder, so on a duplicate name the copy in the assembly's folder wins.
      if (Directory.Exists(path))
      {
        moduleDirs = new List<string>() { directoryName, path };
      }
      else
      {
        string str = Path.Combine(directoryName, "Addins");
        // Otherwise one folder is scanned: the Addins subfolder, or, if it is missing, Addins\..,
        // which is the assembly's own folder.
        moduleDirs = new List<string>() { Directory.Exists(str) ? str : Path.Combine(str, "..") };
      }
      this.loadModules(moduleDirs, unsignedPluginsHandler);
    }

    private void loadModules(
      List<string> moduleDirs,
      IUnsignedPluginsApprove unsignedPluginsapproval)
    {
      List<DirectoryInfo> list = moduleDirs.Select<string, DirectoryInfo>((Func<string, DirectoryInfo>) (d => new DirectoryInfo(d))).ToList<DirectoryInfo>();
      // If any listed folder is missing, nothing at all is loaded.
      if (list.Any<DirectoryInfo>((Func<DirectoryInfo, bool>) (di => !di.Exists)))
        return;
      List<FileInfo> fileInfoList = new List<FileInfo>();
      foreach (DirectoryInfo directoryInfo in list)
      {
        foreach (FileInfo addinFile in ((IEnumerable<FileInfo>) directoryInfo.GetFiles("*.dll")).Where<FileInfo>((Func<FileInfo, bool>) (f => !ModuleManager.KnownAssembliesToSkipWhileLoading.Contains(f.Name))))
        {
          // A name already taken from an earlier folder is ignored, so each file name is loaded at
          // most once.
          if (fileInfoList.All<FileInfo>((Func<FileInfo, bool>) (fi => fi.Name != addinFile.Name)))
            fileInfoList.Add(addinFile);
        }
      }
      List<ModuleManager.UnsignedPluginDescription> pluginDescriptionList = new List<ModuleManager.UnsignedPluginDescription>();
      foreach (FileInfo file in fileInfoList)
      {
        ModuleManager.UnsignedPluginDescription unsignedDesc;
        // Failed loads and assemblies without a module attribute also return false, but they leave
        // the description null; only unsigned add-ins are queued.
        if (!this.loadAssemblyModules(file.FullName, out unsignedDesc) && unsignedDesc != null)
          pluginDescriptionList.Add(unsignedDesc);
      }
      if (pluginDescriptionList.Count <= 0)
        return;
      // Add-ins are named by file name without extension, e.g. Foo for Foo.dll, both in the log
      // and to the callback; approvals are matched in that same form.
      string[] array = pluginDescriptionList.Select<ModuleManager.UnsignedPluginDescription, string>((Func<ModuleManager.UnsignedPluginDescription, string>) (m => Path.GetFileNameWithoutExtension(m.AssemblyPath))).ToArray<string>();
      Log.WriteWarning("One or more unsigned plugins have been detected: " + string.Join(", ", array));
      IEnumerable<string> allowedUnsignedPlugins = unsignedPluginsapproval.GetAllowedUnsignedPlugins(array);
      // A null or empty answer loads none of the unsigned add-ins.
      if (allowedUnsignedPlugins == null || !allowedUnsignedPlugins.Any<string>())
        return;
      foreach (ModuleManager.UnsignedPluginDescription pluginDescription in pluginDescriptionList)
      {
        // Approved add-ins go straight to doLoadModule with the flags computed earlier, in scan
        // order, and the signing test is not run again.
        if (allowedUnsignedPlugins.Contains<string>(Path.GetFileNameWithoutExtension(pluginDescription.AssemblyPath)))
          this.doLoadModule(pluginDescription.ModuleAttribute, pluginDescription.AssemblyPath, pluginDescription.Assembly, pluginDescription.IsMTAddin, pluginDescription.IsTMAddin);
      }
    }

    public static void UnregisterAndCleanupModulesSafe()
    {
      // Does nothing before Initialize. After it, reading Value creates the manager, and so loads
      // the modules, if that has not happened yet.
      if (ModuleManager._lazyInstance == null)
        return;
      ModuleManager._lazyInstance.Value.UnregisterAndCleanupModules();
    }

    public void UnregisterAndCleanupModules()
    {
      // Cleanup runs on each module in load order; if one throws, the loop stops and the list is
      // not cleared.
      foreach (IAddinModule module in this.modules)
        module.Cleanup();
      this.modules.Clear();
    }

    public IEnumerable<IAddinModule> GetModules(string moduleClassName)
    {
      List<IAddinModule> modules = new List<IAddinModule>();
      for (int index = 0; index < this.modules.Count; ++index)
      {
        // A null name returns every module; otherwise the name must equal the ModuleInfo class
        // name exactly. A new list is returned on each call.
        if (moduleClassName == null || this.moduleInfos[index].ModuleClassName == moduleClassName)
          modules.Add(this.modules[index]);
      }
      return (IEnumerable<IAddinModule>) modules;
    }

    /// <summary>
    /// Returns true only when the module was handed to doLoadModule here. False covers a failed
    /// load, a missing module attribute, an exception while classifying and an unsigned add-in;
    /// only the last of these sets unsignedDesc.
    /// </summary>
    private bool loadAssemblyModules(
      string assemblyPath,
      out ModuleManager.UnsignedPluginDescription unsignedDesc)
    {
      unsignedDesc = (ModuleManager.UnsignedPluginDescription) null;
      Assembly targetAssembly = (Assembly) null;
      try
      {
        targetAssembly = Assembly.LoadFrom(assemblyPath);
      }
      catch (BadImageFormatException ex)
      {
        ExceptionHandler.Instance.ProcessException((Exception) ex, "ModuleManager.BadImageFormat", true);
        return false;
      }
      catch (Exception ex)
      {
        ExceptionHandler.Instance.ProcessException(ex, "ModuleManager.ModuleLoadFailed", true);
        return false;
      }
      ModuleAttribute moduleAttribute = ModuleManager.tryGetModuleAttribute(targetAssembly);
      if (moduleAttribute == null)
        return false;
      bool isMTAddin;
      try
      {
        // An exception from any of the four classification checks rejects the assembly without
        // reporting it.
        isMTAddin = Framework.Modules.ModuleManagerBase.IsMTAddin(targetAssembly);
      }
      catch
      {
        return false;
      }
      bool isQaAddin;
      try
      {
        isQaAddin = Framework.Modules.ModuleManagerBase.IsQAAddin(targetAssembly);
      }
      catch
      {
        return false;
      }
      bool isTMAddin;
      try
      {
        isTMAddin = Framework.Modules.ModuleManagerBase.IsTMAddin(targetAssembly);
      }
      catch
      {
        return false;
      }
      bool isTbAddin;
      try
      {
        isTbAddin = Framework.Modules.ModuleManagerBase.IsTBAddin(targetAssembly);
      }
      catch
      {
        return false;
      }
      // Because && binds tighter than ||, the module loads directly when any of three tests holds,
      // checked left to right. First, a dev config in an interactive run enables
      // LoadUnsignedPlugins. Second, the assembly is none of the four add-in kinds. Third,
      // IsAddinSigned passes, and it is evaluated only when the first two fail. Example: an
      // unsigned QA add-in with no dev config fails all three tests and waits for approval.
      if (!AppDefines.RunningInNonInteractiveEnvironment && GlobalServiceManager.Instance.BaseServices.ClientDevConfig != null && GlobalServiceManager.Instance.BaseServices.ClientDevConfig.LoadUnsignedPlugins || !(isMTAddin | isQaAddin | isTMAddin | isTbAddin) || Framework.Modules.ModuleManagerBase.IsAddinSigned(assemblyPath, targetAssembly))
      {
        this.doLoadModule(moduleAttribute, assemblyPath, targetAssembly, isMTAddin, isTMAddin);
        return true;
      }
      ModuleAttribute unsignedModuleAttribute = ModuleManager.tryGetModuleAttribute(targetAssembly);
      // Only the MT and TM flags are kept, since the QA and TB flags matter only for the test
      // above.
      unsignedDesc = new ModuleManager.UnsignedPluginDescription(unsignedModuleAttribute, assemblyPath, targetAssembly, isMTAddin, isTMAddin);
      return false;
    }

    private void doLoadModule(
      ModuleAttribute moduleAttr,
      string assemblyPath,
      Assembly assembly,
      bool isMTAddin,
      bool isTMAddin)
    {
      try
      {
        ModuleInfo moduleInfo = new ModuleInfo(moduleAttr.ClassName, assemblyPath, assembly);
        IAddinModule module = ModuleManager.CreateModule(moduleInfo);
        // A TM add-in whose module does not implement IModuleEx is dropped silently: it is neither
        // initialized nor listed.
        if (isTMAddin && !(module is IAddinModuleEx))
          return;
        // Initialize runs before the module is listed, so a module that throws here is reported
        // and added to neither list.
        module.Initialize(this.moduleEnvironment);
        this.modules.Add(module);
        this.moduleInfos.Add(moduleInfo);
      }
      catch (Exception ex)
      {
        ExceptionHandler.Instance.ProcessException(ex, "ModuleManager.ModuleLoadFailed", true);
      }
    }

    private static ModuleAttribute tryGetModuleAttribute(Assembly assembly)
    {
      // Returns the first ModuleAttribute found, inherited ones included, or null when the
      // assembly has none.
      foreach (System.Attribute customAttribute in assembly.GetCustomAttributes(true))
      {
        if (customAttribute is ModuleAttribute)
          return customAttribute as ModuleAttribute;
      }
      return (ModuleAttribute) null;
    }

    private class UnsignedPluginDescription
    {
      public readonly ModuleAttribute ModuleAttribute;
      public readonly string AssemblyPath;
      public readonly Assembly Assembly;
      public readonly bool IsMTAddin;
      public readonly bool IsTMAddin;

      public UnsignedPluginDescription(
        ModuleAttribute moduleAttribute,
        string assemblyPath,
        Assembly assembly,
        bool isMTAddin,
        bool isTMAddin)
      {
        this.ModuleAttribute = moduleAttribute;
        this.AssemblyPath = assemblyPath;
        this.Assembly = assembly;
        this.IsMTAddin = isMTAddin;
        this.IsTMAddin = isTMAddin;
      }
    }
  }
}
