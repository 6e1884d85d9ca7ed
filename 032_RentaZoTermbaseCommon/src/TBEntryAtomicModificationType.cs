/*
 * Enumerates atomic changes to a termbase entry: entry fields, definition, and adding or removing
 * terms.
 */
using RentaZo.Common;

namespace RentaZo.Termbase.Common
{
	public enum TBEntryAtomicModificationType
	{
		ClientID,
		ProjectID,

		Subject,
		Domain,
		Note,

		Definition,

		AddTerm,
		RemoveTerm,
	}
}
