/*
 * Settings for an automated send-to-AO action, configured per language pair through a list of
 * SendToAOSettingsForLanguagePair entries. Each entry is immutable and carries its own enable
 * switch, the kinds of segments to send, a pre-translation match rate, domain and project
 * identifiers, a job timeout, and optional snapshots with comments before and after.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class SendToAOSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly List<SendToAOSettingsForLanguagePair> SettingsForLanguagePairs;

		public SendToAOSettings(AutomatedActionScope scope, List<SendToAOSettingsForLanguagePair> settingsForLanguagePairs) : base(scope) {
			this.SettingsForLanguagePairs = settingsForLanguagePairs;
		}
	}

	[DataContract]
	public class SendToAOSettingsForLanguagePair {
		[DataMember] public readonly string SourceLanguage;
		[DataMember] public readonly string TargetLanguage;
		/// <summary>
		/// IsEnabled is set per pair, so the list can hold disabled pairs that keep all their other
		/// values.
		/// </summary>
		[DataMember] public readonly bool IsEnabled;
		[DataMember] public readonly bool SendEditedSegments;
		[DataMember] public readonly bool SendNotStartedOrFragAssSegments;
		[DataMember] public readonly bool SendPreTranslatedSegments;
		/// <summary>
		/// The rate is a byte, so it can only be 0 to 255; no narrower range is checked here.
		/// </summary>
		[DataMember] public readonly byte PreTransMatchRate;
		/// <summary>
		/// The domain code and the project id are nullable, so a pair may leave them unset; the
		/// domain name is a separate string.
		/// </summary>
		[DataMember] public readonly long? DomainCombinationCode;
		[DataMember] public readonly string DomainCombinationName;
		[DataMember] public readonly int? ProjectId;
		/// <summary>
		/// A plain int with no unit or range check in this type.
		/// </summary>
		[DataMember] public readonly int JobTimeout;
		[DataMember] public readonly bool CreateBeforeSnapshot;
		[DataMember] public readonly string BeforeSnapshotComment;
		[DataMember] public readonly bool CreateAfterSnapshot;
		[DataMember] public readonly string AfterSnapshotComment;

		public SendToAOSettingsForLanguagePair(string sourceLanguage, string targetLanguage, bool isEnabled, bool sendEditedSegments, bool sendNotStartedOrFragAssSegments, bool sendPreTranslatedSegments, byte preTransMatchRate, long? domainCombinationCode, string domainCombinationName, int? projectId, int jobTimeout, bool createBeforeSnapshot, string beforeSnapshotComment, bool createAfterSnapshot, string afterSnapshotComment) {
			this.SourceLanguage = sourceLanguage;
			this.TargetLanguage = targetLanguage;
			this.IsEnabled = isEnabled;
			this.SendEditedSegments = sendEditedSegments;
			this.SendNotStartedOrFragAssSegments = sendNotStartedOrFragAssSegments;
			this.SendPreTranslatedSegments = sendPreTranslatedSegments;
			this.PreTransMatchRate = preTransMatchRate;
			this.DomainCombinationCode = domainCombinationCode;
			this.DomainCombinationName = domainCombinationName;
			this.ProjectId = projectId;
			this.JobTimeout = jobTimeout;
			this.CreateBeforeSnapshot = createBeforeSnapshot;
			this.BeforeSnapshotComment = beforeSnapshotComment;
			this.CreateAfterSnapshot = createAfterSnapshot;
			this.AfterSnapshotComment = afterSnapshotComment;
		}
	}
}
