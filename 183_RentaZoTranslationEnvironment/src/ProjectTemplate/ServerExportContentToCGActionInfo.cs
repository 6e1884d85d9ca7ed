using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to export content to CG
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class ServerExportContentToCGActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportContentToCGActionInfo"/> class.
		/// </summary>
		public ServerExportContentToCGActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportContentToCGActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public ServerExportContentToCGActionInfo(Guid actionId, ServerExportContentToCGSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.ServerExportContentToCG;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> string.Empty;

		/// <summary>
		/// Clones the current instance of <see cref="ServerExportContentToCGActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone() => new ServerExportContentToCGActionInfo(ActionId,
			Settings.Clone() as ServerExportContentToCGSettings);
	}
}
