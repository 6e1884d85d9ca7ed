// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System;
using System.Linq;

namespace DevExpress.Utils;

public static class EnumExtensions
{
	/// <summary>True when the value holds any of the flags (a zero flag: when the value is zero).</summary>
	public static bool HasAnyFlag(this Enum value, params Enum[] flags) =>
		flags.Any(f => Convert.ToInt64(f) == 0 ? Convert.ToInt64(value) == 0 : value.HasFlag(f));
}
