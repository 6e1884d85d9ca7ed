/*
 * Assembly-level attribute, which may appear several times and is not inherited, that records a
 * module name and a class name as plain settable strings.
 */
using System;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.Addins.Common.Framework
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
	public class ModuleAttribute : System.Attribute
	{
		protected string moduleName = null;
		protected string className = null;

		public string ModuleName
		{
            get { return this.moduleName; }
            set { this.moduleName = value; }
		}

		public string ClassName
		{
            get { return this.className; }
            set { this.className = value; }
		}
	}
}
