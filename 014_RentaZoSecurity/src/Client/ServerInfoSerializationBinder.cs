/*
 * Maps between the type names stored in the credentials file ("RentaZo.Security.ServerInfo" and
 * "RentaZo.Security.ServerInfoDictionary") and the current PersistedServerInfo types, so that
 * reading and writing use the same names. It also handles the nested KeyList and ValueList types
 * of SortedList, whose stored names include the value type's name. When reading, those types are
 * matched by substring and rebuilt through reflection. When writing, their names are rewritten to
 * use the old value type name. Every other type goes to CompatibilitySerializationBinder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using RentaZo.Security.Model.WCF;

namespace RentaZo.Security.Client
{
	public class ServerInfoSerializationBinder : SerializationBinder
	{

		public override System.Type BindToType(string assemblyName, string typeName)
		{
			switch (typeName)
			{
				case "RentaZo.Security.ServerInfo":
					return typeof(PersistedServerInfo);
				case "RentaZo.Security.ServerInfoDictionary":
					return typeof(PersistedServerInfoDictionary);
			}

			if (typeName.Contains("System.Collections.Generic.SortedList`2+ValueList")
				&& typeName.Contains("System.String")
				&& typeName.Contains("RentaZo.Security.ServerInfo"))
			{
				// KeyList and ValueList are non-public nested types, so they are found by name,
				// and First throws if none matches. They take the outer list's two type
				// parameters, which is why MakeGenericType gets both string and
				// PersistedServerInfo.
				var nestedTypes = typeof(SortedList<string, PersistedServerInfo>).GetNestedTypes(BindingFlags.NonPublic);
				var valueListGeneric = nestedTypes.First(t => t.Name == "ValueList");
				return valueListGeneric.MakeGenericType(typeof(string), typeof(PersistedServerInfo));
			}

			if (typeName.Contains("System.Collections.Generic.SortedList`2+KeyList")
				&& typeName.Contains("System.String")
				&& typeName.Contains("RentaZo.Security.ServerInfo"))
			{
				var nestedTypes = typeof(SortedList<string, PersistedServerInfo>).GetNestedTypes(BindingFlags.NonPublic);
				var keyListGeneric = nestedTypes.First(t => t.Name == "KeyList");
				return keyListGeneric.MakeGenericType(typeof(string), typeof(PersistedServerInfo));
			}

			return CompatibilitySerializationBinder.Instance.BindToType(assemblyName, typeName);
		}

		public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
		{
			if (serializedType == typeof(PersistedServerInfo))
			{
				typeName = "RentaZo.Security.ServerInfo";
				assemblyName = "RentaZo.Security";
				return;
			}

			if (serializedType == typeof(PersistedServerInfoDictionary))
			{
				typeName = "RentaZo.Security.ServerInfoDictionary";
				assemblyName = "RentaZo.Security";
				return;
			}

			var genericArgs = serializedType.GetGenericArguments();
			if (serializedType.Name == "KeyList" || serializedType.Name == "ValueList")
			{
				if (genericArgs.Length == 2 && genericArgs[0] == typeof(string) && genericArgs[1] == typeof(PersistedServerInfo))
				{
					// Example: a name containing "RentaZo.Security.Client.PersistedServerInfo"
					// becomes one containing "RentaZo.Security.ServerInfo", which the substring
					// checks in BindToType match again on reading.
					typeName = serializedType.AssemblyQualifiedName.Replace("Client.PersistedServerInfo", "ServerInfo");
					assemblyName = serializedType.Assembly.FullName;
					return;
				}
			}

			CompatibilitySerializationBinder.Instance.BindToName(serializedType, out assemblyName, out typeName);
		}
	}
}
