/*
 * Serializable kinds of relationship between termbase entries, with None as the zero value.
 */
using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBEntryRelationshipType
{
	None,
	Abbreviation,
	Homonym,
	Synonym,
	Antonym,
	Hyponym,
	Cohyponym,
	Hypernym,
	Meronym,
	Metonym
}
