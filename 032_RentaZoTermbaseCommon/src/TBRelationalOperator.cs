using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBRelationalOperator
{
	// Order must match that of MetaOperator in ServerModel
	// Also, Not = NotEquals

	Equals,
	/// <summary>
	/// Not is an alias of NotEquals, so both names share one value.
	/// </summary>
	NotEquals,
	LessThan,
	GreaterThanEquals,
	GreaterThan,
	LessThanEquals,
	Not = NotEquals
}
