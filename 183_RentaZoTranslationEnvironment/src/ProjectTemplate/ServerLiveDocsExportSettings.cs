using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The settings of Export LiveDocs action.
	/// </summary>
	[Serializable]
	public class ServerLiveDocsExportSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Rule followed when exporting Live Docs.
		/// </summary>
		public string ExportPathRule;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLiveDocsExportSettings"/> class.
		/// </summary>
		public ServerLiveDocsExportSettings() : this(AutomatedActionScopes.Project)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLiveDocsExportSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		public ServerLiveDocsExportSettings(AutomatedActionScopes scope) : base(scope)
		{
			// The default uses a two-digit year, unlike the four-digit Year placeholder in the
			// reviewer change report rule.
			ExportPathRule = string.Format("{0}\\{1}-{2}-{3}-{4}_{5}-{6}",
				RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("FolderName.LiveDocs"),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.LiveDocsName),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TwoDigitYear),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute));
		}

		/// <inheritdoc/>
		public override AutomatedActionSettingsBase Clone() =>
			new ServerLiveDocsExportSettings(Scope)
			{
				ExportPathRule = ExportPathRule
			};

		/// <inheritdoc/>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			// Only the path rule is specific to this class; the remaining fields are compared by
			// the base.
			ServerLiveDocsExportSettings settings = originalData as ServerLiveDocsExportSettings;

			return settings != null &&
				   base.IsTheSame(originalData) &&
				   ExportPathRule == settings.ExportPathRule;
		}
	
		/// <inheritdoc/>
		public override bool IsEmpty => false;
	}
}
