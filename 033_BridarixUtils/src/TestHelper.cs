/*
 * Compares two collections ignoring order; two nulls count as equal, one null does not.
 */
using System;
using System.Collections.Generic;

namespace Bridarix.Utils
{
	public static class TestHelper
	{
		public static bool CollectionsAreEquivalent<ItemType>(ICollection<ItemType> c1, ICollection<ItemType> c2)
		{
			if (c1 == null && c2 == null) {
				return true;
			}

			if (c1 == null) {
				return false;
			}

			if (c2 == null) {
				return false;
			}

			if (c1.Count != c2.Count) {
				return false;
			}

			// Counts of duplicates are not compared: {a,a,b} and {a,b,b} pass.
			foreach (var item in c1) {
				if (!c2.Contains(item)) {
					return false;
				}
			}
			return true;
		}

	}
}
