/*
 * Serialization binder that redirects the legacy NegationData type name to the NegationData class
 * in this namespace, and resolves every other type as "typeName, assemblyName" with the stream's
 * own assembly name.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Project.Migration
{
	public class BinderNegationData : SerializationBinder
	{
		public override Type BindToType( string assemblyName, string typeName )
		{
			if( typeName == "RentaZo.TranslationEnvironment.Negation.NegationData" )
			{
				typeName = "RentaZo.Project.Migration.NegationData";
			}
			return System.Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
		}
	}
}
