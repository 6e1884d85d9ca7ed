/*
 * Settings for a lock or unlock pass over segments: the scope goes to AutomatedActionSettingsBase
 * and nine flags plus one length are stored here. LockSegments and ConditionalLock sit beside
 * seven LockUnlock flags, and the constructor copies every value as passed without enforcing any
 * combination of them.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class LockSegmentsSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public bool LockSegments { get; private set; }

		[DataMember]
		public bool ConditionalLock { get; private set; }

		[DataMember]
		public bool LockUnlockConfirmed { get; private set; }

		[DataMember]
		public bool LockUnlockProofread { get; private set; }

		[DataMember]
		public bool LockUnlockRev1Confirmed { get; private set; }

		[DataMember]
		public bool LockUnlockPreTranslated { get; private set; }

		[DataMember]
		public bool LockUnlockRepetitions { get; private set; }

		[DataMember]
		public bool LockUnlockNonRepetitions { get; private set; }

		[DataMember]
		public bool LockUnlockDifferentLanguage { get; private set; }

		[DataMember]
		public int DifferentLanguageMinSegmentLength { get; private set; }

		/// <summary>
		/// The ten arguments after scope map by position to the properties above; since nine are
		/// bool, a swapped pair compiles without warning.
		/// </summary>
		public LockSegmentsSettings(AutomatedActionScope scope, bool lockSegments, bool conditionalLock, bool lockUnlockConfirmed, bool lockUnlockProofread, bool lockUnlockRev1Confirmed, bool lockUnlockPreTranslated, bool lockUnlockRepetitions, bool lockUnlockNonRepetitions, bool lockUnlockDifferentLanguage, int differentLanguageMinSegmentLength)
			: base(scope)
		{
			LockSegments = lockSegments;
			ConditionalLock = conditionalLock;
			LockUnlockConfirmed = lockUnlockConfirmed;
			LockUnlockProofread = lockUnlockProofread;
			LockUnlockRev1Confirmed = lockUnlockRev1Confirmed;
			LockUnlockPreTranslated = lockUnlockPreTranslated;
			LockUnlockRepetitions = lockUnlockRepetitions;
			LockUnlockNonRepetitions = lockUnlockNonRepetitions;
			LockUnlockDifferentLanguage = lockUnlockDifferentLanguage;
			// Stored even when LockUnlockDifferentLanguage is false, and not checked for zero or
			// negative values.
			DifferentLanguageMinSegmentLength = differentLanguageMinSegmentLength;
		}
	}
}
