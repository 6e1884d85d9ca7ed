/*
 * Maps two serialized type names onto same-named classes in this migration namespace of the
 * assembly holding this binder, so a formatter given this binder builds local copies; other names
 * pass through unchanged.
 */
using System;
using System.Runtime.Serialization;
using RentaZo;

namespace RentaZo.Project.Migration
{
    public class BinderSegmentationRulesData : SerializationBinder
		{
				public override System.Type BindToType(string assemblyName,string typeName)
				{
						switch(typeName)
						{
								case "RentaZo.TranslationEnvironment.SegmentationRules.SegmentationRulesData":
										typeName = "RentaZo.Project.Migration.SegmentationRulesData";
										assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name; ;
										break;
								case "RentaZo.TranslationEnvironment.ListContainer":
										typeName = "RentaZo.Project.Migration.ListContainer";
										assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
										break;
						}

						// Builds an assembly-qualified name of the form "Type, Assembly";
						// Type.GetType returns null when it cannot resolve it.
						return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
				}
		}

}
