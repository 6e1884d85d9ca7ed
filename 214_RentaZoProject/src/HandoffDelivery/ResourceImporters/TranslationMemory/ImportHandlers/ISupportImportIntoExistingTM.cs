/*
 * Lets a TM import handler import into an existing translation memory given by GUID.
 */
using System;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers
{
	public interface ISupportImportIntoExistingTM
	{
		ResourceImportResult<RentaZo.TranslationMemory.Common.TMGlobalInfo> ImportIntoExistingTM(Guid intoTMGuid);
	}
}
