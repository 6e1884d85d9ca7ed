using System;
using System.IO;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.Common.Framework.Modules
{
  public class ModuleEnvironmentClient : IModuleEnvironment
  {
    /// <summary>
    /// This is %AppData%\RentaZo\Plugins for the current user.
    /// </summary>
    public string PluginSettingsDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo", "Plugins");
  }
}
