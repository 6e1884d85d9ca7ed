/*
 * Immutable record of a loaded module: the class name taken from the assembly's module attribute,
 * the file path it was loaded from, and the loaded assembly, all fixed at construction.
 */
using System.Reflection;

namespace RentaZo.Common.Framework.Modules
{
  public class ModuleInfo
  {
    private string moduleClassName;
    private string assemblyPath;
    private Assembly assembly;

    public ModuleInfo(string moduleClassName, string assemblyPath, Assembly assembly)
    {
      this.moduleClassName = moduleClassName;
      this.assemblyPath = assemblyPath;
      this.assembly = assembly;
    }

    public string ModuleClassName => this.moduleClassName;

    public string AssemblyPath => this.assemblyPath;

    public Assembly Assembly => this.assembly;
  }
}
