using RentaZo.CP.Common.MgtInterface;

namespace RentaZo.CP.Client.Forms
{
	/// <summary>
	/// Chooses a folder of the connector's repository, starting at the given one.
	/// Written from its caller (ConnectorInterface.ShowSelectContainerDialog); no part holds it.
	/// </summary>
	public class ServerFolderBrowserForm : ServerBrowserForm
	{
		public ServerFolderBrowserForm(string connectorId, string selectedPath, ConnectionParam[] connectionParams)
			: base(connectorId, connectionParams, false)
		{
			Text = "Select Folder";
			SetPath(selectedPath);
		}
	}
}
