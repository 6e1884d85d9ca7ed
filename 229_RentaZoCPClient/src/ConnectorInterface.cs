/*
 * Serves a connector's requests to browse the server. Each method resolves the connector's id
 * through ConnectorManager and converts the connector-side parameter array with SvcAdapter.In. It
 * then either queries MgtManager for child containers or objects, or shows a modal browser form.
 */
using System;
using RentaZo.CP.Connectors.Interfaces;
using RentaZo.CP.Client.Forms;
using System.Windows.Forms;
using RentaZo.CP.Common;

namespace RentaZo.CP.Client
{
	class ConnectorInterface : IClientApp
	{
		#region IClientApp Members

		public string[] GetChildContainers(string fullPath, ConnectionParam[] connectionParams, ConnectorDirector connectorDirector)
		{
			String connectorId = ConnectorManager.Instance.GetConnectorId(connectorDirector);

			return MgtManager.GetChildContainers(fullPath, connectorId, SvcAdapter.In.ConvertConnectionArray(connectionParams));
		}

		public string[] GetChildObjects(string fullPath, ConnectionParam[] connectionParams, ConnectorDirector connectorDirector)
		{
			String connectorId = ConnectorManager.Instance.GetConnectorId(connectorDirector);

			return MgtManager.GetChildObjects(fullPath, connectorId, SvcAdapter.In.ConvertConnectionArray(connectionParams));
		}

		/// <summary>
		/// selectedPath is replaced only when the dialog returns OK; otherwise the caller's value
		/// is left as it was passed in. The form is disposed explicitly because a form shown with
		/// ShowDialog is not disposed when it closes.
		/// </summary>
		public DialogResult ShowSelectContainerDialog(ConnectorDirector connectorDirector, ConnectionParam[] connectionParams, ref string selectedPath)
		{
			var connectorId = ConnectorManager.Instance.GetConnectorId(connectorDirector);
			var form = new ServerFolderBrowserForm(connectorId, selectedPath, SvcAdapter.In.ConvertConnectionArray(connectionParams));
			var result = form.ShowDialog();

			if (result == System.Windows.Forms.DialogResult.OK)
				selectedPath = form.getSelectedFullPath();
			form.Dispose();

			return result;
		}

		public DialogResult ShowSelectObjectDialog(ConnectorDirector connectorDirector, ConnectionParam[] connectionParams, ref string selectedFile)
		{
			var connectorId = ConnectorManager.Instance.GetConnectorId(connectorDirector);

			var form = new ServerFileBrowserForm(connectorId, SvcAdapter.In.ConvertConnectionArray(connectionParams));
			// Here the current selection is passed after construction through SetPath, while the
			// folder browser takes it in its constructor.
			form.SetPath(selectedFile);
			
			var result = form.ShowDialog();

			if (result == System.Windows.Forms.DialogResult.OK)
				selectedFile = form.getSelectedFullPath();
			form.Dispose();

			return result;
		}

		#endregion
	}
}
