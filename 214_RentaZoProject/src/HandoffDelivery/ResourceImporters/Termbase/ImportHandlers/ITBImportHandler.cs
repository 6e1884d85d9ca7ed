/*
 * Runs one termbase import, returning a result over TBGlobalInfo, and lists the termbase's project
 * assignments.
 */
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers
{
	public interface ITBImportHandler
	{
		ResourceImportResult<RentaZo.Termbase.Common.TBGlobalInfo> Import();
		IReadOnlyCollection<TBProjectAssignment> GetTBProjectAssignments();
	}
}
