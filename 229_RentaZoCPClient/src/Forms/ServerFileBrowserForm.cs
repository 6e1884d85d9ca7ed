using RentaZo.CP.Common.MgtInterface;

namespace RentaZo.CP.Client.Forms
{
	/// <summary>
	/// Chooses a file of the connector's repository.
	/// Written from its caller (ConnectorInterface.ShowSelectObjectDialog); no part holds it.
	/// </summary>
	public class ServerFileBrowserForm : ServerBrowserForm
	{
		public ServerFileBrowserForm(string connectorId, ConnectionParam[] connectionParams)
			: base(connectorId, connectionParams, true)
		{
			Text = "Select File";
		}
	}
}
