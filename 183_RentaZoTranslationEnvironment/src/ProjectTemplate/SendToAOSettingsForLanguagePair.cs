using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Language pair specific settings of a send to aligned original action.
	/// </summary>
	[Serializable]
	public class SendToAOSettingsForLanguagePair
	{
		/// <summary>
		/// Source language.
		/// </summary>
		public string SourceLanguage;

		/// <summary>
		/// Target language.
		/// </summary>
		public string TargetLanguage;

		/// <summary>
		/// Indicates whether the action is enabled.
		/// </summary>
		public bool IsEnabled;

		/// <summary>
		/// Indicates whether the segments that have been edited should be sent.
		/// </summary>
		public bool SendEditedSegments;

		/// <summary>
		/// Indicates whether the segments that are not started or have fragment assembled status should be sent.
		/// </summary>
		public bool SendNotStartedOrFragAssSegments;

		/// <summary>
		/// Indicates whether the pretranslated segments should be sent.
		/// </summary>
		public bool SendPreTranslatedSegments;

		/// <summary>
		/// Match rate used for the automatic pretranslation of the segments.
		/// </summary>
		public byte PreTransMatchRate;

		/// <summary>
		/// Domain combination code.
		/// </summary>
		public long? DomainCombinationCode;

		/// <summary>
		/// Domain combination name.
		/// </summary>
		public string DomainCombinationName;

		/// <summary>
		/// Id of the MiroNex project.
		/// </summary>
		public int? ProjectId;

		/// <summary>
		/// Job creation waiting timeout (in seconds).
		/// </summary>
		public int JobTimeout;

		/// <summary>
		/// Indicates whether snapshot of the translation document before the job creation must be saved.
		/// </summary>
		public bool CreateBeforeSnapshot;

		/// <summary>
		/// Comment of the translation document snapshot before the job creation.
		/// </summary>
		public string BeforeSnapshotComment;

		/// <summary>
		/// Indicates whether the snapshot of the translation document after the job creation must be saved.
		/// </summary>
		public bool CreateAfterSnapshot;

		/// <summary>
		/// Comment of the translation document snapshot after the job creation.
		/// </summary>
		public string AfterSnapshotComment;

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToAOSettingsForLanguagePair"/> class.
		/// </summary>
		public SendToAOSettingsForLanguagePair()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToAOSettingsForLanguagePair"/> class.
		/// </summary>
		public SendToAOSettingsForLanguagePair(string sourceLanguage, string targetLanguage)
		{
			// Only the language codes come from the caller; the remaining values form the defaults
			// for a new pair.
			SourceLanguage = sourceLanguage;
			TargetLanguage = targetLanguage;

			IsEnabled = false;
			SendEditedSegments = false;
			// Of the three segment groups, only not-started or fragment-assembled segments are
			// sent by default.
			SendNotStartedOrFragAssSegments = true;
			SendPreTranslatedSegments = false;
			// The match rate is stored as a byte, so it can hold 0 to 255; 80 is the default rate
			// for pretranslation.
			PreTransMatchRate = 80;
			DomainCombinationCode = null;
			DomainCombinationName = null;
			ProjectId = null;
			// The timeout is in seconds, so the default waits 1 second for job creation.
			JobTimeout = 1;
			CreateBeforeSnapshot = false;
			CreateAfterSnapshot = false;
		}

		/// <summary>
		/// Compares the current instance to the specified instance.
		/// </summary>
		/// <param name="originalData">The instance to compare to.</param>
		public bool IsTheSame(SendToAOSettingsForLanguagePair originalData)
		{
			// The argument is dereferenced without a check, so a null argument throws;
			// SendToAOSettings only passes list entries here.
			return
				this.SourceLanguage == originalData.SourceLanguage &&
				this.TargetLanguage == originalData.TargetLanguage &&
				this.IsEnabled == originalData.IsEnabled &&
				this.SendEditedSegments == originalData.SendEditedSegments &&
				this.SendNotStartedOrFragAssSegments == originalData.SendNotStartedOrFragAssSegments &&
				this.SendPreTranslatedSegments == originalData.SendPreTranslatedSegments &&
				this.PreTransMatchRate == originalData.PreTransMatchRate &&
				this.DomainCombinationCode == originalData.DomainCombinationCode &&
				this.DomainCombinationName == originalData.DomainCombinationName &&
				this.ProjectId == originalData.ProjectId &&
				this.JobTimeout == originalData.JobTimeout &&
				this.CreateBeforeSnapshot == originalData.CreateBeforeSnapshot &&
				this.BeforeSnapshotComment == originalData.BeforeSnapshotComment &&
				this.CreateAfterSnapshot == originalData.CreateAfterSnapshot &&
				this.AfterSnapshotComment == originalData.AfterSnapshotComment;
		}

		/// <summary>
		/// Creates a clone of current settings object.
		/// </summary>
		public SendToAOSettingsForLanguagePair Clone()
		{
			// Every field is copied, including the two snapshot comments that the language-pair
			// constructor leaves unset; keep this list in step with IsTheSame.
			SendToAOSettingsForLanguagePair clonedSettings = new SendToAOSettingsForLanguagePair()
			{
				SourceLanguage = this.SourceLanguage,
				TargetLanguage = this.TargetLanguage,
				IsEnabled = this.IsEnabled,
				SendEditedSegments = this.SendEditedSegments,
				SendNotStartedOrFragAssSegments = this.SendNotStartedOrFragAssSegments,
				SendPreTranslatedSegments = this.SendPreTranslatedSegments,
				PreTransMatchRate = this.PreTransMatchRate,
				DomainCombinationCode = this.DomainCombinationCode,
				DomainCombinationName = this.DomainCombinationName,
				ProjectId = this.ProjectId,
				JobTimeout = this.JobTimeout,
				CreateBeforeSnapshot = this.CreateBeforeSnapshot,
				BeforeSnapshotComment = this.BeforeSnapshotComment,
				CreateAfterSnapshot = this.CreateAfterSnapshot,
				AfterSnapshotComment = this.AfterSnapshotComment
			};

			return clonedSettings;
		}
	}
}
