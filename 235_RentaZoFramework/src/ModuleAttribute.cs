using System;

namespace RentaZo.Framework
{
	/** This attribute should be applied to the assembly if the module should be loaded by rentaZo modulemanager.*/
    [AttributeUsage((AttributeTargets.Assembly), AllowMultiple = true, Inherited = false)]
    public class ModuleAttribute : Attribute
	{
        protected string moduleName;
        protected string className;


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
}
