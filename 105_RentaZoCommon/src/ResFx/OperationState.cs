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
		PropertyOrDataUpdateInProgress,
		// 022's IgnoreListsControl: a server list with no changes of its own (not checked out); appended, ResourceInfo is serialized.
		ServerDoesNotHaveChanges
	}
}
