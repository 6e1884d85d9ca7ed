using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBSortDimension
{
	/// <summary>
	/// Internal is the default sort dimension.
	/// </summary>
	Internal,
	Source,
	Target,
	Modifier,
	LastModified,
	Domain,
	Subject,
	NeedsModeration,
	CustomFilter
}
