namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// A document's workflow status on the server: a ready and an in-progress stage for each role,
	/// in steps of 1000.
	/// </summary>
	public static class MWWorkflowStatus
	{
		public const ushort Undefined = 0;
		public const ushort ReadyForTranslation = 1000;
		public const ushort InTranslation = 2000;
		public const ushort ReadyForReview1 = 3000;
		public const ushort InReview1 = 4000;
		public const ushort ReadyForReview2 = 5000;
		public const ushort InReview2 = 6000;
		public const ushort Completed = 7000;
	}
}
