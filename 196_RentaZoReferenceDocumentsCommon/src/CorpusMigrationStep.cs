/*
 * Tag strictness levels, with strict at zero, and the ordered steps a corpus migration passes
 * through.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public enum CorpusITagStrictness
	{
		Strict = 0,
		Medium,
		Permissive
	}

    public enum CorpusMigrationStep
    {
		Prepare,
		MigrateDocument,
	    UpdateIndexQueues,
		Finalizing,
        Finished
    }
}
