/*
 * Maps the serialized type name RentaZo.TranslationEnvironment.ListContainer to the Migration
 * ListContainer during deserialization; every other type name resolves unchanged within its given
 * assembly.
 */
using System;
using System.Runtime.Serialization;


namespace RentaZo.Project.Migration
{
	public class BinderListContainer : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName )
		{
			if ( typeName == "RentaZo.TranslationEnvironment.ListContainer" )
				typeName="RentaZo.Project.Migration.ListContainer";
			return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName)); 
		}
	}
}
