using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Action wrapper for export. No HTML summary is rendered for it.
	/// </summary>
	[Serializable]
	public class ExportActionInfo : AutomatedActionInfo
	{
		public ExportActionInfo() : base()
		{
		}

		public ExportActionInfo(Guid actionId, ExportSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return String.Empty;
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.Export; }
		}

		public override AutomatedActionInfo Clone()
		{
			// Clones the settings and keeps the same ActionId.
			return new ExportActionInfo(this.ActionId, this.Settings.Clone() as ExportSettings);
		}
	}

	/// <summary>
	/// Export settings with a single flag.
	/// </summary>
	[Serializable]
	public class ExportSettings : AutomatedActionSettingsBase
	{
		//Property is Null sometimes in the MultiDocumentStepDefinition class so let's add this so this would never be null.
		[OptionalField]
		public Boolean ExportTranslationsStoredPath;
		/// <summary>Whether the export is delivered to the Language Terminal (read by 214's ProjectTemplateSettingsValidator; the server copies in 062/114 hold it too).</summary>
		[OptionalField]
		public Boolean DeliverToLT;

		public ExportSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		public ExportSettings(AutomatedActionScopes scope) : base(scope)
		{
			// Defaults to true for new instances. Serialized data without this field deserializes
			// as false, because the field is optional.
			ExportTranslationsStoredPath = true;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			return new ExportSettings(Scope)
			{
				ExportTranslationsStoredPath = this.ExportTranslationsStoredPath,
				DeliverToLT = this.DeliverToLT
			};
		}

		/// <summary>
		/// Returns false for null or another type, or when the base fields or the flag differ.
		/// </summary>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			ExportSettings originalSettings = originalData as ExportSettings;

			return originalSettings != null && base.IsTheSame(originalData)
				&& this.ExportTranslationsStoredPath == originalSettings.ExportTranslationsStoredPath;
		}

		public override bool IsEmpty
		{
			get
			{
				// Always false, so export is never skipped.
				return false; // export is never considered empty
			}
		}
	}
}
