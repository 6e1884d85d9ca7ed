using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBLogicalOperator
{
	// Order must match that of MetaOperator in ServerModel
	// Also, Not = Nand

	And,
	/// <summary>
	/// Not is an alias of Nand, so both names share one value.
	/// </summary>
	Nand,
	Or,
	Nor,
	Xor,
	Equ,

	Not = Nand
}
