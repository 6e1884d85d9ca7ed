namespace RentaZo.Common.Network.BackgroundTasks {
	/// <summary>
	/// A background task as the task list shows it (in no part; written from its caller,
	/// BackroundTaskInfoByProgressComparer): its progress, or none while the task reports no
	/// progress.
	/// </summary>
	public class BackgroundTaskDisplayedInfo {
		public float? ProgressFloat { get; set; }
	}
}
