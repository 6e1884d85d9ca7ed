using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.CP.Common;
using RentaZo.CP.Common.MgtInterface;
using ConnectorDirector = RentaZo.CP.Connectors.Interfaces.ConnectorDirector;
using RentaZo.CP.Connectors.Interfaces.Gui;

namespace RentaZo.CP.Client.Controls.ConnectionProperties
{
	/// <summary>
	/// The general tab: name, description, update method, and the connector with its own settings
	/// panel. The connector is chosen among the activated ones for a new or cloned connection and
	/// is fixed when updating.
	/// Written from its caller (ConnectionPropertiesForm); no part holds it.
	/// </summary>
	public class GeneralConnectionPropertiesControl : UserControl, IConnectionPropertiesTab, IGetConnectorParams
	{
		private readonly ConnectionPropertiesForm.ShowModeEnum showMode;
		private readonly ConnectionInfo connectionInfo;
		private readonly TextBox tbName = new TextBox();
		private readonly TextBox tbDescription = new TextBox();
		private readonly ComboBox cbConnector = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox cbUpdateMethod = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly Panel pnlConnector = new Panel { Dock = DockStyle.Fill };
		private IConnectionPropertiesControl connectorControl;

		public event EventHandler ConnectorChanged;

		public GeneralConnectionPropertiesControl(ConnectionPropertiesForm.ShowModeEnum showMode, ConnectionInfo connectionInfo, string[] activatedConnectorIds)
		{
			this.showMode = showMode;
			this.connectionInfo = connectionInfo;

			var fields = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
			addRow(fields, "Name:", tbName);
			addRow(fields, "Description:", tbDescription);
			addRow(fields, "Connector:", cbConnector);
			addRow(fields, "Update method:", cbUpdateMethod);
			Controls.Add(pnlConnector);
			Controls.Add(fields);

			cbUpdateMethod.Items.AddRange(Enum.GetNames(typeof(UpdateMethod)));
			cbUpdateMethod.SelectedItem = connectionInfo.UpdateMethod.ToString();
			tbName.Text = connectionInfo.Name;
			tbDescription.Text = connectionInfo.Description;

			// Updating keeps the connection's connector; new and cloned ones choose among the activated.
			IEnumerable<string> ids = showMode == ConnectionPropertiesForm.ShowModeEnum.Update
				? new[] { connectionInfo.ConnectorId }
				: (activatedConnectorIds ?? new string[0]).Where(id => ConnectorManager.Instance.GetConnector(id) != null);
			foreach (string id in ids)
				cbConnector.Items.Add(new ConnectorItem(id));
			cbConnector.Enabled = showMode != ConnectionPropertiesForm.ShowModeEnum.Update;
			cbConnector.SelectedIndexChanged += (s, e) => connectorSelected();
			cbConnector.SelectedItem = cbConnector.Items.Cast<ConnectorItem>().FirstOrDefault(i => i.Id == connectionInfo.ConnectorId);
			if (cbConnector.SelectedItem == null && cbConnector.Items.Count > 0)
				cbConnector.SelectedIndex = 0;
		}

		private static void addRow(TableLayoutPanel table, string label, Control control)
		{
			control.Dock = DockStyle.Fill;
			table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			table.Controls.Add(control);
		}

		private void connectorSelected()
		{
			pnlConnector.Controls.Clear();
			connectorControl = null;
			ConnectorDirector director = ConnectorManager.Instance.GetConnector(ConnectorId);
			if (director != null)
			{
				connectorControl = director.CreateConnectionPropertiesControl();
				// The connection's own settings are shown while it keeps its connector.
				if (ConnectorId == connectionInfo.ConnectorId && connectionInfo.ConnectionParams != null)
					connectorControl.InitControlsOnUpdate(SvcAdapter.Out.ConvertConnectionArray(connectionInfo.ConnectionParams));
				else
					connectorControl.InitControlsOnNew();
				var control = connectorControl as Control;
				if (control != null)
				{
					control.Dock = DockStyle.Fill;
					pnlConnector.Controls.Add(control);
				}
			}
			if (ConnectorChanged != null)
				ConnectorChanged(this, EventArgs.Empty);
		}

		public string ConnectorId
		{
			get { return cbConnector.SelectedItem == null ? null : ((ConnectorItem)cbConnector.SelectedItem).Id; }
		}

		public ConnectionParam[] GetConnectionParams()
		{
			return connectorControl == null ? new ConnectionParam[0] : SvcAdapter.In.ConvertConnectionArray(connectorControl.GetDataFromControls());
		}

		public bool SupportsImportSettings()
		{
			ConnectorDirector director = ConnectorManager.Instance.GetConnector(ConnectorId);
			return director != null && director.SupportsImportSettings();
		}

		public bool Validate(List<string> errorMessages)
		{
			bool valid = true;
			if (String.IsNullOrWhiteSpace(tbName.Text))
			{
				errorMessages.Add("The connection has no name.");
				valid = false;
			}
			if (connectorControl == null)
			{
				errorMessages.Add("No connector is selected.");
				return false;
			}
			string[] connectorMessages;
			if (!connectorControl.ValidatePropsOnOk(out connectorMessages))
			{
				errorMessages.AddRange(connectorMessages ?? new string[0]);
				valid = false;
			}
			return valid;
		}

		public void Finish()
		{
			connectionInfo.Name = tbName.Text;
			connectionInfo.Description = tbDescription.Text;
			connectionInfo.UpdateMethod = (UpdateMethod)Enum.Parse(typeof(UpdateMethod), (string)cbUpdateMethod.SelectedItem);
			connectionInfo.ConnectorId = ConnectorId;
			connectionInfo.ConnectionParams = GetConnectionParams();
		}

		/// <summary>
		/// A connector in the list, shown by its friendly name.
		/// </summary>
		private class ConnectorItem
		{
			public readonly string Id;

			public ConnectorItem(string id)
			{
				Id = id;
			}

			public override string ToString()
			{
				ConnectorDirector director = ConnectorManager.Instance.GetConnector(Id);
				return director == null ? String.Format("Unknown ({0})", Id) : director.GetConnectorInfo().FriendlyName;
			}
		}
	}
}
