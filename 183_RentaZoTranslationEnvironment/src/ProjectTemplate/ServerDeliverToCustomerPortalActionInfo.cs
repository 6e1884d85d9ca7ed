using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to deliver to customer portal
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class ServerDeliverToCustomerPortalActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerDeliverToCustomerPortalActionInfo"/> class.
		/// </summary>
		public ServerDeliverToCustomerPortalActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerDeliverToCustomerPortalActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public ServerDeliverToCustomerPortalActionInfo(Guid actionId, ServerDeliverToCustomerPortalSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.ServerDeliverToCustomerPortal;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> string.Empty;

		/// <summary>
		/// Clones the current instance of <see cref="ServerDeliverToCustomerPortalActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone() => new ServerDeliverToCustomerPortalActionInfo(ActionId,
			Settings.Clone() as ServerDeliverToCustomerPortalSettings);
	}
}
