/*
 * Carries only what a remote TM handler needs: TM operations, the project, and the package TM
 * description with its assignments.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public record RemoteTMHandlerContext
{
	public required IHandoffTMFunctions TMFunctions { get; init; }

	public required ProjectBasicInfo ProjectInfo { get; init; }

	public required PackageTMInfo PackageTMInfo { get; init; }
}
