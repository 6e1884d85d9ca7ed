using System;

namespace RentaZo.Common
{
	/// <summary>
	/// The choices of a confirm-and-update run: which rows it confirms, which TM it updates and whose
	/// user name it writes. Callers written against different versions use several names for one
	/// choice; those names share a value.
	/// </summary>
	public static class ConfirmAndUpdateEnums
	{
		/// <summary>
		/// The row states a run confirms, as flags.
		/// </summary>
		[Flags]
		public enum Statuses
		{
			None = 0,
			Edited = 1,
			Confirmed = 2,
			Reviewer1Confirmed = 4,
			Reviewed1_Confirmed = Reviewer1Confirmed,
			Proofread = 8,
			PreTranslated = 16,
			Locked = 32,
			NewStatus = 64,
			Translated = 128,
			NeedsRevision1 = 256,
			Rejected = 512,
			Untranslated = 1024,
			AnyStatus = 2048,
			All = Edited | Confirmed | Reviewer1Confirmed | Proofread | PreTranslated | Locked,
		}

		public enum UpdateTMBehaviors
		{
			None = 0,
			NotUpdate = None,
			Never = None,
			UpdateMasterTM = 1,
			UpdateMaster = UpdateMasterTM,
			MasterTM = UpdateMasterTM,
			UpdateWorkingTM = 2,
			UpdatePrimary = UpdateWorkingTM,
			WorkingTM = UpdateWorkingTM,
		}

		public enum UserNameBehaviors
		{
			UseOriginal = 0,
			UseProjectUser = 1,
			UseRoleAndGivenUser = 2,
		}
	}
}
