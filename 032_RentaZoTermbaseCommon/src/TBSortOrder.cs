using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBSortOrder
{
	/// <summary>
	/// Ascending is the default order.
	/// </summary>
	Ascending,
	Descending,
	// Names of an older version (209's TBDirectEditControl sorts with them).
	Asceding = Ascending,
	Desceding = Descending,
	// (209's DirectEdit/TBQuerySettingsControl)
	Asc = Ascending,
	Desc = Descending
}
