using System.ComponentModel;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment.MT.GUI;

namespace RentaZo.Project
{
	/// <summary>
	/// The MT settings page of a server project's settings (ServerProjectSettingsControl builds it for its
	/// document and binds it to the project's "MTSettings" registry with the server project behaviour). No part
	/// holds it: written from that caller on 210's MT settings resource list, whose list, assignment and
	/// defaults are BasicResourceControl's.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class ServerProjectMTSettingsResourceControl : MTSettingsResourceControl
	{
		/// <param name="document">The server project whose settings page shows the list (the registry and
		/// languages come through SetServerProjectBehavior).</param>
		public ServerProjectMTSettingsResourceControl(ServerProjectDocument document, ResourceControlDisplayMode displayMode)
			: base(displayMode)
		{
		}
	}
}
