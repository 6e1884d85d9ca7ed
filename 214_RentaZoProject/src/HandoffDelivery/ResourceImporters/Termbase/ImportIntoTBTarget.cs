/*
 * Names an existing termbase by Guid to import into, and whether missing languages may be added.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;

public record ImportIntoTBTarget(Guid Guid, bool AddMissingLanguages);
