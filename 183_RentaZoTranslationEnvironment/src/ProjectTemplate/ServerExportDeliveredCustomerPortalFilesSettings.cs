using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The settings of an export delivered customer portal files.
	/// </summary>
	[Serializable]
	public class ServerExportDeliveredCustomerPortalFilesSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Rule followed when exporting translation document.
		/// </summary>
		public string ExportPathRule;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportDeliveredCustomerPortalFilesSettings"/> class.
		/// </summary>
		public ServerExportDeliveredCustomerPortalFilesSettings() : this(AutomatedActionScopes.Project)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportDeliveredCustomerPortalFilesSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		public ServerExportDeliveredCustomerPortalFilesSettings(AutomatedActionScopes scope)
			: this(scope, string.Format("{0}\\{1}-out",
				RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("FolderName.CustomerPortalDeliveredFiles"),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Project)))
		{
			
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportDeliveredCustomerPortalFilesSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		/// <param name="exportPathRule">Rule followed when exporting translation document.</param>
		public ServerExportDeliveredCustomerPortalFilesSettings(AutomatedActionScopes scope,
			string exportPathRule) : base(scope)
		{
			// The rule is kept as given, null included; only the one-argument constructor builds
			// the default folder\project-out rule.
			ExportPathRule = exportPathRule;
		}

		/// <inheritdoc/>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			// Clone passes the rule through this constructor, so a copy keeps a custom rule
			// instead of the default.
			ServerExportDeliveredCustomerPortalFilesSettings settings = originalData as ServerExportDeliveredCustomerPortalFilesSettings;

			return settings != null &&
				   base.IsTheSame(originalData) &&
				   ExportPathRule == settings.ExportPathRule;
		}
	
		/// <inheritdoc/>
		public override bool IsEmpty => false;
	
		/// <inheritdoc/>
		public override AutomatedActionSettingsBase Clone() =>
			new ServerExportDeliveredCustomerPortalFilesSettings(Scope, ExportPathRule);
	}
}
