/*
 * Identifies by Guid the existing corpus that the settings direct an import into.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;

public record ImportIntoLiveDocsTarget(Guid Guid);
