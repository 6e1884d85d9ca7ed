/*
 * Statuses a bilingual row can have, numbered from one upward.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public enum BiLingRowStatusValues
	{
		NotConfirmed = 1,
		Confirmed = 2,
		Proofread = 3,
	}
}
