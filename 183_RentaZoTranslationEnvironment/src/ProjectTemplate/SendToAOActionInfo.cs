using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to send to aligned original
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class SendToAOActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SendToAOActionInfo"/> class.
		/// </summary>
		public SendToAOActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToAOActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public SendToAOActionInfo(Guid actionId, SendToAOSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.SendToAO;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> (Settings as SendToAOSettings).GetSettingsAsHtml(renderingParameters);
		
		/// <summary>
		/// Clones the current instance of <see cref="SendToAOActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone()
			=> new SendToAOActionInfo(ActionId, Settings.Clone() as SendToAOSettings);
	}
}
