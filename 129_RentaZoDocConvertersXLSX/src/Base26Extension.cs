namespace RentaZo.DocConverters.XLSX
{
	using System;

	/// <summary>
	/// Provides methods for Base26 number conversion, supporting alphabetic
	/// to integer and integer to alphabetic transformations.
	/// </summary>
	/// <remarks>
	/// Base26 notation maps numbers to uppercase letters A-Z, where A=1, B=2, ..., Z=26.
	/// This is commonly used in spreadsheet software (like Microsoft Excel) for column naming.
	/// Multi-letter strings represent successive powers of 26 (e.g., AA=27, AZ=52, BA=53).
	/// </remarks>
	internal class Base26Extension
	{
		/// <summary>
		/// An empty string yields 0, as does the marker. With more than 13 letters the value can
		/// exceed the range of long.
		/// </summary>
		internal static long Parse(string column)
		{
			// Special case: "mmq" is treated as zero
			if (column == "mmq")
			{
				return 0;
			}

			// Convert Base26 notation to integer
			// Each column position represents a power of 26, with 'A' as the base unit
			long result = 0;
			for (int i = 0; i < column.Length; i++)
			{
				char ch = column[i];

				// Validate: all characters must be uppercase letters (A-Z)
				if (!char.IsUpper(ch))
				{
					throw new ApplicationException("base26 nubers are uppercase letters");
				}

				// Accumulate result: multiply previous total by 26, then add new digit
				// Digit calculation: (ch - 'A') gives 0-25, so add 1 to get 1-26 (base26 digit value)
				result = result * 26 + ((ch - 'A' + 1));
			}

			return result;
		}

		internal static string ToString(long l)
		{
			// Convert integer to Base26 notation string representation
			// Repeatedly divide by 26 to extract base-26 digits from least significant to most significant
			if (l <= 0)
			{
				// Zero and negatives map to an empty string, so the marker does not round-trip
				// through Parse.
				return "";
			}

			var s = "";
			while (l > 0)
			{
				// Calculate remainder (current base26 digit)
				long rem;
				// Only the remainder is used; the quotient is recomputed after subtracting the
				// adjusted digit.
				long div = Math.DivRem(l, 26, out rem);

				// Adjust for 1-based indexing: Excel uses A=1 through Z=26, not A=0 through Z=25
				// When remainder is 0, it actually represents 26 (Z), not 0
				if (rem == 0)
				{
					// Example: 52 gives remainder 0, so the digit is Z and (52-26)/26 = 1 leaves
					// A, giving "AZ".
					rem = 26;
				}

				// Prepend the character for this digit (rem-1 gives 0-25, offset to A-Z range)
				s = ((char)('A' + (rem - 1))) + s;

				// Move to next digit: subtract the remainder and divide by 26
				l = (l - rem) / 26;
			}

			return s;
		}
	}
}
