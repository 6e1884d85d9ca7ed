using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Base class of the settings of document export actions.
	/// </summary>
	[Serializable]
	public abstract class ServerDocumentExportSettingsBase : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Rule followed when exporting translation document.
		/// </summary>
		public string ExportPathRule;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerDocumentExportSettingsBase"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		/// <param name="exportPathRule">Rule followed when exporting translation document.</param>
		public ServerDocumentExportSettingsBase(AutomatedActionScopes scope, string exportPathRule) : base(scope)
		{
			// The rule is stored exactly as given; this base class supplies no default path.
			ExportPathRule = exportPathRule;
		}

		/// <inheritdoc/>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			ServerDocumentExportSettingsBase settings = originalData as ServerDocumentExportSettingsBase;

			// Derived classes that call this share the type check, the base comparison and the
			// path rule comparison.
			return settings != null &&
				   base.IsTheSame(originalData) &&
				   ExportPathRule == settings.ExportPathRule;
		}

		/// <inheritdoc/>
		public override bool IsEmpty => false;
	}
}
