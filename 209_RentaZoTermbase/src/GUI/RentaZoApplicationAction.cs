namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Function numbers of the termbase list's licence checks (held by no part; written from its caller,
	/// TBResourceControl, which passes them to ActivationChecker.NeedsActivation and AuthCodeHandler.GetServerAuthCode:
	/// 1 = licensed). The numbers are the ones the other callers pass for the same checks: 4200 moderated and 4400
	/// offline termbases (ClientTermbaseManager, ProjectTBManager, 160's TermBaseManagementControlEx), 18 "delete
	/// resources" (147's HeavyResourceControl.Unregister).
	/// No caller gives the number of the other four checks; they carry NotAllowed, a number no licence grants, so
	/// they refuse until their numbers are known.
	/// </summary>
	internal static class RentaZoApplicationAction
	{
		/// <summary>No licence grants this number: the check refuses.</summary>
		private const int NotAllowed = -1;

		public const int ModeratedTermbases = 4200;
		public const int OfflineTermbases = 4400;
		public const int DeleteResources = 18;

		public const int CreateLocalTBorTM = NotAllowed;
		public const int LoadResources = NotAllowed;
		public const int EditResources = NotAllowed;
		public const int AddEditTerms = NotAllowed;
	}
}
