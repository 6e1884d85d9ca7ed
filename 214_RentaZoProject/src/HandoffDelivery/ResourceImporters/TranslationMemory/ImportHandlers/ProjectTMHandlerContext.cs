/*
 * Adds the flag that switches new project TMs to the NGTM engine.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public record ProjectTMHandlerContext : LocalTMHandlerContext
{
	public required bool AllSourceTmsAreNgtms { get; init; }
}
