using System;
using RentaZo.Common;

namespace RentaZo.Project.Migration
{
    /// <summary>
    /// Serialization binder that maps the former
	/// RentaZo.Project.XmlSegmentInfoProviderOptions type name to the type in this namespace.
    /// </summary>
    public class BinderXmlSegmentInfoProviderOptions : BinderCommon
    {
	public override System.Type BindToType(string assemblyName, string typeName)
	{
		switch (typeName)
		{
			default:
				return base.BindToType(assemblyName, typeName);
			case "RentaZo.Project.XmlSegmentInfoProviderOptions":
				typeName = "RentaZo.Project.Migration.XmlSegmentInfoProviderOptions";
				break;
		}
		return System.Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
	}
    }
}
