using System;
using System.Linq;
using System.Collections.Generic;

namespace RentaZo.Common.DesktopApi
{
	public static class DesktopApiKnownTypesProvider
	{
		private static readonly object syncRoot = new object();

		private static volatile Type[] knownTypes = Array.Empty<Type>(); //copy on write and volatile, so it's thread safe to read

		public static IReadOnlyList<Type> KnownTypes => knownTypes;

		public static void AddKnownTypes(IEnumerable<Type> types)
		{
			// The input is materialized outside the lock so its enumeration does not hold the
			// lock.
			var convertedTypes = types.ToArray(); //lazy evaluation, could be an issue on calling multiple times
			lock (syncRoot)
			{
				// Each call builds a new array, so readers keep a consistent snapshot; the lock
				// serializes concurrent writers so no additions are lost.
				knownTypes = [.. knownTypes, .. convertedTypes];
			}
		}
	}
}
