/*
 * Marker history detail with no data of its own, only the DocumentToAsiaOnline type tag from its
 * initializer.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class DocumentToAsiaOnlineHistoryInfoDetail : HistoryInfoDetailBase {
		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.DocumentToAsiaOnline;
	}
}
