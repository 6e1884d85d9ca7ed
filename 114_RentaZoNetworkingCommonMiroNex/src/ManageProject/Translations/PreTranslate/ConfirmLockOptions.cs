/*
 * Settings for confirming and locking pretranslated segments: which state qualifies, whether only
 * unambiguous matches count, whether to lock, and the expected final state.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class ConfirmLockOptions {

		[DataMember]
		public StateToConfirmAndLock ConfirmLockPretranslated { get; set; }

		[DataMember]
		public bool ConfirmLockUnambiguousMatchesOnly { get; set; }

		[DataMember]
		public bool LockPretranslated { get; set; }

		[DataMember]
		public ExpectedFinalTranslationState FinalState { get; set; }
	}
}
