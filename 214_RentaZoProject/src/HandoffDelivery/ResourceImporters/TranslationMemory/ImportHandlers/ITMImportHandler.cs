/*
 * Runs one TM import returning a result over TMGlobalInfo, and lists project assignments for a TM
 * info or TMX path.
 */
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers
{
	public interface ITMImportHandler
	{
		ResourceImportResult<RentaZo.TranslationMemory.Common.TMGlobalInfo> Import();
		IReadOnlyCollection<TMProjectAssignment> GetTMProjectAssignments(string tmInfoOrTmxPath);
	}
}
