namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
	/// <summary>
	/// A document's handoff status for one role, as the byte that its workflow info stores per role
	/// (ProjectTranslationDocumentInfo.SetHandoffStatusForRole). The values follow the handoff status
	/// images of the translations tab (not applicable, handoff needed, handed off, partially
	/// delivered, delivered). No part holds it: written from its caller (HandoffChecksController).
	/// </summary>
	public static class HandoffDocumentStatus
	{
		/// <summary>No one is assigned in the role, so there is nothing to hand off.</summary>
		public const byte NoHandoff = 0;

		/// <summary>The assignment differs from the last handoff's: a new handoff is needed.</summary>
		public const byte Changed = 1;

		/// <summary>Handed off, nothing delivered back yet.</summary>
		public const byte InProgress = 2;

		// The bytes the delivery receiver stores (HandoffRecieveDeliveryController) and the translations tab reads.
		public const byte PartiallyDelivered = 4;

		public const byte Delivered = 8;
	}
}
