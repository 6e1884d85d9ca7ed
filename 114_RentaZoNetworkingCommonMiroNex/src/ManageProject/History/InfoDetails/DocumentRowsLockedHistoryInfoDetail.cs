/*
 * History detail that records which row-lock options were used for a document, as nine independent
 * flags under the DocumentRowsLocked tag.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class DocumentRowsLockedHistoryInfoDetail : HistoryInfoDetailBase {
		/// <summary>
		/// Every flag defaults to false, so any option that is not set reads as false.
		/// </summary>
		public bool LockSegments { get; set; }
		public bool LockAllRows { get; set; }
		public bool LockConfirmed { get; set; }
		public bool LockReviewer1Confirmed { get; set; }
		public bool LockProofread { get; set; }
		public bool LockPreTranslated { get; set; }
		public bool LockRepetitions { get; set; }
		public bool LockNonRepetitions { get; set; }
		public bool LockRowsInDifferentLang { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.DocumentRowsLocked;
	}
}
