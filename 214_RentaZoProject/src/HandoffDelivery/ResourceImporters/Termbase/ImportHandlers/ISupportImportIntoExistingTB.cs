/*
 * Lets a termbase handler import into an existing termbase by GUID, optionally adding missing
 * languages.
 */
using System;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers
{
	public interface ISupportImportIntoExistingTB
	{
		ResourceImportResult<RentaZo.Termbase.Common.TBGlobalInfo> ImportIntoExistingTB(Guid intoTBGuid, bool addMissingLanguages);
	}
}
