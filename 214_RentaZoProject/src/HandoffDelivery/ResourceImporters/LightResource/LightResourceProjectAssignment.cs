/*
 * Holds the object id of one light resource assignment.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource;

public record LightResourceProjectAssignment(string ObjectId);
