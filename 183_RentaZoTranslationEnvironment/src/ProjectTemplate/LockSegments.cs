/*
 * Defines the lock-segments action and its settings: a set of lock or unlock switches plus a
 * minimum length for the different-language case. The action info forwards HTML rendering to the
 * settings with the parameters only and clones by wrapping a settings clone under the same
 * ActionId. Clone and IsTheSame each handle all ten settings fields, so a new field must be added
 * to both to be copied and compared.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class LockSegmentsActionInfo : AutomatedActionInfo
	{
		public LockSegmentsActionInfo() : base()
		{
		}

		public LockSegmentsActionInfo(Guid actionId, LockSegmentsSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return (this.Settings as LockSegmentsSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.LockSegments; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new LockSegmentsActionInfo(this.ActionId, this.Settings.Clone() as LockSegmentsSettings);
		}
	}

	[Serializable]
	public class LockSegmentsSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Of these switches, only LockSegments, ConditionalLock and LockUnlockPreTranslated start
		/// as true; the rest start as false.
		/// </summary>
		public Boolean LockSegments;
		public Boolean ConditionalLock;
		public Boolean LockUnlockConfirmed;
		public Boolean LockUnlockProofread;
		public Boolean LockUnlockRev1Confirmed;
		public Boolean LockUnlockPreTranslated;
		public Boolean LockUnlockRepetitions;
		public Boolean LockUnlockNonRepetitions;
		public Boolean LockUnlockDifferentLanguage;
		/// <summary>
		/// Starts at 3. This code accepts any Int32, including zero or negative values, and copies
		/// and compares it unchanged.
		/// </summary>
		public Int32 DifferentLanguageMinSegmentLength;

		public LockSegmentsSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		public LockSegmentsSettings(AutomatedActionScopes scope) : base(scope)
		{
			this.LockSegments = true;
			this.ConditionalLock = true;
			this.LockUnlockPreTranslated = true;
			this.DifferentLanguageMinSegmentLength = 3; // the default
		}

		public override AutomatedActionSettingsBase Clone()
		{
			// The constructor first writes the defaults, and then the initializer overwrites each
			// field, so the copy matches this instance even where it differs from those defaults.
			return new LockSegmentsSettings(Scope)
			{
				LockSegments = this.LockSegments,
				ConditionalLock = this.ConditionalLock,
				LockUnlockConfirmed = this.LockUnlockConfirmed,
				LockUnlockProofread = this.LockUnlockProofread,
				LockUnlockRev1Confirmed = this.LockUnlockRev1Confirmed,
				LockUnlockPreTranslated = this.LockUnlockPreTranslated,
				LockUnlockRepetitions = this.LockUnlockRepetitions,
				LockUnlockNonRepetitions = this.LockUnlockNonRepetitions,
				LockUnlockDifferentLanguage = this.LockUnlockDifferentLanguage,
				DifferentLanguageMinSegmentLength = this.DifferentLanguageMinSegmentLength
			};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			LockSegmentsSettings originalSettings = originalData as LockSegmentsSettings;

			// Short-circuits in order: null or another type gives false, then base.IsTheSame is
			// checked, then the fields in sequence.
			return originalSettings != null && base.IsTheSame(originalData)
				&& this.LockSegments == originalSettings.LockSegments
				&& this.ConditionalLock == originalSettings.ConditionalLock
				&& this.LockUnlockConfirmed == originalSettings.LockUnlockConfirmed
				&& this.LockUnlockProofread == originalSettings.LockUnlockProofread
				&& this.LockUnlockRev1Confirmed == originalSettings.LockUnlockRev1Confirmed
				&& this.LockUnlockPreTranslated == originalSettings.LockUnlockPreTranslated
				&& this.LockUnlockRepetitions == originalSettings.LockUnlockRepetitions
				&& this.LockUnlockNonRepetitions == originalSettings.LockUnlockNonRepetitions
				&& this.LockUnlockDifferentLanguage == originalSettings.LockUnlockDifferentLanguage
				&& this.DifferentLanguageMinSegmentLength == originalSettings.DifferentLanguageMinSegmentLength;
		}

		public override bool IsEmpty
		{
			get
			{
				return false; // never skip lock segments
			}
		}
	}
}
