using System;
using System.Collections.Generic;
using RentaZo.Common;
using System.Collections;

namespace RentaZo.Common.Utils
{
	/// <summary>
	/// This class has static helper methods for the Framework classes,
	/// which implement operations that are useful mainly for tests.
	/// </summary>
	public static class TestHelper
	{
		/// <summary>
		/// Checks if two collections are the same disregarding the order
		/// of elements in the collections.
		/// </summary>
		/// <typeparam name="ItemType">The type of objects in the collections.
		/// Objects must override the Equals method.</typeparam>
		/// <param name="c1">First collection to compare.</param>
		/// <param name="c2">Second collection to compare.</param>
		/// <returns>True if the two references are both null, or if
		/// the collections have the same number of items and every item
		/// in c1 is also in c2 the same number of times.</returns>
		public static bool CollectionsAreEquivalent<ItemType>(ICollection<ItemType> c1, ICollection<ItemType> c2)
		{
			// Two nulls count as equivalent, but exactly one null does not.
			if (c1 == null && c2 == null)
				return true;
			if (c1 == null)
				return false;
			if (c2 == null)
				return false;

			if (c1.Count != c2.Count)
				return false;

			// Removes each item of c1 from a copy of c2, so duplicates must match in number.
			// Example: {a, a, b} and {a, b, b} both have 3 items, but the second a is not found.
			List<ItemType> remaining = new List<ItemType>(c2);
			foreach (ItemType item in c1)
			{
				if (!remaining.Remove(item))
					return false;
			}

			return true;
		}
	}
}
