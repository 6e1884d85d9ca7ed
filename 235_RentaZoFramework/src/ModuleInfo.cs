/*
 * Read-only record of one module: the class name from its module attribute, the assembly file path
 * and the loaded assembly. CreateModule needs the assembly to instantiate the class.
 */
using System.Reflection;

namespace RentaZo.Framework
{
	public class ModuleInfo
	{
	    private string moduleClassName;
        private string assemblyPath;

        private Assembly assembly = null;

        public ModuleInfo(string moduleClassName, string assemblyPath, Assembly assembly)
		{
            this.moduleClassName = moduleClassName;
            this.assemblyPath = assemblyPath;
            this.assembly = assembly;
		}

        public string ModuleClassName
        {
            get { return moduleClassName; }
        }

        public string AssemblyPath
        {
            get { return assemblyPath; }
        }

        public Assembly Assembly 
        {
            get { return assembly; }
        }
	}
}
