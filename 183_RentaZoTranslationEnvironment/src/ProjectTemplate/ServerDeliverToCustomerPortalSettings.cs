using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The settings of deliver to customer portal.
	/// </summary>
	[Serializable]
	public class ServerDeliverToCustomerPortalSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerDeliverToCustomerPortalSettings"/> class.
		/// </summary>
		public ServerDeliverToCustomerPortalSettings() : this(AutomatedActionScopes.Project)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerDeliverToCustomerPortalSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		public ServerDeliverToCustomerPortalSettings(AutomatedActionScopes scope) : base(scope)
		{
		}

		/// <inheritdoc/>
		public override AutomatedActionSettingsBase Clone() => new ServerDeliverToCustomerPortalSettings(Scope);
		
		/// <inheritdoc/>
		public override bool IsEmpty => true;
	}
}
