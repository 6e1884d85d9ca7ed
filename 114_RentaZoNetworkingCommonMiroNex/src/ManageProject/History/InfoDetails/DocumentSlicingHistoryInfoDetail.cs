/*
 * History detail for document slicing that stores the part count under the DocumentSlicing type
 * tag.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class DocumentSlicingHistoryInfoDetail : HistoryInfoDetailBase {
		/// <summary>
		/// Defaults to 0, and no range is enforced.
		/// </summary>
		public int NumberOfParts { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.DocumentSlicing;
	}
}
