namespace RentaZo.Common
{
	/// <summary>
	/// Where the handoff of a document to a role stands (stored per role as a small int; an unset
	/// value reads as 0, NotSent).
	/// </summary>
	public enum DocHandoffDeliveryStatus
	{
		NotSent,
		InProgress
	}
}
