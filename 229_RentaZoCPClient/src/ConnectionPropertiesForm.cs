/*
 * Dialog that creates, edits or clones a connection. A factory method picks the mode and the
 * ConnectionInfo to work on, and Load builds three tab controls that all receive that
 * ConnectionInfo. The content-rules and import controls also receive the general-settings control.
 * OK validates every tab and only then calls Finish on each one. Leaving the General Settings tab
 * pushes its connection parameters into the shared ConnectionInfo, and the Import Settings page is
 * shown or hidden whenever the selected connector changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.CP.Common;
using RentaZo.CP.Common.MgtInterface;
using RentaZo.CP.Client.Controls.ConnectionProperties;

namespace RentaZo.CP.Client
{
	public partial class ConnectionPropertiesForm : Form
	{
		/// <summary>
		/// Connector ids offered for selection. The New and Clone factories set them, and in Update
		/// mode they stay null.
		/// </summary>
		private string[] activatedConnectorIds;

		public enum ShowModeEnum { New, Update, Clone };
		private ShowModeEnum ShowMode { get; set; }
		public ConnectionInfo ConnectionInfo { get; private set; }
		/// <summary>
		/// Load fills this list in the order general, content rules, import, and validation and
		/// Finish follow that order. The import control stays in the list even while its tab page
		/// is hidden.
		/// </summary>
		readonly List<IConnectionPropertiesTab> tabs = new List<IConnectionPropertiesTab>();

		public ConnectionPropertiesForm()
		{
			InitializeComponent();
		}

		public static ConnectionPropertiesForm CreateForNew(string[] activatedConnectorIds)
		{
			ConnectionPropertiesForm form = new ConnectionPropertiesForm();
			form.ShowMode = ShowModeEnum.New;

			form.ConnectionInfo = new ConnectionInfo();
			form.ConnectionInfo.ContentRules = BasicContentRules.GetDefaultContentRules();
			form.Text = "New Connection";

			form.activatedConnectorIds = activatedConnectorIds;

			return form;
		}

		public static ConnectionPropertiesForm CreateForUpdate(ConnectionInfo connectionInfo)
		{
			ConnectionPropertiesForm form = new ConnectionPropertiesForm();
			form.ShowMode = ShowModeEnum.Update;

			// Update mode works on the caller's own instance, which is why Load registers a
			// restore of its parameters when the dialog is not confirmed.
			form.ConnectionInfo = connectionInfo;
			form.Text = "Connection Properties";

			return form;
		}

		public static ConnectionPropertiesForm CreateForCloning(ConnectionInfo connectionInfo, string[] activatedConnectorIds)
		{
			ConnectionPropertiesForm form = new ConnectionPropertiesForm();
			form.ShowMode = ShowModeEnum.Clone;
			// Clone mode works on the object returned by DataContractClone rather than on the
			// argument, and no restore step is registered for it.
			form.ConnectionInfo = Cloners.DataContractClone(connectionInfo);
			form.activatedConnectorIds = activatedConnectorIds;
			form.Text = "Clone Connection";

			return form;
		}

		bool ValidateData()
		{
			List<string> errorMessages = new List<string>();

			// we want to run the validation on every time, to collect all error messages at once.
			// Normally, we would use the built-in LINQ "All" method, but it sadly has no termination condition.
			bool validationResult = tabs.Aggregate(true, (current, tab) => current & tab.Validate(errorMessages));

			if (!validationResult)
			{
				// Show the errorMessages collected
				MessageBox.Show(" - " + String.Join("\r\n - ", errorMessages.ToArray()), "Invalid settings");
			}
			return validationResult;
		}

		private void bOk_Click(object sender, EventArgs e)
		{
			// If validation fails, DialogResult is not set, so the dialog stays open and no tab's
			// Finish runs.
			if (ValidateData())
			{
				foreach (var tab in tabs)
				{
					tab.Finish();
				}
				DialogResult = DialogResult.OK;
			}
		}

		private void ConnectionPropertiesForm_Load(object sender, EventArgs e)
		{
			if (ShowMode == ShowModeEnum.Update)
			{
				// Update mode edits the caller's object, so unconfirmed parameters are put back unless OK closes the form.
				var originalConnectionParams = ConnectionInfo.ConnectionParams;
				FormClosed += (s, args) =>
				{
					if (DialogResult != DialogResult.OK)
						ConnectionInfo.ConnectionParams = originalConnectionParams;
				};
			}

			var generalConnectionPropertiesControl = new GeneralConnectionPropertiesControl(ShowMode, ConnectionInfo, activatedConnectorIds);
			generalConnectionPropertiesControl.Dock = DockStyle.Fill;
			tabGeneralSettings.Controls.Add(generalConnectionPropertiesControl);
			tabs.Add(generalConnectionPropertiesControl);

			var contentRulesControl = new ContentRulesControl(ConnectionInfo, generalConnectionPropertiesControl, ValidateData);
			contentRulesControl.Dock = DockStyle.Fill;
			tabContentRules.Controls.Add(contentRulesControl);
			tabs.Add(contentRulesControl);

			var importSettingsControl = new ImportSettingsControl(ConnectionInfo, generalConnectionPropertiesControl);
			importSettingsControl.Dock = DockStyle.Fill;
			tabImportSettings.Controls.Add(importSettingsControl);
			tabs.Add(importSettingsControl);

			generalConnectionPropertiesControl.ConnectorChanged += ConnectionPropertiesForm_ConnectorChanged;

			// Called once directly so that the Import Settings page matches the connector selected
			// at start.
			ConnectionPropertiesForm_ConnectorChanged(generalConnectionPropertiesControl, e);
		}

		private void ConnectionPropertiesForm_ConnectorChanged(object sender, EventArgs e)
		{
			// If the selected connector doesn't have impoort settings, remove the Import Settings tab
			var connectorSelecter = sender as IGetConnectorParams;
			if (connectorSelecter.SupportsImportSettings())
			{
				// The Contains checks make repeated events harmless. A page that is added back
				// goes to the end, which is where it started.
				if (!tabControl1.Contains(tabImportSettings))
				{
					tabControl1.Controls.Add(tabImportSettings);
				}
			}
			else
			{
				if (tabControl1.Contains(tabImportSettings))
				{
					tabControl1.Controls.Remove(tabImportSettings);
				}
			}
		}

		private void tabControl1_Deselecting(object sender, TabControlCancelEventArgs e)
		{
			// Copy still-unsaved parameters to ConnectionInfo if switching to another tab
			if (e.TabPage != tabGeneralSettings)
				return;

			// The general control is the only control added to this page, so it sits at index 0.
			var generalConnectionPropertiesControl = tabGeneralSettings.Controls[0] as GeneralConnectionPropertiesControl;

			// Without a chosen connector there are no parameters to copy, and ConnectionInfo keeps
			// the ones it already has.
			if (generalConnectionPropertiesControl.ConnectorId != null)
				ConnectionInfo.ConnectionParams = generalConnectionPropertiesControl.GetConnectionParams();
		}
	}
}
