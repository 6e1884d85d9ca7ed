/*
 * Holds the inputs shared by handlers that build a local translation memory from a TMX entry: the
 * job and progress reporting, TM operations and source, the project, the TMX path and the TM root
 * folder. It is abstract and is used through derived records.
 */
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public abstract record LocalTMHandlerContext
{
	public required IJob ParentJob { get; init; }

	public required IProgressContext ProgressContext { get; init; }

	public required IHandoffTMFunctions TMFunctions { get; init; }

	public required IHandoffTMSource TMSource { get; init; }

	public required ProjectBasicInfo ProjectInfo { get; init; }

	public required string TmxPath { get; init; }

	public required string TMRootFolder { get; init; }
}
