using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// The base of the migration binders (120's BinderXmlSegmentInfoProviderOptions, 177's and
	/// 225's binders): each maps the former names of its own types and hands every other name
	/// here, which binds it as written. Written from those callers (no part holds it).
	/// </summary>
	public class BinderCommon : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
		}
	}
}
