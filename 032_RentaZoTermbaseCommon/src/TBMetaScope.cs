using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBMetaScope
{
	/// <summary>
	/// Declaration order sets the numeric values used in serialization.
	/// </summary>
	Global,
	Entry,
	Language,
	Term
}
