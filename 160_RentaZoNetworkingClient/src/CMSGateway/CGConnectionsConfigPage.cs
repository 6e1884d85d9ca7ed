/*
 * Shows the server's CMS gateway connections in a grid, and shows the selected one in a detail box
 * that switches between read-only and edit mode. onInit creates the remote managers, checks
 * licence codes and gateway status, then loads the connections and the members of the
 * project-manager and administrator groups. Each server list is fetched on a worker task and
 * applied to the controls after the await. Selecting a row fills the detail fields, keeps a view
 * model of that connection in lastSelectedConnection, and reloads the client list; a reload's
 * result is dropped when a newer reload has started. Cancel and Save work against that kept view
 * model, and Save writes the connection back and reloads the grid with it reselected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common.Data;
using Bridarix.Utils;
using Bridarix.Utils.Data;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;
using System.Diagnostics;
using RentaZo.Common.Remoting;
using System.Threading.Tasks;
using RentaZo.Utils.Gui;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Networking.Client.CMSGateway
{
	public partial class CGConnectionsConfigPage : SAConfigPageBase
	{
		/// <summary>
		/// Auth codes passed to the server auth-code provider; checkStatus counts a code as present
		/// only when the provider returns 1.
		/// </summary>
		private const int CMSGatewayAuthCode = 1160;
		private const int CMSGatewayWordPressAuthCode = 1161;

		private IServerMainConfigManager serverConfigManager;
		private ISecurityManager securityManager;

		/// <summary>
		/// View model built from the selected row; btnSaveEdit takes Id, Description and Registered
		/// from it, and hasChanges and Cancel compare the form against it.
		/// </summary>
		private CGConnectionViewModel lastSelectedConnection;
		private string cmsGatewayAddress;
		/// <summary>
		/// Generation counter for refreshClients; each call increments it, and only the call
		/// holding the latest value may write cbClient.
		/// </summary>
		private int clientReloadCount;

		public CGConnectionsConfigPage () : base()
		{
			InitializeComponent ();

			// The designer only needs the control layout, so localization, images, tooltips and
			// handlers are skipped there.
			if (DesignHelper.IsDesigning ())
				return;
			
			ControlLocalizer.Instance.SetAllTexts (System.Reflection.Assembly.GetExecutingAssembly (), this);
           
            fixHighDPI();
			
			loadImages ();

			setToolTips ();
			setupEventHandlers ();

			// Starts read-only; this first call also widens the key, secret and client boxes,
			// because handleEditControls changes widths relative to their current values.
			setEditMode (false);
		}

		protected override bool onInit ()
		{
			// The managers must exist before checkStatus and the refresh calls below, which all
			// call the server through them.
			serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(ServerURL);
			securityManager = RemotingObjectFactory.GetSecurityManager(ServerURL, RemotingGuiBehavior.ThrowExceptions);

			cmsGatewayAddress = serverConfigManager.GetCMSGatewayAddress();

			// if the server doesn't support callback signing we hide the content
			if (!CompatibilityChecker.CallbackSigningSupported(ServerURL))
			{
				this.cbCallbackSecret.Visible = false;
				this.lbCallbackSecret.Visible = false;
				this.tbCallbackSecret.Visible = false;
				this.pbCallbackSecretWand.Visible = false;
				this.pbCopy.Visible = false;
			}

			// checkStatus only sets the info label and the Add button; the branch below separately
			// loads data or leaves an empty, disabled tab page.
			checkStatus();

			if (serverConfigManager.IsCMSGatewayEnabled())
			{
				refreshConnections();
				refreshConnectionManagers();
				tcManagement.Enabled = true;
			}
			else
			{
				resetConnectionDetails();
				dgvConnections.DataSource = new SortableBindingList<CGConnectionViewModel> ();
				tcManagement.Enabled = false;
			}

			return true;
		}

		/// <summary>
		/// async void: the caller continues once the list request starts, and the grid is filled
		/// later on the UI thread when the await resumes.
		/// </summary>
		private async void refreshConnections (Guid? connectionIdToSelect = null, int? clientIdToSelect = null)
		{
			resetConnectionDetails ();
			btnDeleteConnection.Enabled = false;

			var connectionInfos = await Task.Factory.StartNew (() => {
				return serverConfigManager.ListCGConnections ();
			});

			// Rows come from the server list rebuilt as view models; ClearSelection and the sort
			// by the first column then give a fixed order with no row selected until the loop
			// below.
			dgvConnections.DataSource = new SortableBindingList<CGConnectionViewModel> (connectionInfos.Select (c => new CGConnectionViewModel (c)).ToList ());
			dgvConnections.ClearSelection ();
			dgvConnections.Sort (dgvConnections.Columns [0], ListSortDirection.Ascending);

			if (connectionIdToSelect != null) 
			{
				foreach (DataGridViewRow row in dgvConnections.Rows) 
				{
					var selectedConnection = row.DataBoundItem as CGConnectionViewModel;
					if (selectedConnection.Id == connectionIdToSelect.Value)
					{
						// Setting Selected raises SelectionChanged, which fills the detail box
						// through selectedConnectionChanged.
						row.Selected = true;
						break;
					}
				}
			}

			if (clientIdToSelect != null)
				reloadClients (clientIdToSelect);
		}

		private async Task<CGClientInfo[]> refreshClients ()
		{
			// Example: two calls in a row take reload 1 and 2; when call 1 resumes,
			// clientReloadCount is 2, so call 1 returns null and leaves the list to call 2.
			int reload = ++clientReloadCount;
			var clientInfos = await Task.Factory.StartNew (() => {
				return serverConfigManager.ListCGClients ();
			});

			// A reload started later replaces the list, so this older result is dropped.
			if (reload != clientReloadCount)
				return null;

			cbClient.DataSource = new SortableBindingList<CGClientViewModel> (clientInfos.Select (c => new CGClientViewModel (c)).ToList ());

			// Editing a client needs a selected entry, so the edit button follows whether the list
			// has items.
			pbEditClient.Enabled = cbClient.Items.Count > 0;

			return clientInfos;
		}

		private async void refreshConnectionManagers ()
		{
			var connectionManagerUsers = await Task.Factory.StartNew (() => {
				return securityManager.ListUsersOfGroup(new[] { Sid.BuiltInSids.ProjectManagers, Sid.BuiltInSids.Administrators });
			});
			
			var pmGuids = new HashSet<Guid>();
			// HashSet.Add returns false for a Guid it already holds, so a user in both groups
			// appears only once, at its first position.
			var users = new SortableBindingList<CGConnectionManagerViewModel>(connectionManagerUsers
				.Where(pm => pmGuids.Add(pm.Sid.Guid))
				.Select(pm => new CGConnectionManagerViewModel(pm)).ToList());

			// adding dummy entry when no selection is made
			users.Insert(0, new CGConnectionManagerViewModel(null));

			// The list is built on the UI thread after the await, so it can be bound to the combo
			// box directly.
			cbConnectionManager.DataSource = users;
		}

		private void fixHighDPI ()
		{
			using (Graphics gfx = CreateGraphics())
            {
                // 96 DPI is the standard scale; above it the grid's image columns are adjusted.
                if (gfx.DpiX > 96)
                {
                    dgvConnections.AdjustImageColumnsOnHighDpi();
                }
            }
		}

		private void loadImages ()
		{
			// Images are keyed by their enum name, and the buttons below pick them by the same
			// key; both wand buttons share one image.
			imageList.Images.Add (ImageName.EditSmall.ToString (), ImageProviderProxy.GetImage (ImageName.EditSmall));
			imageList.Images.Add (ImageName.AddSmall.ToString (), ImageProviderProxy.GetImage (ImageName.AddSmall));
			imageList.Images.Add (ImageName.Go.ToString (), ImageProviderProxy.GetImage (ImageName.Go));
			imageList.Images.Add (ImageName.Wand.ToString (), ImageProviderProxy.GetImage (ImageName.Wand));
			imageList.Images.Add(ImageName.Copy.ToString(), ImageProviderProxy.GetImage(ImageName.Copy));

			pbEditClient.ImageKey = ImageName.EditSmall.ToString ();
			pbAddClient.ImageKey = ImageName.AddSmall.ToString ();
			pbOpenUrl.ImageKey = ImageName.Go.ToString ();
			pbCollectionKeyWand.ImageKey = ImageName.Wand.ToString ();
			this.pbCallbackSecretWand.ImageKey = ImageName.Wand.ToString ();
			this.pbCopy.ImageKey = ImageName.Copy.ToString();
		}

		private void setToolTips ()
		{
			var mqRM = RentaZoResourceManager.Instance;

			var toolTipsControls = new [] {
				new ToolTipPair {
					Control = btnAddConnection,
					ResourceString = "AddConnection"
				},
				new ToolTipPair {
					Control = btnDeleteConnection,
					ResourceString = "DeleteConnection"
				},
				new ToolTipPair {
					Control = pbOpenUrl,
					ResourceString = "OpenInBrowser"
				},
				new ToolTipPair {
					Control = llCopyConfig,
					ResourceString = "CopyConfig"
				},
			};

			foreach (var toolTipPair in toolTipsControls)
			{
				// The full resource key is the prefix plus the pair's name, e.g. "AddConnection"
				// gives "Server.ServerAdmin.Tabs.CMSConnections.ToolTip.AddConnection".
				toolTip.SetToolTip(toolTipPair.Control, mqRM.GetString("Server.ServerAdmin.Tabs.CMSConnections.ToolTip." + toolTipPair.ResourceString));
			}
		}

		private void setupEventHandlers ()
		{
			tbConnectionName.TextChanged += somethingChanged;
			tbRootUrl.TextChanged += somethingChanged;
			tbConnectionKey.TextChanged += somethingChanged;
			tbCallbackSecret.TextChanged += somethingChanged;
			cbClient.SelectedValueChanged += somethingChanged;
			cgMultiLanguageSelector.LanguageChanged += somethingChanged;

			// On dispose, removes the same handlers that were added above.
			this.Disposed += new EventHandler(
				(e,s)=>
					{
						tbConnectionName.TextChanged -= somethingChanged;
						tbRootUrl.TextChanged -= somethingChanged;
						tbConnectionKey.TextChanged -= somethingChanged;
						tbCallbackSecret.TextChanged -= somethingChanged;
						cbClient.SelectedValueChanged -= somethingChanged;
						cgMultiLanguageSelector.LanguageChanged -= somethingChanged;
					}
			);
		}

		private void somethingChanged (object sender, System.EventArgs e)
		{
			btnSaveEdit.Enabled =
				!(string.IsNullOrEmpty(this.tbConnectionName.Text)) &&
				(this.getSelectedClient() != null) &&
				(!(string.IsNullOrEmpty(this.tbRootUrl.Text)) && Uri.IsWellFormedUriString(this.tbRootUrl.Text, UriKind.Absolute)) &&
				!(string.IsNullOrEmpty(this.tbConnectionKey.Text)) &&
				this.cgMultiLanguageSelector.GetLangCodePairs().Count() > 0;
		}

		private void dgvConnections_SelectionChanged (object sender, System.EventArgs e)
		{
			btnDeleteConnection.Enabled = dgvConnections.SelectedRows.Count > 0;
			// MultiSelect is off in the designer, so a selection holds at most one row; zero rows
			// clears the detail box.
			if (dgvConnections.SelectedRows.Count == 1) {
				CGConnectionViewModel connection = dgvConnections.SelectedRows [0].DataBoundItem as CGConnectionViewModel;
				selectedConnectionChanged (connection);
			} else {
				resetConnectionDetails ();
			}

			// Runs after the details are filled or cleared, so the checkbox reflects
			// lastSelectedConnection.
			setupCallbackControls ();
		}

		private void btnAddConnection_Click (object sender, EventArgs e)
		{
			using (CGConnectionSettingsForm dlg = new CGConnectionSettingsForm (ServerURL)) {
				if (dlg.ShowDialog (this.ParentForm) == DialogResult.OK) {
					// The dialog returns the new connection's Guid in Tag; anything else turns
					// into null, and the grid is reloaded with no row selected.
					refreshConnections(dlg.Tag as Guid?);
				}
			}
		}

		private void btnDeleteConnection_Click (object sender, EventArgs e)
		{
			// The server reports whether the connection is assigned to a project, and that answer
			// picks the stronger warning text.
			bool isConnectionAssignedToProject = serverConfigManager.IsCGConnectionAssignedToMQProject ((dgvConnections.SelectedRows [0].DataBoundItem as CGConnectionViewModel).Id);
			var deleteBoxTitle = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.CMSConnections.DeleteConnectionTitle");
			string deleteBoxText;
			if (isConnectionAssignedToProject) {
				deleteBoxText = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.CMSConnections.DeleteConnectionTextAssigned");
			} else {
				deleteBoxText = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.CMSConnections.DeleteConnectionText");
			}
			if (MessageBox.Show (deleteBoxText, deleteBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
				return;
			}

			// The row is read again after the dialog; it is still the row checked above, because
			// the grid did not change while the message box was open.
			CGConnectionViewModel connection = dgvConnections.SelectedRows [0].DataBoundItem as CGConnectionViewModel;
			serverConfigManager.DeleteCGConnection (connection.Id);
			refreshConnections ();
		}

		private void btnEditConnection_Click (object sender, EventArgs e)
		{
			setEditMode (true);
		}

		private void btnSaveEdit_Click (object sender, EventArgs e)
		{
			// Name, URL, key, languages, client, manager and callback settings come from the form;
			// Id, Description and Registered come from the kept view model.
			var updatedConn = new CGConnectionInfo (
				                  lastSelectedConnection.Id,
				                  tbConnectionName.Text,
				                  lastSelectedConnection.Description,
				                  getSelectedClient().Id,
				                  getSelectedClient().ClientId,
				                  getSelectedClient().Name,
				                  getSelectedClient().Email,
				                  cgMultiLanguageSelector.GetLangCodePairs(),
				                  tbRootUrl.Text,
				                  tbConnectionKey.Text,
				                  getSelectedConnectionManager().Sid,
				                  null,
				                  lastSelectedConnection.Model.Registered,
				                  cbCallbackSecret.Checked,
				                  tbCallbackSecret.Text);

			serverConfigManager.UpdateCGConnection (updatedConn);
			setEditMode (false);
			// Reselecting by Id makes SelectionChanged refill the details from the server's saved
			// version.
			refreshConnections (lastSelectedConnection.Id);
		}

		private void btnCancelEdit_Click (object sender, EventArgs e)
		{
			// The prompt appears only when the form differs from the kept view model; answering No
			// stays in edit mode.
			if (hasChanges ()) {
				var cancelBoxTitle = RentaZoResourceManager.Instance.GetString ("Server.ServerAdmin.Tabs.CMSConnections.CancelEditTitle");
				var cancelBoxText = RentaZoResourceManager.Instance.GetString ("Server.ServerAdmin.Tabs.CMSConnections.CancelEditText");
				if (MessageBox.Show (cancelBoxText, cancelBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
					return;
				}
			}

			setEditMode (false);
			// Restores every field from the kept view model, which throws away the unsaved edits.
			selectedConnectionChanged (lastSelectedConnection);
		}

		private void llCopyConfig_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			// This text is inserted into both help strings through their {0} placeholder.
			var closeButtonText = "url";

			var mqRM = RentaZoResourceManager.Instance;
			var tableEntries = new [] {
				new ClipboardTableEntry {ResourceName = "ServerAddress", Value = cmsGatewayAddress},
				new ClipboardTableEntry {ResourceName = "ClientName", Value = getSelectedClient().Name},
				new ClipboardTableEntry {ResourceName = "ClientId", Value = getSelectedClient().ClientId},
				new ClipboardTableEntry {ResourceName = "ConnectionKey", Value = tbConnectionKey.Text},
				new ClipboardTableEntry {ResourceName = "CallbackSecret", Value = tbCallbackSecret.Text},
				new ClipboardTableEntry {ResourceName = "SiteUrl", Value = tbRootUrl.Text},
				new ClipboardTableEntry {ResourceName = "SourceLangs", Value = cgMultiLanguageSelector.GetSourceLanguages()},
				new ClipboardTableEntry {ResourceName = "TargetLangs", Value = cgMultiLanguageSelector.GetTargetLanguages()},
			};
			
			// The plain-text and HTML forms hold the same entries in the same order, so pasting
			// into either a rich or a plain target gives the same content.
			var clipboardText = new StringBuilder ();
			clipboardText.AppendLine (mqRM.GetString ("Server.ServerAdmin.Tabs.CMSConnections.CopyConfig.ConnectionInfo") + ":");
			clipboardText.AppendLine ();
			foreach (var entry in tableEntries)
				clipboardText.AppendLine (mqRM.GetString ("Server.ServerAdmin.Tabs.CMSConnections." + entry.ResourceName) + ": " + entry.Value);
			clipboardText.AppendLine ();
			clipboardText.AppendLine (string.Format (mqRM.GetString ("Server.ServerAdmin.Tabs.CMSConnections.CopyConfig.Help"), closeButtonText));

			var clipboardHtml = new StringBuilder ();
			clipboardHtml.AppendLine ("<div style=\"font-family: Tahoma, Geneva, sans-serif\">");
			clipboardHtml.AppendLine (mqRM.GetString ("Server.ServerAdmin.Tabs.CMSConnections.CopyConfig.ConnectionInfo") + ":");
			clipboardHtml.AppendLine ("<p>&nbsp;</p>");
			clipboardHtml.AppendLine ("<table border=\"0\" style=\"font-family: Tahoma, Geneva, sans-serif\">");
			foreach (var entry in tableEntries) {
				// Only the HTML form encodes values, since characters such as '<' or '&' in a key
				// or URL would otherwise break the markup.
				var value = System.Net.WebUtility.HtmlEncode (entry.Value);
				if (entry.ResourceName == "ConnectionKey") {
					value = "<tt>" + value + "</tt>";
				}
				clipboardHtml.AppendLine ("<tr>" +
					"<td>" + mqRM.GetString ("Server.ServerAdmin.Tabs.CMSConnections." + entry.ResourceName) + ":</td>" +
					"<td>" + value + "</td>" +
					"</tr>");
			}
			clipboardHtml.AppendLine ("</table>");
			clipboardHtml.AppendLine ("<p>&nbsp;</p>");
			clipboardHtml.AppendLine (string.Format (mqRM.GetString ("Server.ServerAdmin.Tabs.CMSConnections.CopyConfig.HelpHtml"), closeButtonText));
			clipboardHtml.AppendLine ("</div>");

			ClipboardHelper.CopyToClipboard (clipboardHtml.ToString (), clipboardText.ToString ());
		}

		private void pbOpenUrl_Click (object sender, EventArgs e)
		{
			string url = tbRootUrl.Text;
			if (url == "")
				return;
			Uri uri;
			// Opens only absolute http or https URIs; other schemes and text that does not parse
			// do nothing.
			if (!Uri.TryCreate (url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
				return;
			Process.Start (uri.AbsoluteUri);
		}

		private void pbCollectionKeyWand_Click (object sender, EventArgs e)
		{
			tbConnectionKey.Text = Bridarix.Utils.WsApi.ApiKeyhelper.GenerateApiKey ();
		}

		private void pbCallbackSecretWand_Click(object sender, EventArgs e)
		{
			// 64 random bytes from the cryptographic generator give an 88-character Base64 text:
			// 21 full 3-byte groups plus one leftover byte make 22 groups of 4, ending in "==".
			var buffer = new byte[64];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(buffer);
				tbCallbackSecret.Text = Convert.ToBase64String(buffer);
			}
		}

		private void pbAddClient_Click (object sender, EventArgs e)
		{
			using (CGClientSettingsForm dlg = new CGClientSettingsForm (ServerURL, null)) {
				if (dlg.ShowDialog (this.ParentForm) == DialogResult.OK) {
					// Keeps the edits in the form and selects the client whose int Id
					// the dialog returned in Tag.
					reloadClients (dlg.Tag as int?);
				}
			}
		}

		private void pbEditClient_Click (object sender, EventArgs e)
		{
			// The selected client is passed to the dialog for editing; the dialog returns the
			// client Id in Tag, and reloadClients uses it to reselect.
			CGClientViewModel selectedClient = cbClient.SelectedItem as CGClientViewModel;
			using (CGClientSettingsForm dlg = new CGClientSettingsForm (ServerURL, selectedClient)) {
				if (dlg.ShowDialog (this.ParentForm) == DialogResult.OK) {
					reloadClients (dlg.Tag as int?);
				}
			}
		}

		private void cbClient_SelectedIndexChanged (object sender, EventArgs e)
		{
			// Copies the selected client's email into the read-only email box.
			tbClientEmail.Text = getSelectedClient ().Email;
		}

		private void cbCallbackSecret_CheckedChanged (object sender, EventArgs e)
		{
			// The label, text box and wand button are enabled only while signing is checked.
			lbCallbackSecret.Enabled = cbCallbackSecret.Checked;
			tbCallbackSecret.Enabled = cbCallbackSecret.Checked;
			pbCallbackSecretWand.Enabled = cbCallbackSecret.Checked;
		}

		private void pbCopy_Click(object sender, EventArgs e)
		{
			// Clipboard.SetText rejects empty text, so nothing is copied when the secret box is
			// empty.
			if (!string.IsNullOrEmpty(this.tbCallbackSecret.Text)) {
				Clipboard.SetText(tbCallbackSecret.Text);
			}
		}

		// we need these constructs to copy the entries to the clipboard without re-parsing the NAMEID pair format

		#region - private methods & function -

		private async void selectedConnectionChanged (CGConnectionViewModel connection)
		{
			// A null connection leaves the detail box as it is.
			if (connection == null)
				return;
			
			btnEditConnection.Enabled = true;
			llCopyConfig.Enabled = true;

			// Kept as the reference for Cancel, hasChanges and Save until another row is selected.
			lastSelectedConnection = new CGConnectionViewModel (connection.Model);
			
			gbConnectionDetails.Text = RentaZoResourceManager.Instance.GetString ("Server.ServerAdmin.Tabs.CMSConnections.ConnectionDetails") + " - " + connection.Name;
			tbConnectionName.Text = connection.Name;
			tbRootUrl.Text = connection.RootUrl;
			tbConnectionKey.Text = connection.Secret;
			tbCallbackSecret.Text = connection.CallbackSecret;
			// The fields above are filled at once; the client list below arrives after the await,
			// so the client combo box stays empty until then.
			cgMultiLanguageSelector.AddLangCodePairs (connection.LanguagePairs);

			var clientInfos = await refreshClients ();
			// Single throws unless the connection's client appears in the list exactly once.
			// No list comes back when a later reload replaces this one; that reload selects the client.
			if (clientInfos != null)
				cbClient.SelectedIndex = cbClient.Items.IndexOf (cbClient.Items.Cast<CGClientViewModel> ().Single (c => c.Id == connection.ClientId));

			// Index 0 is the blank entry from refreshConnectionManagers; it stays selected when
			// the connection has no manager or none matches.
			if (cbConnectionManager.Items.Count > 0)
			{
				// Select the dummy entry
				cbConnectionManager.SelectedIndex = 0;
			}

			if (connection.ConnectionManagerGuid.HasValue)
			{
				foreach (CGConnectionManagerViewModel cm in cbConnectionManager.Items)
				{
					// Matches the manager by comparing each entry's Sid with the connection's
					// stored Guid.
					if(cm.Sid == connection.ConnectionManagerGuid.Value)
					{
						cbConnectionManager.SelectedItem = cm;
						break;
					}
				}
			}
		}

		private void resetConnectionDetails ()
		{
			btnEditConnection.Enabled = false;
			llCopyConfig.Enabled = false;

			// Clears the box title and all text fields in one chained assignment.
			gbConnectionDetails.Text = tbConnectionName.Text = tbRootUrl.Text = tbConnectionKey.Text = tbCallbackSecret.Text = tbClientEmail.Text = "";
			cgMultiLanguageSelector.ClearLangCodes ();
			// An empty list also clears the client selection, so getSelectedClient returns null
			// until clients are loaded.
			cbClient.DataSource = new SortableBindingList<CGClientViewModel> ();
			cbConnectionManager.SelectedItem = null;
		}

		private async void reloadClients (int? clientIdToSelect)
		{
			var previousClient = getSelectedClient ();
			// With no Id requested, the current client stays selected across the reload.
			if (clientIdToSelect == null && previousClient != null)
				clientIdToSelect = previousClient.Id;

			// Stops when a newer reload replaced this one, or when there is nothing to select.
			if (await refreshClients () == null || clientIdToSelect == null)
				return;

			foreach (CGClientViewModel c in cbClient.Items)
			{
				if (c.Id == clientIdToSelect.Value)
				{
					cbClient.SelectedItem = c;
					break;
				}
			}
		}

		private CGClientViewModel getSelectedClient ()
		{
			// No ValueMember is set, so SelectedValue is the selected view model itself.
			return cbClient.SelectedValue as CGClientViewModel;
		}

		private CGConnectionManagerViewModel getSelectedConnectionManager ()
		{
			return cbConnectionManager.SelectedValue as CGConnectionManagerViewModel;
		}

		private void setEditMode (bool editModeOn)
		{
			// Read-only state, button visibility and layout offsets all switch together for one
			// mode change.
			setReadOnly(!editModeOn);
			handleEditButtons(editModeOn);
			handleEditControls(editModeOn);
		}

		private void setReadOnly (bool readOnly) 
		{
			tbConnectionName.ReadOnly = tbRootUrl.ReadOnly = tbConnectionKey.ReadOnly = tbCallbackSecret.ReadOnly = readOnly;
			cbClient.Enabled = !readOnly;
			cbConnectionManager.Enabled = !readOnly;
			cbCallbackSecret.Enabled = !readOnly;
		}

		private void handleEditButtons (bool editModeOn) 
		{
            // Edit and Cancel sit at the same spot in the designer, so switching visibility swaps
            // one for the other.
            btnSaveEdit.Visible = btnCancelEdit.Visible = editModeOn;
			btnEditConnection.Visible = !editModeOn;
		}

		private void handleEditControls (bool editModeOn)
		{
			pbEditClient.Visible = pbAddClient.Visible = pbCollectionKeyWand.Visible = pbCallbackSecretWand.Visible = editModeOn;
			// Widths change relative to their current values, so true and false calls must
			// alternate. Example: wand width 27 gives offset 34, so the designer width of 164
			// becomes 198 in read-only mode and 164 in edit mode; the client box uses 27+27+12=66.
			var offset = pbCollectionKeyWand.Width + 7;
			this.tbConnectionKey.Width = tbConnectionKey.Width - (editModeOn ? offset : offset * -1);
			this.tbCallbackSecret.Width = tbCallbackSecret.Width - (editModeOn ? offset : offset * -1);
			var clientOffset = pbEditClient.Width + pbAddClient.Width + 12;
			cbClient.Width = cbClient.Width - (editModeOn ? clientOffset : clientOffset * -1);
			// While editing, the language selector is editable and the grid panel is disabled, so
			// the selection cannot change during an edit.
			this.cgMultiLanguageSelector.ReadOnly = projectsPanel.Enabled = !editModeOn;
		}

		private void setupCallbackControls()
		{
			if (lastSelectedConnection.ShouldSignCallback)
			{
				// Checking the box raises CheckedChanged, which enables the secret controls.
				this.cbCallbackSecret.Checked = true;
			}
			else
			{
				// If the box is already unchecked, setting it again raises no event, so the
				// controls are disabled here directly.
				this.cbCallbackSecret.Checked = false;
				this.lbCallbackSecret.Enabled = false;
				this.tbCallbackSecret.Enabled = false;
				this.pbCallbackSecretWand.Enabled = false;
			}
		}

		private bool hasChanges ()
		{
			// True as soon as any field differs from the kept view model. A connection with no
			// manager counts as Guid.Empty.
			return !(tbConnectionName.Text == lastSelectedConnection.Name && 
				getSelectedClient().ClientId == lastSelectedConnection.ClientClientId && 
				tbRootUrl.Text == lastSelectedConnection.RootUrl && 
				tbConnectionKey.Text == lastSelectedConnection.Secret &&
				tbCallbackSecret.Text == lastSelectedConnection.CallbackSecret &&
				isSubSet (cgMultiLanguageSelector.GetLangCodePairs (), lastSelectedConnection.LanguagePairs) &&
				isSubSet (lastSelectedConnection.LanguagePairs, cgMultiLanguageSelector.GetLangCodePairs()) &&
				getSelectedConnectionManager().Sid == (lastSelectedConnection.ConnectionManagerGuid ?? Guid.Empty)
			);
		}

		private bool isSubSet (LangCodePair[] src, LangCodePair[] dst)
		{
			// Returns true when every pair in dst has a pair in src with the same source and
			// target codes; an empty dst gives true.
			foreach (LangCodePair lp in dst)
				if (!src.Any (slp => slp.SourceLangCode == lp.SourceLangCode && slp.TargetLangCode == lp.TargetLangCode))
					return false;
			return true;
		}

		/// <summary>
		/// Servers at RentaZo90 or newer are checked for the CMS code, then for the gateway being
		/// enabled, then for the WordPress code. Older servers are checked only for code 1160, and
		/// a missing code is reported as a missing WordPress licence. Only a missing code disables
		/// adding; a disabled gateway just shows its message.
		/// </summary>
		private void checkStatus ()
		{
			var isNewServer = RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum (ServerMinVersions.RentaZo90, ServerURL);
			if (isNewServer)
			{
				// An older server skips the three-step check below and only tests the first code.
				var cmsCodePresent = GlobalServiceManager.Instance.BaseServices.ServerAuthCodeProvider.GetServerAuthCode (CMSGatewayAuthCode, ServerURL) == 1;
				if (!cmsCodePresent)
				{
					lblInfo.Visible = true;
					lblInfo.Text = RentaZoResourceManager.Instance.GetString ("CGConnectionsConfigPage.NoCMSLicense");
					btnAddConnection.Enabled = false;
					return;
				}

				bool cmsGatewayPresent = serverConfigManager.IsCMSGatewayEnabled ();
				if (!cmsGatewayPresent)
				{
					lblInfo.Visible = true;
					lblInfo.Text = RentaZoResourceManager.Instance.GetString ("CGConnectionsConfigPage.NotEnabled");
					return;
				}
				
				var wordPressCodePresent = GlobalServiceManager.Instance.BaseServices.ServerAuthCodeProvider.GetServerAuthCode (CMSGatewayWordPressAuthCode, ServerURL) == 1;
				if (!wordPressCodePresent)
				{
					lblInfo.Visible = true;
					lblInfo.Text = RentaZoResourceManager.Instance.GetString ("CGConnectionsConfigPage.NoWordPressLicense");
					btnAddConnection.Enabled = false;
					return;
				}
			}
			else
			{
				var wordPressCodePresent = GlobalServiceManager.Instance.BaseServices.ServerAuthCodeProvider.GetServerAuthCode (CMSGatewayAuthCode, ServerURL) == 1;
				if (!wordPressCodePresent)
				{
					lblInfo.Visible = true;
					lblInfo.Text = RentaZoResourceManager.Instance.GetString ("CGConnectionsConfigPage.NoWordPressLicense");
					btnAddConnection.Enabled = false;
					return;
				}
			}

			// everything is ok, don't show any warning anymore
			lblInfo.Visible = false;
		}

		private void tbRootUrl_Leave(object sender, EventArgs e)
		{
			if (!tbRootUrl.Text.StartsWith(Uri.UriSchemeHttp, StringComparison.InvariantCultureIgnoreCase) && !tbRootUrl.Text.StartsWith(Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase))
			{
				tbRootUrl.Text = string.Format("{0}://{1}", Uri.UriSchemeHttp, tbRootUrl.Text);
			}
		}

		/// <summary>
		/// Links a control to the last part of its tooltip resource key.
		/// </summary>
		private class ToolTipPair
		{
			public Control Control { get; set; }
			public string ResourceString { get; set; }
		}

		/// <summary>
		/// One clipboard row: a resource-key suffix for the label, plus the already formatted
		/// value.
		/// </summary>
		private class ClipboardTableEntry
		{
			public string ResourceName { get; set; }
			public string Value { get; set; }
		}
		#endregion
	}
}
