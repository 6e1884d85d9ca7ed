/*
 * History detail for a created snapshot that holds its minor version number under the
 * DocumentSnapshotCreated tag.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class DocumentSnapshotCreatedHistoryInfoDetail : HistoryInfoDetailBase {
		/// <summary>
		/// Defaults to 0 when not set.
		/// </summary>
		public int MinorVersion { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.DocumentSnapshotCreated;
	}
}
