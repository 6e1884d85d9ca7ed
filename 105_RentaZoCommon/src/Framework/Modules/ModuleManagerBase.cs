using System;
using System.Linq;
using System.Reflection;
using RentaZo.Addins.Common.Framework;
using IAddinModule = RentaZo.Addins.Common.Framework.IModule;

namespace RentaZo.Common.Framework.Modules
{
  /// <summary>
  /// What ModuleManager and ServerModuleManager share: which kind of add-in an assembly holds (by the plug-in director
  /// interface one of its types implements, public or not: the hosts find directors among all types), the signature check
  /// and the creation of a module.
  /// </summary>
  public abstract class ModuleManagerBase
  {
    // MT plug-ins implement 102's IPluginDirector or IPluginDirector2 (PluginDirectorBase); both derive from IPluginDirectorCommon.
    public static bool IsMTAddin(Assembly assembly) => implements(assembly, "RentaZo.MTInterfaces.IPluginDirectorCommon");

    public static bool IsQAAddin(Assembly assembly) => implements(assembly, "RentaZo.QAInterfaces.IPluginDirector");

    public static bool IsTMAddin(Assembly assembly) => implements(assembly, "RentaZo.TMInterfaces.IPluginDirector");

    public static bool IsTBAddin(Assembly assembly) => implements(assembly, "RentaZo.TBInterfaces.IPluginDirector");

    private static bool implements(Assembly assembly, string interfaceName)
    {
      Type[] types;
      try
      {
        types = assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException e)
      {
        // The types that load: where WPF is missing (Mono), a plug-in's settings windows do not, its director does.
        types = e.Types.Where(t => t != null).ToArray();
      }
      return types.Any(t => t.GetInterface(interfaceName) != null);
    }

    /// <summary>
    /// The add-in's client signature file (its name without extension + ".kgsign") must hold a valid signature.
    /// </summary>
    public static bool IsAddinSigned(string assemblyPath, Assembly assembly)
    {
      return RentaZo.Framework.ModuleManager.IsAddinSigned(assemblyPath, assembly, false);
    }

    public static IAddinModule CreateModule(ModuleInfo moduleInfo)
    {
      if (moduleInfo.Assembly == null)
        throw new ArgumentException("moduleInfo.Assembly can not be null.");
      object module = moduleInfo.Assembly.CreateInstance(moduleInfo.ModuleClassName);
      if (module == null)
        throw new ApplicationException("The module class could not be created!");
      IAddinModule created = module as IAddinModule;
      if (created == null)
        throw new ApplicationException("The loaded module does not implement the IModule interface.");
      return created;
    }
  }
}
