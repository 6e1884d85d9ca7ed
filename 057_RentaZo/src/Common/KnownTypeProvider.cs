using System;
using System.Collections.Generic;
using System.Reflection;

namespace RentaZo.Common
{
	/// <summary>
	/// Known types of WCF services for the known type provider attribute.
	/// ContractType is a marker type.
	/// </summary>
	public static class KnownTypeProvider<ContractType>
	{
		public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
		{
			// Returns the live list itself, so registrations made later show up in it.
			return knonwTypes;
		}

		public static void RegisterKnownType(Type type)
		{
			// There is no lock and no duplicate check; registering the same type twice lists it
			// twice.
			knonwTypes.Add(type);
		}

		public static void RegisterKnownTypes(IEnumerable<Type> types)
		{
			knonwTypes.AddRange(types);
		}

		private static readonly List<Type> knonwTypes = new List<Type>();
	}
}
