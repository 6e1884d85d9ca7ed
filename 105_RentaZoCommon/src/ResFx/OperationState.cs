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
		ServerDoesNotHaveChanges,
		// The heavy-resource list rows' own states (147's HeavyResourceControl, 209/134/136/158's rows), appended as
		// distinct values: this enum is saved by name (ResourceInfo, SimpleInfoOfOtherResources), so no aliases.
		// A row's resource is damaged (TB rows; 158's corpus rows: invalid).
		BROKEN,
		invalid,
		// A TB row whose database no heavy operation uses (ICON), and 158's (idle).
		ICON,
		idle,
		// A row whose resource a heavy operation uses (TB: INUSE, 158: busyWithTelemetry).
		INUSE,
		busyWithTelemetry,
		// A row whose operation runs (134: Processing, 136: InProgress, 158: Processing) or waits to run (158: Pending).
		Processing,
		InProgress,
		Pending,
		// A TB row marked for deletion.
		WaitingToDelete,
		// Muse rows: trained, not trained, cannot be trained (not intact).
		Trained,
		Untrained,
		Untrainable,
		// A TM row while it trains (147 HeavyResourceControl: its commands stay off).
		Training,
		// A server-project resource listed in project mode that is not published on this server (147 HeavyResourceControl).
		NotPublished
	}
}
