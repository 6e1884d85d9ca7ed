/*
 * Lets a LiveDocs handler import into an existing corpus given by GUID.
 */
using System;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers
{
	public interface ISupportImportIntoExistingLiveDocs
	{
		LiveDocsImportResult ImportIntoExistingLiveDocs(Guid intoLiveDocsGuid);
	}
}
