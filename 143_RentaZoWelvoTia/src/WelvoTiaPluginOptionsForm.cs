/*
 * Lets the user enter an API token, choose either a client profile or a client alias with its
 * language pairs, watch their remote status, launch or shut them down, and write the choices into
 * Settings when the dialog closes with OK. updateControls is the hub that OnLoad, the check
 * button, the selection handlers and each worker progress report call. It sizes the layout rows
 * for the chosen mode, fills empty combo boxes from WelvoTiaPluginServiceHelper, refreshes status
 * through updateProfileControls or updateAliasControls, and then starts or cancels the
 * BackgroundWorker. The worker polls on its own thread, reads control values through Invoke and
 * reports back on the UI thread, and errors sent to handleException reset the form to an empty,
 * disabled state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace RentaZo.WelvoTia
{
	/// <summary>
	///     WelvoTia plugin option form.
	/// </summary>
	public partial class WelvoTiaPluginOptionsForm : Form
	{
		/// <summary>
		/// Holds designer components; the Dispose override in the designer part disposes it only
		/// when it is not null.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		///     Gets the plugin settings.
		/// </summary>
		public WelvoTiaPluginOptions Settings { get; private set; }

		/// <summary>
		/// The last profile status string, taken from the service or from a worker progress report;
		/// "offline" and "running" count as stable and stop polling.
		/// </summary>
		private string apiStatus = string.Empty;
		/// <summary>
		/// Statuses for the selected alias's language pairs, index-aligned with the items in
		/// lvLanguagePairs.
		/// </summary>
		private List<string> apiAliasStatuses = new List<string>();
		private string selectedProfile = string.Empty;
		private string selectedAlias = string.Empty;
		/// <summary>
		/// Localized status words filled by localizeControls and used as prefixes in the status
		/// label.
		/// </summary>
		private string offline, running, initializing, terminating;
		/// <summary>
		/// Per-status counts of the alias's language pairs, recomputed by updateAliasControls;
		/// updateControls stops polling once offline plus running equals the item count, e.g. 3
		/// items with 2 offline and 1 running.
		/// </summary>
		private int numOffline, numRunning, numTerminating, numInitializing;
		/// <summary>
		/// Cleared around programmatic SelectedIndex assignments so the selection handlers skip
		/// their own updateControls call while updateControls is still filling the boxes.
		/// </summary>
		private bool userChange = true;

		/// <summary>
		///     Initializes a new instance of the <see cref="WelvoTiaPluginOptionsForm"/> class.
		/// </summary>
		/// <param name="settings">The plugin settings.</param>
		public WelvoTiaPluginOptionsForm(WelvoTiaPluginOptions settings)
		{
			Settings = settings;
			// Creates the controls, so it has to run before localizeControls sets their text.
			InitializeComponent();
			localizeControls();
			// Wired here rather than in the designer; when a cancelled run finishes it can trigger
			// another refresh.
			bw.RunWorkerCompleted += bw_RunWorkerCompleted;
		}

		/// <summary>
		///     Handles the <see cref="E:Load"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Stretches the one headerless column to the list's client width less 4 pixels so that
			// item text fills each row.
			lvLanguagePairs.Columns[0].Width = lvLanguagePairs.ClientRectangle.Width - 4;

			// Only a configured plugin restores its saved token and selection; otherwise the form
			// opens empty, with the profiles option that the designer checks by default.
			if (Settings.PluginIsConfigured)
			{
				// Setting Text raises tbApiToken_TextChanged, which clears both combo boxes and
				// the list, so the saved items are added afterwards and the cleared box is the one
				// updateControls fetches again.
				tbApiToken.Text = Settings.SecureSettings.ApiToken;

				if (Settings.GeneralSettings.UseAliases)
				{
					cbAliases.Items.Clear();
					cbAliases.Items.AddRange(Settings.GeneralSettings.AvailableClientAliases.ToArray());
					// FindIndex returns -1 when the saved name is absent, which leaves nothing
					// selected.
					cbAliases.SelectedIndex = Settings.GeneralSettings.AvailableClientAliases.FindIndex(a => a.AliasName == Settings.GeneralSettings.ClientAlias);

					selectedAlias = Settings.GeneralSettings.ClientAlias;

					// Checking this raises rbAliases_CheckedChanged, which cancels the worker and
					// calls updateControls before OnLoad's own call at the end.
					rbAliases.Checked = true;
					cbAliases.Enabled = true;
					lvLanguagePairs.Enabled = true;
				}
				else
				{
					cbProfiles.Items.AddRange(Settings.GeneralSettings.AvailableClientProfiles.ToArray());
					cbProfiles.SelectedIndex = Settings.GeneralSettings.AvailableClientProfiles.FindIndex(p => p.Name == Settings.GeneralSettings.ClientProfile);

					selectedProfile = Settings.GeneralSettings.ClientProfile;

					rbProfiles.Checked = true;
					cbProfiles.Enabled = true;
				}
			}
			// Runs even when nothing is configured; with an empty token it only arranges the
			// layout rows.
			updateControls();
		}

		/// <summary>
		/// Updates the controls.
		/// </summary>
		private void updateControls()
		{
			try
			{
				if (rbProfiles.Checked)
				{
					// Row 2 holds the profile controls and row 3 the alias controls; the row of
					// the hidden mode is set to Absolute with height 0 so it takes no space.
					this.tlpMain.RowStyles[2].SizeType = SizeType.AutoSize;
					this.tlpMain.RowStyles[3].SizeType = SizeType.Absolute;
					this.tlpMain.RowStyles[3].Height = 0;
				}
				else
				{
					this.tlpMain.RowStyles[3].SizeType = SizeType.AutoSize;
					this.tlpMain.RowStyles[2].SizeType = SizeType.Absolute;
					this.tlpMain.RowStyles[2].Height = 0;
				}

				// Without a token only the layout changes, so no service call is made with an
				// empty token.
				if (!string.IsNullOrEmpty(tbApiToken.Text))
				{
					// An empty box means the token was edited or checked again, so the list is
					// fetched anew and its first entry is selected; an empty result makes
					// SelectedIndex = 0 throw, and the catch below passes that to handleException.
					if (cbProfiles.Items.Count == 0)
					{
						cbProfiles.Items.Clear();
						lblApiStatusValue.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiStatus.NA");
						foreach (var item in WelvoTiaPluginServiceHelper.GetClientProfileList(tbApiToken.Text))
						{
							cbProfiles.Items.Add(item);
						}
						// With userChange false, cbProfiles_SelectedIndexChanged only records
						// selectedProfile and cancels the worker, without calling updateControls
						// again.
						userChange = false;
						cbProfiles.SelectedIndex = 0;
						userChange = true;
					}

					if (cbAliases.Items.Count == 0)
					{
						cbAliases.Items.Clear();
						foreach (var item in WelvoTiaPluginServiceHelper.GetClientAliasList(tbApiToken.Text))
						{
							cbAliases.Items.Add(item);
						}
						cbAliases.Enabled = true;
						lblAlias.Enabled = true;
						lvLanguagePairs.Enabled = true;
						lblLanguagePairs.Enabled = true;

						// Same guard; the cbAliases handler still fills lvLanguagePairs with the
						// first alias's pairs, which updateAliasControls needs below.
						userChange = false;
						cbAliases.SelectedIndex = 0;
						userChange = true;
					}

					// In profile mode the stable statuses offline and running cancel polling, and
					// any other status starts the worker if it is idle.
					if (rbProfiles.Checked)
					{
						updateProfileControls();

						if (apiStatus.Equals("offline", StringComparison.InvariantCultureIgnoreCase) || apiStatus.Equals("running", StringComparison.InvariantCultureIgnoreCase))
						{
							if (bw.WorkerSupportsCancellation)
							{
								bw.CancelAsync();
							}
						}
						else
						{
							if (!bw.IsBusy)
							{
								bw.RunWorkerAsync();
							}
						}

					}
					else
					{
						updateAliasControls();

						// The loader shows by default and hides only when every pair is offline or
						// running; with 4 pairs and 1 initialising, 3 differs from 4, so the
						// loader stays and the worker runs.
						loaderBox.Visible = true;

						if (lvLanguagePairs.Items.Count == numOffline + numRunning)
						{
							loaderBox.Visible = false;

							if (bw.WorkerSupportsCancellation)
							{
								bw.CancelAsync();
							}
						}
						else
						{
							if (!bw.IsBusy)
							{
								bw.RunWorkerAsync();
							}
						}

					}

					// OK is enabled only after the service calls above succeed; handleException
					// and any token edit disable it again.
					btnOK.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				handleException(ex);
			}
		}

		/// <summary>
		/// Queries the selected profile's status and sets the label and controls to match; the
		/// transitional states lock the token box and check button and show the loader, and any
		/// unlisted status throws into the caller's catch.
		/// </summary>
		private void updateProfileControls()
		{
			apiStatus = WelvoTiaPluginServiceHelper.GetApiStatus(tbApiToken.Text, selectedProfile);

			switch (apiStatus)
			{
				case "offline":
					lblApiStatusValue.Text = offline + " " + selectedProfile;
					btnLaunchShutdown.Enabled = true;
					btnLaunchShutdown.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
					loaderBox.Visible = false;
					cbProfiles.Enabled = true;
					tbApiToken.Enabled = true;
					btnCheckApiToken.Enabled = true;
					break;
				case "running":
					lblApiStatusValue.Text = running + " " + selectedProfile;
					btnLaunchShutdown.Enabled = true;
					btnLaunchShutdown.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Shutdown");
					loaderBox.Visible = false;
					cbProfiles.Enabled = true;
					tbApiToken.Enabled = true;
					btnCheckApiToken.Enabled = true;
					break;
				case "terminating":
					lblApiStatusValue.Text = terminating + " " + selectedProfile;
					btnLaunchShutdown.Enabled = false;
					loaderBox.Visible = true;
					cbProfiles.Enabled = true;
					tbApiToken.Enabled = false;
					btnCheckApiToken.Enabled = false;
					lblApiStatusValue.Text += "...";
					break;
				case "initialising":
					lblApiStatusValue.Text = initializing + " " + selectedProfile;
					btnLaunchShutdown.Enabled = false;
					loaderBox.Visible = true;
					cbProfiles.Enabled = true;
					tbApiToken.Enabled = false;
					btnCheckApiToken.Enabled = false;
					lblApiStatusValue.Text += "...";
					break;
				default:
					throw new ApplicationException("Unexpected case");
			}
		}

		/// <summary>
		/// Fetches the status of each language pair of the selected alias and colors the matching
		/// row; the service list must match the list items one-to-one, and any other count throws
		/// into the caller's catch.
		/// </summary>
		private void updateAliasControls()
		{
			apiAliasStatuses = WelvoTiaPluginServiceHelper.GetApiStatusAlias(tbApiToken.Text, selectedAlias);
			if (apiAliasStatuses.Count == lvLanguagePairs.Items.Count)
			{
				numOffline = 0;
				numRunning = 0;
				numTerminating = 0;
				numInitializing = 0;

				// Each flag starts true and turns false once a selected row has that state:
				// numOfflineSelected for offline, numRunningSelected for running, and
				// numNonLaunchShutdown for terminating or initialising.
				bool numOfflineSelected = true;
				bool numRunningSelected = true;
				bool numNonLaunchShutdown = true;

				for (int i = 0; i < apiAliasStatuses.Count; i++)
				{
					switch (apiAliasStatuses[i])
					{
						case "offline":
							// The row color also marks the status; launchShutdownAlias reads Snow
							// as offline and LightGreen as running.
							lvLanguagePairs.Items[i].BackColor = Color.Snow;
							if (lvLanguagePairs.Items[i].Selected) numOfflineSelected = false;
							numOffline++;
							break;
						case "running":
							lvLanguagePairs.Items[i].BackColor = Color.LightGreen;
							if (lvLanguagePairs.Items[i].Selected) numRunningSelected = false;
							numRunning++;
							break;
						case "terminating":
							lvLanguagePairs.Items[i].BackColor = Color.LightSalmon;
							if (lvLanguagePairs.Items[i].Selected) numNonLaunchShutdown = false;
							numTerminating++;
							break;
						case "initialising":
							lvLanguagePairs.Items[i].BackColor = Color.LightYellow;
							if (lvLanguagePairs.Items[i].Selected) numNonLaunchShutdown = false;
							numInitializing++;
							break;
						default:
							throw new ApplicationException("Unexpected case");
					}
				}
				// Lists the nonzero counts in the order initializing, running, terminating,
				// offline, e.g. 2 running and 1 offline gives the running word with (2) and then
				// the offline word with (1).
				string labelText = "";
				if (numInitializing > 0) labelText += string.Format("{0}({1}) ", initializing, numInitializing);
				if (numRunning > 0) labelText += string.Format("{0}({1}) ", running, numRunning);
				if (numTerminating > 0) labelText += string.Format("{0}({1}) ", terminating, numTerminating);
				if (numOffline > 0) labelText += string.Format("{0}({1})", offline, numOffline);

				lblApiStatusValue.Text = labelText;

				// With no selection the button is disabled; only running rows selected gives
				// Shutdown; only offline rows selected gives Launch; a mix of offline and running,
				// or any transitional row, disables it.
				if (numNonLaunchShutdown && numOfflineSelected && numRunningSelected)
				{
					btnLaunchShutdown.Enabled = false;
				}
				else if (numNonLaunchShutdown && numOfflineSelected)
				{
					btnLaunchShutdown.Enabled = true;
					btnLaunchShutdown.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Shutdown");
				}
				else if (numNonLaunchShutdown && numRunningSelected)
				{
					btnLaunchShutdown.Enabled = true;
					btnLaunchShutdown.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
				}
				else
				{
					btnLaunchShutdown.Enabled = false;
				}

				// The token box and check button stay locked while any selected pair is
				// terminating or initialising.
				tbApiToken.Enabled = btnCheckApiToken.Enabled = numNonLaunchShutdown;
			}
			else
			{
				throw new ApplicationException("Unexpected difference");
			}
		}

		/// <summary>
		///     Localizes the controls.
		/// </summary>
		private void localizeControls()
		{
			this.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.Text");
			lblApiToken.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiTokenLabel");
			btnCheckApiToken.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.CheckApiTokenButton");

			lblClientProfile.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ClientProfileLabel");

			lblAlias.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.AliasLabel");
			lblLanguagePairs.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LanguagePairsLabel");

			lblApiStatus.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiStatusLabel");
			lblApiStatusValue.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiStatus.NA");

			btnLaunchShutdown.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
			btnOK.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.OKButton");
			btnCancel.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.CancelButton");

			rbAliases.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.AliasesOption");
			rbProfiles.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ProfilesOption");

			// Cached once so the status handlers can build labels on every poll without new
			// lookups.
			offline = LocalizationHelper.Instance.GetResourceString("ApiStatus.Offline");
			running = LocalizationHelper.Instance.GetResourceString("ApiStatus.Running");
			terminating = LocalizationHelper.Instance.GetResourceString("ApiStatus.Terminating");
			initializing = LocalizationHelper.Instance.GetResourceString("ApiStatus.Initializing");
		}

		/// <summary>
		/// An Unauthorized WebException shows the invalid-token message; every other exception
		/// shows the communication error text with its message, and the form is reset after either.
		/// </summary>
		private void handleException(Exception e)
		{
			if (e is WebException)
			{
				var response = (HttpWebResponse)(e as WebException).Response;
				// A WebException has no Response when the request failed before any HTTP reply
				// arrived.
				if (response != null)
				{
					if (response.StatusCode == HttpStatusCode.Unauthorized)
					{
						var title = LocalizationHelper.Instance.GetResourceString("ConnectorName");
						var formattedMessage = LocalizationHelper.Instance.GetResourceString("InvalidTokenErrorText");

						MessageBox.Show(this, formattedMessage, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else
					{
						var title = LocalizationHelper.Instance.GetResourceString("ConnectorName");
						var formattedMessage = string.Format(LocalizationHelper.Instance.GetResourceString("CommunicationErrorText"), e.Message);

						MessageBox.Show(this, formattedMessage, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
				else
				{
					var title = LocalizationHelper.Instance.GetResourceString("ConnectorName");
					var formattedMessage = string.Format(LocalizationHelper.Instance.GetResourceString("CommunicationErrorText"), e.Message);

					MessageBox.Show(this, formattedMessage, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			else
			{
				var title = LocalizationHelper.Instance.GetResourceString("ConnectorName");
				var formattedMessage = string.Format(LocalizationHelper.Instance.GetResourceString("CommunicationErrorText"), e.Message);

				MessageBox.Show(this, formattedMessage, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// Leaves the form as a token edit does, with OK disabled and the lists empty, until
			// the token is checked again.
			btnLaunchShutdown.Enabled = false;
			cbProfiles.Enabled = false;
			cbAliases.Enabled = false;
			cbProfiles.Items.Clear();
			cbAliases.Items.Clear();
			lvLanguagePairs.Items.Clear();
			lblApiStatusValue.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiStatus.NA");
			btnLaunchShutdown.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
			loaderBox.Visible = false;
			btnOK.Enabled = false;
		}

		/// <summary>
		///     Store temporary changes when the form is closed and cancel background data load.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void WelvoTiaOptionsForm_FormClosing(object sender, EventArgs e)
		{
			// Settings are written only on OK; the worker is cancelled whatever the result.
			if (DialogResult == DialogResult.OK)
			{
				// Profile mode needs a selected profile here, since its Name is read below.
				var comboBoxProfileSelectedValue = cbProfiles.SelectedItem as ClientProfileInfo;

				var listAvailableProfiles = new List<ClientProfileInfo>();
				foreach (var item in cbProfiles.Items)
				{
					listAvailableProfiles.Add(item as ClientProfileInfo);
				}

				var comboBoxAliasSelectedValue = cbAliases.SelectedItem as ClientAliasInfo;

				var listAvailableAliases = new List<ClientAliasInfo>();
				foreach (var item in cbAliases.Items)
				{
					listAvailableAliases.Add(item as ClientAliasInfo);
				}

				// Gathers every pair of the selected alias, not only the selected rows, through
				// the Tag set in cbAliases_SelectedIndexChanged.
				var listLanguagePairsSelectedValue = new List<ClientLanguagePairInfo>();
				foreach (var item in lvLanguagePairs.Items)
				{
					listLanguagePairsSelectedValue.Add((item as ListViewItem).Tag as ClientLanguagePairInfo);
				}

				Settings.SecureSettings.ApiToken = tbApiToken.Text;

				Settings.GeneralSettings.UseAliases = rbAliases.Checked;

				if (rbProfiles.Checked)
				{
					Settings.GeneralSettings.AvailableClientProfiles = listAvailableProfiles;
					Settings.GeneralSettings.ClientProfile = comboBoxProfileSelectedValue.Name;
					// In profile mode the settings keep a single language pair, the one the
					// profile carries.
					Settings.GeneralSettings.SupportedLanguagePairs.Clear();
					Settings.GeneralSettings.SupportedLanguagePairs.Add(comboBoxProfileSelectedValue.LanguagePair);
				}
				else
				{
					Settings.GeneralSettings.AvailableClientAliases = listAvailableAliases;
					Settings.GeneralSettings.ClientAlias = comboBoxAliasSelectedValue.AliasName;
					Settings.GeneralSettings.SupportedLanguagePairs = listLanguagePairsSelectedValue;
				}
			}

			// Stops polling on close; bw_RunWorkerCompleted then returns because the form is no
			// longer visible or is disposed.
			if (bw.WorkerSupportsCancellation)
			{
				bw.CancelAsync();
			}
		}

		/// <summary>
		/// Clearing all lists makes updateControls fetch profiles and aliases again with the
		/// current token; an empty token only shows a warning.
		/// </summary>
		private void btnCheckApiToken_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(tbApiToken.Text))
			{
				var title = LocalizationHelper.Instance.GetResourceString("ConnectorName");
				var formattedMessage = LocalizationHelper.Instance.GetResourceString("ApiTokenIsEmptyErrorText");
				MessageBox.Show(this, formattedMessage, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				cbProfiles.Items.Clear();
				lblApiStatusValue.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiStatus.NA");
				cbAliases.Items.Clear();
				lvLanguagePairs.Items.Clear();
				updateControls();
			}
		}

		private void btnLaunchShutdown_Click(object sender, EventArgs e)
		{
			if (rbProfiles.Checked) launchShutdownProfile();
			else if (rbAliases.Checked) launchShutdownAlias();
		}

		/// <summary>
		/// Acts on apiStatus from the last refresh: offline launches the selected profile and
		/// running asks for confirmation before shutting it down; any other status leaves
		/// isRequestSuccessful false, so the error label below is shown.
		/// </summary>
		private void launchShutdownProfile()
		{
			var isRequestSuccessful = false;
			var launchShutdownResult = string.Empty;
			try
			{

				if (apiStatus.Equals("offline", StringComparison.InvariantCultureIgnoreCase))
				{
					if (!string.IsNullOrEmpty(selectedProfile))
					{
						isRequestSuccessful = WelvoTiaPluginServiceHelper.LaunchApi(tbApiToken.Text, selectedProfile, ref launchShutdownResult);
						if (isRequestSuccessful)
						{
							loaderBox.Visible = true;
							btnLaunchShutdown.Enabled = false;
							btnLaunchShutdown.Text =
								LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Shutdown");
							tbApiToken.Enabled = false;
							btnCheckApiToken.Enabled = false;

							// Starts polling so the label follows the profile through its
							// transition.
							if (!bw.IsBusy) bw.RunWorkerAsync();
						}
					}
				}
				else if (apiStatus.Equals("running", StringComparison.InvariantCultureIgnoreCase))
				{
					var title = LocalizationHelper.Instance.GetResourceString("ConnectorName");
					var formattedMessage = LocalizationHelper.Instance.GetResourceString("ShutdownQuestionText");

					var result = MessageBox.Show(this,
						formattedMessage,
						title,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning);

					if (result == DialogResult.Yes)
					{
						isRequestSuccessful = WelvoTiaPluginServiceHelper.ShutdownApi(tbApiToken.Text, selectedProfile, ref launchShutdownResult);

						loaderBox.Visible = true;
						btnLaunchShutdown.Enabled = false;
						btnLaunchShutdown.Text =
							LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
						tbApiToken.Enabled = false;
						btnCheckApiToken.Enabled = false;

						if (!bw.IsBusy) bw.RunWorkerAsync();
					}
					else
					{
						// Answering No leaves the form unchanged and skips the status label
						// update.
						return;
					}
				}
			}
			catch (Exception ex)
			{
				handleException(ex);
			}

			// launchShutdownResult holds the status string the service returned; it is shown with
			// "..." while the worker polls.
			if (isRequestSuccessful)
			{
				switch (launchShutdownResult)
				{
					case "offline":
						lblApiStatusValue.Text = offline + " " + selectedProfile + "...";
						break;
					case "running":
						lblApiStatusValue.Text = running + " " + selectedProfile + "...";
						break;
					case "terminating":
						lblApiStatusValue.Text = terminating + " " + selectedProfile + "...";
						break;
					case "initialising":
						lblApiStatusValue.Text = initializing + " " + selectedProfile + "...";
						break;
					default:
						throw new ApplicationException("Unexpected case");
				}
			}
			else
			{
				lblApiStatusValue.Text = string.Format(LocalizationHelper.Instance.GetResourceString("ApiStatus.Error"),
					launchShutdownResult);

				cbProfiles.Enabled = true;
			}

		}

		/// <summary>
		/// Handles each selected row by its color: a Snow row whose tooltip holds a profile name is
		/// launched, and a LightGreen row is shut down after a confirmation for that row. A row of
		/// any other color returns at once, skipping the remaining rows and the error label, and
		/// isRequestSuccessful reflects only the last row handled.
		/// </summary>
		private void launchShutdownAlias()
		{
			var isRequestSuccessful = false;
			var launchShutdownResult = string.Empty;

			foreach (ListViewItem item in lvLanguagePairs.SelectedItems)
			{
				try
				{
					if (item.BackColor == Color.Snow && !string.IsNullOrEmpty(item.ToolTipText))
					{
						isRequestSuccessful = WelvoTiaPluginServiceHelper.LaunchApi(tbApiToken.Text, item.ToolTipText, ref launchShutdownResult);
						if (isRequestSuccessful)
						{
							loaderBox.Visible = true;
							btnLaunchShutdown.Enabled = false;
							btnLaunchShutdown.Text =
								LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
							tbApiToken.Enabled = false;
							btnCheckApiToken.Enabled = false;
							cbAliases.Enabled = false;

							if (!bw.IsBusy) bw.RunWorkerAsync();
						}
					}
					else if (item.BackColor == Color.LightGreen)
					{
						var title = LocalizationHelper.Instance.GetResourceString("ConnectorName");
						var formattedMessage = LocalizationHelper.Instance.GetResourceString("ShutdownQuestionText");

						var result = MessageBox.Show(this,
							formattedMessage,
							title,
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Warning);

						if (result == DialogResult.Yes)
						{
							isRequestSuccessful = WelvoTiaPluginServiceHelper.ShutdownApi(tbApiToken.Text, item.ToolTipText, ref launchShutdownResult);

							loaderBox.Visible = true;
							btnLaunchShutdown.Enabled = false;
							btnLaunchShutdown.Text =
								LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
							tbApiToken.Enabled = false;
							btnCheckApiToken.Enabled = false;
							cbAliases.Enabled = false;

							if (!bw.IsBusy) bw.RunWorkerAsync();
						}
					}
					else
					{
						return;
					}
				}
				catch (Exception ex)
				{
					handleException(ex);
				}
			}

			if (!isRequestSuccessful)
			{
				lblApiStatusValue.Text = string.Format(LocalizationHelper.Instance.GetResourceString("ApiStatus.Error"),
					launchShutdownResult);

				cbAliases.Enabled = true;
			}
		}

		/// <summary>
		/// Loops on the worker thread until cancellation is requested, reading the mode, token,
		/// profile and alias on the UI thread each pass because controls may not be touched from
		/// this thread. Each pass reports the profile status as UserState, and an exception is
		/// passed to handleException on the UI thread and ends the loop.
		/// </summary>
		private void bw_DoWork(object sender, DoWorkEventArgs e)
		{
			var worker = sender as BackgroundWorker;
			var result = string.Empty;

			while (true)
			{
				if (worker.CancellationPending)
				{
					break;
				}

				try
				{
					bool useProfiles = false;
					string token = null, profile = null, alias = null;
					// Invoke blocks until the UI thread has run the lambda, so the locals are set
					// before they are used.
					this.Invoke((Action)(() => { useProfiles = rbProfiles.Checked; token = tbApiToken.Text; profile = selectedProfile; alias = selectedAlias; }));
					if (useProfiles)
					{
						result = WelvoTiaPluginServiceHelper.GetApiStatus(token, profile);
					}
					else
					{
						var aliasStatuses = WelvoTiaPluginServiceHelper.GetApiStatusAlias(token, alias);
						for (int i = 0; i < aliasStatuses.Count; i++)
						{
							if (worker.CancellationPending) break;
							// In alias mode each pass waits one second per pair, checking for
							// cancellation between waits, e.g. about 3 seconds for 3 pairs.
							System.Threading.Thread.Sleep(1000);

						}
					}
				}
				catch (Exception ex)
				{
					if (this.InvokeRequired)
					{
						this.Invoke((Action)(() => { handleException(ex); }));
					}
					else
					{
						handleException(ex);
					}
					break;
				}


				// The percentage 2 is not read; ProgressChanged uses only UserState.
				worker.ReportProgress(2, result);
			}
		}

		private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Guards reports still queued after the form has been disposed.
			if (this.IsDisposed) return;

			apiStatus = e.UserState.ToString();

			// updateControls cancels the worker once the new status is stable.
			updateControls();
		}

		private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A start requested while a cancelled worker was still finishing is made here.
			if (this.IsDisposed || !this.Visible || !bw.CancellationPending) return;

			updateControls();
		}

		/// <summary>
		/// Fires both when rbAliases is checked and when it is unchecked; it clears row selection,
		/// cancels the worker and starts polling again if the newly shown mode last had a
		/// transitional item.
		/// </summary>
		private void rbAliases_CheckedChanged(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvLanguagePairs.Items)
			{
				item.Selected = false;
			}

			if (bw.WorkerSupportsCancellation)
			{
				bw.CancelAsync();
			}

			if (rbAliases.Checked)
			{
				if (!bw.IsBusy && (numTerminating > 0 || numInitializing > 0))
				{
					bw.RunWorkerAsync();
				}
			}
			else
			{
				if (!bw.IsBusy)
				{
					if (apiStatus == "terminating" || apiStatus == "initialising")
					{
						bw.RunWorkerAsync();
					}
				}
			}
			// Disabled until updateControls re-enables it from fresh statuses.
			btnLaunchShutdown.Enabled = false;
			updateControls();
		}

		private void cbProfiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Recorded before updateControls so that the status query and the worker's next pass
			// use the new profile.
			selectedProfile = (cbProfiles.SelectedItem as ClientProfileInfo).Name;

			if (bw.WorkerSupportsCancellation)
			{
				bw.CancelAsync();
			}

			if (userChange) updateControls();
		}

		private void cbAliases_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Cleared first so that the count check in updateAliasControls compares against the
			// new alias's pairs.
			lvLanguagePairs.Items.Clear();
			lblApiStatusValue.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiStatus.NA");

			var selectedAlias = cbAliases.SelectedItem as ClientAliasInfo;
			// The local shadows the field, so the field is assigned through this.
			this.selectedAlias = selectedAlias.AliasName;

			if (bw.WorkerSupportsCancellation)
			{
				bw.CancelAsync();
			}
			foreach (var item in selectedAlias.LanguagePairs)
			{
				// Tag keeps the pair for FormClosing, and ToolTipText keeps its profile name for
				// launch and shutdown.
				lvLanguagePairs.Items.Add(
					new ListViewItem(item.ToStringLong()) { Tag = item, ToolTipText = item.ProfileName });
			}

			if (userChange) updateControls();
		}

		private void lvLangaugePairs_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A change in row selection recomputes the launch button through updateControls.
			if (userChange) updateControls();
		}

		private void tbApiToken_TextChanged(object sender, EventArgs e)
		{
			// Any token edit discards everything fetched with the old token and keeps OK disabled
			// until the token is checked again.
			btnLaunchShutdown.Enabled = false;
			cbProfiles.Enabled = false;
			cbProfiles.Items.Clear();
			cbAliases.Enabled = false;
			cbAliases.Items.Clear();
			lvLanguagePairs.Enabled = false;
			lvLanguagePairs.Items.Clear();
			lblApiStatusValue.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.ApiStatus.NA");
			btnLaunchShutdown.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.LaunchShutdownButton.Launch");
			loaderBox.Visible = false;
			btnOK.Enabled = false;
		}
	}
}
