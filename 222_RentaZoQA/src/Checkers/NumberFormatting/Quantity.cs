/*
 * A number with optional measurement text, compared by value. Two quantities are equal when their
 * numbers are equal and their measurements match exactly.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.QA.Checkers.NumberFormatting;

internal class Quantity
{
	public Quantity(decimal number, string measurement)
	{
		this.Number = number;
		this.Measurement = measurement;
	}

	public decimal Number { get; set; }
	public string Measurement { get; set; }
	/// <summary>
	/// Whitespace-only text counts as no measurement.
	/// </summary>
	public bool HasMeasurement => !string.IsNullOrWhiteSpace(this.Measurement);

	public override string ToString()
	{
		// With no measurement, for example 5 and null, the text "5 " is trimmed to "5".
		return $"{this.Number} {this.Measurement}".Trim();
	}

	public override bool Equals(object obj)
	{
		return obj is Quantity quantity && this == quantity;
	}

	public override int GetHashCode()
	{
		int hashCode = -1757095293;
		hashCode = hashCode * -1521134295 + this.Number.GetHashCode();
		hashCode = hashCode * -1521134295
		           + EqualityComparer<string>.Default.GetHashCode(this.Measurement);
		return hashCode;
	}

	public static bool operator ==(Quantity left, Quantity right)
	{
		if (left is null)
		{
			return right is null;
		}

		if (right is null)
		{
			return false;
		}

		// Measurements compare ordinally and case-sensitively. A null measurement equals only
		// null, so null and "" differ even though neither has HasMeasurement set.
		return left.Number.Equals(right.Number) && (left.Measurement?.Equals(right.Measurement) ?? right.Measurement is null);
	}

	public static bool operator !=(Quantity left, Quantity right)
	{
		return !(left == right);
	}
}
