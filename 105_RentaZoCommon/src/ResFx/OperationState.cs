namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// State of the operation running on a resource (ResourceInfo.OperationState).
	/// </summary>
	public enum OperationState
	{
		Ready,
		Busy,
		Stabile,
		NotExists,
		PropertyOrDataUpdateInProgress
	}
}
