/*
 * Keeps one type list per ContractType, since each closed generic type has its own static field.
 * GetKnownTypes ignores its provider and returns that same live list, duplicates included.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RentaZo.Common {
	public static class KnownTypeProvider<ContractType> {
		public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider) {
			return knonwTypes;
		}


		private static readonly List<Type> knonwTypes = new List<Type>();
		
		public static void RegisterKnownType(Type type) {
			knonwTypes.Add(type);
		}

		public static void RegisterKnownTypes(IEnumerable<Type> types) {
			knonwTypes.AddRange(types);
		}

	}
}
