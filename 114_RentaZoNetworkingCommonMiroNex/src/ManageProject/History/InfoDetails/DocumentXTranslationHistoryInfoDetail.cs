/*
 * History detail tagged DocumentXTranslation with one mid-project update flag, which is false
 * unless set.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class DocumentXTranslationHistoryInfoDetail : HistoryInfoDetailBase {
		public bool MidProjectUpdate { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.DocumentXTranslation;
	}
}
