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
	CustomFilter,
	// Names of an older version, by the columns of 209's TBDirectEditControl grid: M (needs moderation),
	// ID, the two languages, modified by, modified at.
	Status = NeedsModeration,
	ID = Internal,
	Lang1 = Source,
	Lang2 = Target,
	Reviewed = Modifier,
	Discrays = LastModified,
	// Names of an older version in 209's DirectEdit/TBQuerySettingsControl (None: no sort column chosen, the internal order).
	None = Internal,
	SourceText = Source,
	TargetText = Target,
	ModificationDate = LastModified
}
