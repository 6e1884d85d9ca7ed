using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBSortOrder
{
	/// <summary>
	/// Ascending is the default order.
	/// </summary>
	Ascending,
	Descending
}
