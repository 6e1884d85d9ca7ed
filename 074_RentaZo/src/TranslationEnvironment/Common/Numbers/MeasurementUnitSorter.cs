using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.Common.Numbers;

internal class MeasurementUnitSorter
{
	/// <summary>
	/// Returns the units as an escaped regex alternation, with any unit sorted before the units it
	/// extends, so "km2" is tried before "km". Blank input gives an empty string.
	/// </summary>
	public string SortUnits(string measurements)
	{
		if (string.IsNullOrWhiteSpace(measurements))
		{
			return string.Empty;
		}

		var units = measurements
			.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(u => Regex.Escape(u.Trim()))
			.Distinct()
			.ToList();

		units.Sort(CompareUnits);
		return string.Join("|", units);
	}

	/// <summary>
	/// Orders a unit before any shorter unit that is its prefix; all other pairs fall back to
	/// ordinal order.
	/// </summary>
	private static int CompareUnits(string left, string right)
	{
		var rightStartsWithLeft = right.StartsWith(left, StringComparison.Ordinal);
		var leftStartsWithRight = left.StartsWith(right, StringComparison.Ordinal);

		if (rightStartsWithLeft && !leftStartsWithRight)
		{
			// right is longer, sort right first
			return 1;
		}

		if (leftStartsWithRight && !rightStartsWithLeft)
		{
			// left is longer, sort left first
			return -1;
		}

		// Keep deterministic order when strings are prefix-related both directions,
		// or unrelated at the string boundary.
		return string.Compare(left, right, StringComparison.Ordinal);
	}
}
