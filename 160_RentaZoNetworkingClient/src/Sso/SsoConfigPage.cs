/*
 * Settings page that reads single sign-on configuration from a server through an SSO manager,
 * shows it in check boxes, text boxes, a time picker and a group list, and writes it back when the
 * page is applied. onInit fetches the config, the server's SSO info and the sync groups, may warn
 * about domain membership or a changed domain, and then fills the controls while initializing is
 * true, so handlers don't mark the page changed. Later edits go through handlers that call
 * setChanged and enable or disable dependent controls. onApply checks the impersonation fields,
 * copies control state into ssoConfig and sends both the config and the group array to the
 * manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Sso;
using RentaZo.Security;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Utils.Gui;
using Bridarix.Utils.Application;
using Bridarix.Utils;

namespace RentaZo.Networking.Client.Sso
{
	public class SsoConfigPage : RentaZo.Controls.SAConfigPageBase
	{
		// These are the "model" of sorts:
		private SsoConfig ssoConfig;
		/// <summary>
		/// Filled in onInit. If fetching it throws, it is replaced by an instance with domain
		/// membership, SAM availability and domain change all false, which leaves the AD and SAM
		/// boxes disabled unless the stored config already uses them.
		/// </summary>
		private ServerSsoInfo serverSsoInfo;
		private ISsoManager ssoManager;
		/// <summary>
		/// Working copy of the sync groups. Add and remove replace it with a new array and rebind
		/// the list box instead of changing it in place; onApply sends it to the server.
		/// </summary>
		private SsoGroupInfo[] syncGroups;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbEnableSSO;
		private System.Windows.Forms.CheckBox cbSsoEnabled;
		private System.Windows.Forms.CheckBox cbUseAd;
		private System.Windows.Forms.CheckBox cbUseSam;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox lbSyncGroups;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llRemoveGroup;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llAddGroup;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DateTimePicker dtPickerSyncStart;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llForceResyncNow;
		private System.Windows.Forms.Button btnSave;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.TextBox txbSyncErrorNotifEmail;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox cbAllowFormsAuthForWinUsers;
		private System.Windows.Forms.CheckBox cbUseImpersonation;
		private System.Windows.Forms.Label lblDomain;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox tbDomain;
		private System.Windows.Forms.TextBox tbUserName;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Label lblImpersonationInfo;

		// This flag is true while we are initializing the page. This allows
		// us to avoid unwelcome events that may result from such programmatic
		// updates while we are initializing the page.
		private bool initializing = true;

		public SsoConfigPage()
		{
			// Required designer code
			InitializeComponent();

			this.AskUserToConfirmLeavingPageIfChanged = true;

			// Localize whole page at once
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(
				Assembly.GetExecutingAssembly(), this);
		}

		protected override bool onInit()
		{
			// In the designer, returns before any server call is made.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return false;

			ssoManager = RemotingObjectFactory.GetSsoManager(this.ServerURL);
			// With no manager the page reports failure, and initializing stays true, so the change
			// handlers never call setChanged.
			if (ssoManager == null)
				return false;
			ssoConfig = ssoManager.GetSsoConfig();

			try
			{
				serverSsoInfo = ssoManager.GetServerSsoInfo();
				// The domain warnings are checked only when the stored config has both SSO and AD
				// enabled.
				if (ssoConfig.SsoEnabled && ssoConfig.UseAD)
				{
					if (!serverSsoInfo.IsComputerMemberOfDomain)
					{
						MessageBox.Show(this.ParentForm,
							RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.NotInDomain.Message"),
							RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.NotInDomain.Header"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					if (serverSsoInfo.HasDomainChanged)
					{
						if (MessageBox.Show(ParentForm,
							RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.DomainChanged.Message"),
							RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.DomainChanged.Header"),
							MessageBoxButtons.YesNo, MessageBoxIcon.Warning
							) == DialogResult.Yes)
						{
							// If the user agrees, the unchanged config is saved again and the
							// server's sync groups are cleared. Because the groups are listed only
							// afterwards, the page then shows the emptied list.
							ssoManager.SetSsoConfig(ssoConfig);
							ssoManager.SetSsoSyncGroups(new SsoGroupInfo[] { });
						}
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, true);
				serverSsoInfo = new ServerSsoInfo();
				serverSsoInfo.IsComputerMemberOfDomain = false;
				serverSsoInfo.IsSamAvailable = false;
				serverSsoInfo.HasDomainChanged = false;
			}

			// Runs after any clearing above, so the list matches what the server now holds.
			syncGroups = ssoManager.ListSsoSyncGroups();
			lbSyncGroups.DisplayMember = "QualifiedGroupName";

			updateControlsFromData();
			// Cleared only after the controls are filled, so the programmatic Checked and Text
			// changes made there don't mark the page changed.
			initializing = false;

			return true;
		}

		protected override bool onApply()
		{
			// Validate impersonation input
			if (cbUseImpersonation.Checked)
			{
				// Fields are checked in order: domain, user name, password. The first blank or
				// whitespace-only one shows an error and returns false, and nothing is saved.
				if (string.IsNullOrWhiteSpace(tbDomain.Text))
				{
					MessageBox.Show(ParentForm,
						RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.EmptyDomain"),
						RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.MissingImpersonationInfo.Header"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				else if (string.IsNullOrWhiteSpace(tbUserName.Text))
				{
					MessageBox.Show(ParentForm,
						RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.EmptyUserName"),
						RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.MissingImpersonationInfo.Header"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				else if (string.IsNullOrWhiteSpace(tbPassword.Text))
				{
					MessageBox.Show(ParentForm,
						RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.EmptyPassword"),
						RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.MissingImpersonationInfo.Header"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// Control state must be copied into ssoConfig before it is sent; the groups are sent
			// after the config.
			updateDataFromControls();
			ssoManager.SetSsoConfig(ssoConfig);
			ssoManager.SetSsoSyncGroups(syncGroups);

			return true;
		}
								
		private void updateControlsFromData()
		{
			// Setting Checked here raises cbAny_CheckedChanged, which sets the AD and SAM Enabled
			// states from server info. The lines below then overwrite those states with the ones
			// computed from the config.
			this.cbSsoEnabled.Checked = ssoConfig.SsoEnabled;
			if(ssoConfig.SsoEnabled)
			{
				this.cbAllowFormsAuthForWinUsers.Enabled = true;
				this.cbAllowFormsAuthForWinUsers.Checked = ssoConfig.AllowFormsAuthForWindowsUsers;
			}
			else
			{
				this.cbAllowFormsAuthForWinUsers.Enabled = this.cbAllowFormsAuthForWinUsers.Checked = false;
			}
			if (cbSsoEnabled.Checked)
			{
				// Stays enabled when the config already uses AD, even if the server isn't in a
				// domain, so the user can still uncheck it.
				cbUseAd.Enabled = ssoConfig.UseAD || serverSsoInfo.IsComputerMemberOfDomain;
				cbUseAd.Checked = ssoConfig.UseAD;
			}
			else
			{
				cbUseAd.Enabled = false;
				cbUseAd.Checked = false;
			}
			if (cbSsoEnabled.Checked)
			{
				cbUseSam.Enabled = ssoConfig.UseSAM || serverSsoInfo.IsSamAvailable;
				cbUseSam.Checked = ssoConfig.UseSAM;
			}
			else
			{
				cbUseSam.Enabled = false;
				cbUseSam.Checked = false;
			}

			// Impersonation
			bool isImpersonationSupported = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.SsoImpersonation, this.ServerURL);
			// Fields are filled only when the server version supports impersonation and the config
			// holds one. Otherwise they are cleared, and the check box is disabled on servers too
			// old to support it.
			if (isImpersonationSupported && ssoConfig.ImpersonationConfig != null)
			{
				cbUseImpersonation.Checked = true;
				tbDomain.Enabled = tbUserName.Enabled = tbPassword.Enabled = true;
				tbDomain.Text = ssoConfig.ImpersonationConfig.Domain;
				tbUserName.Text = ssoConfig.ImpersonationConfig.UserName;
				tbPassword.Text = ssoConfig.ImpersonationConfig.Password;
			}
			else
			{
				cbUseImpersonation.Checked = false;
				cbUseImpersonation.Enabled = isImpersonationSupported;
				tbDomain.Enabled = tbUserName.Enabled = tbPassword.Enabled = false;
				tbDomain.Text = String.Empty;
				tbUserName.Text = String.Empty;
				tbPassword.Text = String.Empty;

			}

			// Sync start time
			txbSyncErrorNotifEmail.Text = ssoConfig.SsoSyncErrorNotificationEmail;
			// The stored sync time is UTC. Only its local hour and minute are kept, on today's
			// date. For example, 02:30 UTC in a UTC+1 zone becomes today at 03:30.
			DateTime utcTimeOfSync = ssoConfig.UtcTimeOfSyncAsDateTime.ToLocalTime();
			dtPickerSyncStart.Value = DateTime.Now.Date + new TimeSpan(utcTimeOfSync.Hour, utcTimeOfSync.Minute, 0);

			lbSyncGroups.DataSource = syncGroups;
		}

		private void updateDataFromControls()
		{
			ssoConfig.SsoEnabled = cbSsoEnabled.Checked;
			ssoConfig.UseAD = cbUseAd.Checked;
			ssoConfig.UseSAM = cbUseSam.Checked;
            ssoConfig.AllowFormsAuthForWindowsUsers = cbAllowFormsAuthForWinUsers.Checked;
			// Unchecked impersonation stores null; the text box values are then discarded.
			if (cbUseImpersonation.Checked)
			{
				ssoConfig.ImpersonationConfig = new SsoImpersonationConfig(
					tbDomain.Text, tbUserName.Text, tbPassword.Text);
			}
			else
			{
				ssoConfig.ImpersonationConfig = null;
			}
			// sso report email
			if (this.isEmailValid(txbSyncErrorNotifEmail.Text))
				ssoConfig.SsoSyncErrorNotificationEmail = txbSyncErrorNotifEmail.Text;
			else
				MessageBox.Show(ParentForm,
					RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.InvalidEmail"),
					"Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

			// Reverse of the load step: the picker's local time is converted to UTC, date part
			// included.
			DateTime when = DateTime.SpecifyKind(dtPickerSyncStart.Value, DateTimeKind.Local);
			ssoConfig.UtcTimeOfSyncAsDateTime = when.ToUniversalTime();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			base.Apply();
		}

		private void cbAny_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!initializing)
				setChanged();
			// Turning SSO on enables AD and SAM according to server capabilities. Turning it off
			// unchecks and disables them along with the forms-auth box.
			if (sender == cbSsoEnabled)
			{
				if (cbSsoEnabled.Checked)
				{
					this.cbUseAd.Enabled = serverSsoInfo.IsComputerMemberOfDomain;
					this.cbUseSam.Enabled = serverSsoInfo.IsSamAvailable;
					this.cbAllowFormsAuthForWinUsers.Enabled = true;
				}
				else
				{
					// Checked is assigned first and re-enters this handler for cbUseAd, which may
					// re-enable it. The outer assignment of Enabled = false then runs last and
					// wins.
					cbUseAd.Enabled = cbUseAd.Checked = false;
					cbUseSam.Enabled = cbUseSam.Checked = false;
					this.cbAllowFormsAuthForWinUsers.Enabled = this.cbAllowFormsAuthForWinUsers.Checked = false;
				}
			}
			else if (sender == cbUseAd && !cbUseAd.Checked)
			{
				// Once AD is unchecked on a server outside a domain, the box becomes disabled, so
				// it can't be checked again.
				this.cbUseAd.Enabled = serverSsoInfo.IsComputerMemberOfDomain;
			}
			else if (sender == cbUseSam && !cbUseSam.Checked)
			{
				this.cbUseSam.Enabled = serverSsoInfo.IsSamAvailable;
			}
		}

		private void dtPickerSyncStart_ValueChanged(object sender, System.EventArgs e)
		{
			if (!initializing)
				setChanged();
		}

		private void llAddGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The current groups are passed to the dialog; the page's array is changed only if the
			// dialog returns OK.
			using (var dlg = new AddSsoSyncGroupsForm(this.ServerURL, syncGroups))
			{
				if (dlg.ShowDialog() != DialogResult.OK)
					return;
				
				setChanged();

				var groupsToAdd = dlg.GroupsToAdd;
				var newGroups = new System.Collections.Generic.List<SsoGroupInfo>();
				newGroups.AddRange(syncGroups);
				
				foreach (var groupToAdd in groupsToAdd)
				{
					// A group counts as already present when both WinSid and MachineOrDomainId
					// match. The existing entry is kept and the new one is skipped.
					if (!newGroups.Any(g => g.WinSid == groupToAdd.WinSid && g.MachineOrDomainId == groupToAdd.MachineOrDomainId))
						newGroups.Add(groupToAdd);
				}

				syncGroups = newGroups.ToArray();
				lbSyncGroups.DataSource = syncGroups;
			}
		}

		private void llRemoveGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// With nothing selected, the page is not marked changed.
			if (lbSyncGroups.SelectedIndices.Count == 0)
				return;
			
			setChanged();
			
			// Except compares with SsoGroupInfo's own equality and also returns distinct elements,
			// so any duplicates in the array collapse to one.
			syncGroups = syncGroups.Except(lbSyncGroups.SelectedItems.Cast<SsoGroupInfo>()).ToArray();
			lbSyncGroups.DataSource = syncGroups;
		}

		private void llForceResyncNow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// With unsaved changes, only a message is shown and no sync job starts; the user has
			// to save first.
			if (this.IsChanged)
			{
				MessageBox.Show(ParentForm,
					RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.SsoConfigPage.PendingChanges"),
					"Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			var job = new SsoSyncClientJob(this.ParentForm, this.ServerURL);
			job.BeginExecuteWithProgressForm(true);
		}

		private bool isEmailValid(string email)
		{
			// Null or empty counts as valid, which lets the notification address be left blank.
			if (email == null || email.Length == 0)
				return true;

			try
			{
				// The MailAddress constructor throws on malformed input. Any exception is treated
				// as an invalid address.
				var address = new MailAddress(email);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private void txbSyncErrorNotifEmail_TextChanged(object sender, EventArgs e)
		{
			if (!initializing)
				setChanged();
			// Pink background marks an invalid address as the user types; it doesn't block saving.
			if (isEmailValid(this.txbSyncErrorNotifEmail.Text))
				this.txbSyncErrorNotifEmail.BackColor = Color.White;
			else
				this.txbSyncErrorNotifEmail.BackColor = Color.LightPink;
		}

		private void cbAllowFormsAuthForWinUsers_CheckedChanged(object sender, EventArgs e)
		{
			if (initializing)
				return;

			setChanged();
			// Copies all control state into ssoConfig straight away, without sending it to the
			// server. This can show the invalid-email message as a side effect.
			updateDataFromControls();
		}

		private void cbUseImpersonation_CheckedChanged(object sender, EventArgs e)
		{
			if (initializing)
				return;

			setChanged();

			// Unchecking only disables the fields and keeps their text; onApply ignores that text
			// while the box is unchecked.
			tbDomain.Enabled = tbUserName.Enabled = tbPassword.Enabled = cbUseImpersonation.Checked;
		}

		private void tbImpersonation_TextChanged(object sender, EventArgs e)
		{
			if (!initializing)
				setChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.gbEnableSSO = new System.Windows.Forms.GroupBox();
			this.cbUseAd = new System.Windows.Forms.CheckBox();
			this.cbUseSam = new System.Windows.Forms.CheckBox();
			this.cbSsoEnabled = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.llRemoveGroup = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lbSyncGroups = new System.Windows.Forms.ListBox();
			this.llAddGroup = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.label1 = new System.Windows.Forms.Label();
			this.dtPickerSyncStart = new System.Windows.Forms.DateTimePicker();
			this.llForceResyncNow = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.btnSave = new System.Windows.Forms.Button();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.txbSyncErrorNotifEmail = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbAllowFormsAuthForWinUsers = new System.Windows.Forms.CheckBox();
			this.cbUseImpersonation = new System.Windows.Forms.CheckBox();
			this.lblDomain = new System.Windows.Forms.Label();
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.tbDomain = new System.Windows.Forms.TextBox();
			this.tbUserName = new System.Windows.Forms.TextBox();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lblImpersonationInfo = new System.Windows.Forms.Label();
			this.gbEnableSSO.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbEnableSSO
			// 
			this.gbEnableSSO.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbEnableSSO.Controls.Add(this.cbUseAd);
			this.gbEnableSSO.Controls.Add(this.cbUseSam);
			this.gbEnableSSO.Controls.Add(this.cbSsoEnabled);
			this.gbEnableSSO.Location = new System.Drawing.Point(3, 3);
			this.gbEnableSSO.Name = "gbEnableSSO";
			this.gbEnableSSO.Size = new System.Drawing.Size(568, 91);
			this.gbEnableSSO.TabIndex = 0;
			this.gbEnableSSO.TabStop = false;
			this.gbEnableSSO.Text = "Enable single sign-on";
			// 
			// cbUseAd
			// 
			this.cbUseAd.Location = new System.Drawing.Point(28, 68);
			this.cbUseAd.Name = "cbUseAd";
			this.cbUseAd.Size = new System.Drawing.Size(480, 20);
			this.cbUseAd.TabIndex = 2;
			this.cbUseAd.Text = "Use Active &Directory through the current domain:";
			this.cbUseAd.UseVisualStyleBackColor = true;
			this.cbUseAd.CheckedChanged += new System.EventHandler(this.cbAny_CheckedChanged);
			// 
			// cbUseSam
			// 
			this.cbUseSam.Location = new System.Drawing.Point(28, 44);
			this.cbUseSam.Name = "cbUseSam";
			this.cbUseSam.Size = new System.Drawing.Size(480, 20);
			this.cbUseSam.TabIndex = 1;
			this.cbUseSam.Text = "&Use current computer's security database";
			this.cbUseSam.UseVisualStyleBackColor = true;
			this.cbUseSam.CheckedChanged += new System.EventHandler(this.cbAny_CheckedChanged);
			// 
			// cbSsoEnabled
			// 
			this.cbSsoEnabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.cbSsoEnabled.Location = new System.Drawing.Point(8, 20);
			this.cbSsoEnabled.Name = "cbSsoEnabled";
			this.cbSsoEnabled.Size = new System.Drawing.Size(304, 20);
			this.cbSsoEnabled.TabIndex = 0;
			this.cbSsoEnabled.Text = "&Enable single sign-on";
			this.cbSsoEnabled.UseVisualStyleBackColor = true;
			this.cbSsoEnabled.CheckedChanged += new System.EventHandler(this.cbAny_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox1.Controls.Add(this.llRemoveGroup);
			this.groupBox1.Controls.Add(this.lbSyncGroups);
			this.groupBox1.Controls.Add(this.llAddGroup);
			this.groupBox1.Location = new System.Drawing.Point(3, 100);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 108);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Single sign-on sync groups";
			// 
			// llRemoveGroup
			// 
			this.llRemoveGroup.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.llRemoveGroup.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.llRemoveGroup.Location = new System.Drawing.Point(390, 81);
			this.llRemoveGroup.Name = "llRemoveGroup";
			this.llRemoveGroup.Size = new System.Drawing.Size(166, 20);
			this.llRemoveGroup.TabIndex = 2;
			this.llRemoveGroup.TabStop = true;
			this.llRemoveGroup.Text = "Remove";
			this.llRemoveGroup.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.llRemoveGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llRemoveGroup_LinkClicked);
			// 
			// lbSyncGroups
			// 
			this.lbSyncGroups.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lbSyncGroups.FormattingEnabled = true;
			this.lbSyncGroups.IntegralHeight = false;
			this.lbSyncGroups.Location = new System.Drawing.Point(8, 19);
			this.lbSyncGroups.Name = "lbSyncGroups";
			this.lbSyncGroups.Size = new System.Drawing.Size(550, 62);
			this.lbSyncGroups.Sorted = true;
			this.lbSyncGroups.TabIndex = 0;
			// 
			// llAddGroup
			// 
			this.llAddGroup.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.llAddGroup.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.llAddGroup.Location = new System.Drawing.Point(8, 81);
			this.llAddGroup.Name = "llAddGroup";
			this.llAddGroup.Size = new System.Drawing.Size(168, 20);
			this.llAddGroup.TabIndex = 1;
			this.llAddGroup.TabStop = true;
			this.llAddGroup.Text = "Add";
			this.llAddGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llAddGroup_LinkClicked);
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.label1.Location = new System.Drawing.Point(8, 296);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(216, 20);
			this.label1.TabIndex = 2;
			this.label1.Text = "Sy&nchronize every day at";
			// 
			// dtPickerSyncStart
			// 
			this.dtPickerSyncStart.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.dtPickerSyncStart.CustomFormat = "HH:mm";
			this.dtPickerSyncStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtPickerSyncStart.Location = new System.Drawing.Point(224, 296);
			this.dtPickerSyncStart.Name = "dtPickerSyncStart";
			this.dtPickerSyncStart.ShowUpDown = true;
			this.dtPickerSyncStart.Size = new System.Drawing.Size(62, 20);
			this.dtPickerSyncStart.TabIndex = 3;
			this.dtPickerSyncStart.Value = new System.DateTime(2011, 1, 1, 3, 0, 0, 0);
			this.dtPickerSyncStart.ValueChanged += new System.EventHandler(this.dtPickerSyncStart_ValueChanged);
			// 
			// llForceResyncNow
			// 
			this.llForceResyncNow.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.llForceResyncNow.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.llForceResyncNow.Location = new System.Drawing.Point(292, 296);
			this.llForceResyncNow.Name = "llForceResyncNow";
			this.llForceResyncNow.Size = new System.Drawing.Size(268, 20);
			this.llForceResyncNow.TabIndex = 4;
			this.llForceResyncNow.TabStop = true;
			this.llForceResyncNow.Text = "Synchronize now";
			this.llForceResyncNow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.llForceResyncNow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llForceResyncNow_LinkClicked);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnSave.Location = new System.Drawing.Point(490, 394);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(80, 24);
			this.btnSave.TabIndex = 8;
			this.btnSave.Text = "&Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.horizontalLine1.Location = new System.Drawing.Point(3, 390);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(567, 10);
			this.horizontalLine1.TabIndex = 7;
			// 
			// txbSyncErrorNotifEmail
			// 
			this.txbSyncErrorNotifEmail.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.txbSyncErrorNotifEmail.Location = new System.Drawing.Point(8, 344);
			this.txbSyncErrorNotifEmail.Name = "txbSyncErrorNotifEmail";
			this.txbSyncErrorNotifEmail.Size = new System.Drawing.Size(324, 20);
			this.txbSyncErrorNotifEmail.TabIndex = 6;
			this.txbSyncErrorNotifEmail.TextChanged += new System.EventHandler(this.txbSyncErrorNotifEmail_TextChanged);
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.label2.Location = new System.Drawing.Point(8, 324);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(552, 20);
			this.label2.TabIndex = 5;
			this.label2.Text = "E-&mail address to notify when synchronization fails:";
			// 
			// cbAllowFormsAuthForWinUsers
			// 
			this.cbAllowFormsAuthForWinUsers.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cbAllowFormsAuthForWinUsers.AutoSize = true;
			this.cbAllowFormsAuthForWinUsers.Location = new System.Drawing.Point(8, 368);
			this.cbAllowFormsAuthForWinUsers.Name = "cbAllowFormsAuthForWinUsers";
			this.cbAllowFormsAuthForWinUsers.Size = new System.Drawing.Size(271, 17);
			this.cbAllowFormsAuthForWinUsers.TabIndex = 9;
			this.cbAllowFormsAuthForWinUsers.Text = "Allow forms-based authentication for Windows users";
			this.cbAllowFormsAuthForWinUsers.UseVisualStyleBackColor = true;
			this.cbAllowFormsAuthForWinUsers.CheckedChanged += new System.EventHandler(this.cbAllowFormsAuthForWinUsers_CheckedChanged);
			// 
			// cbUseImpersonation
			// 
			this.cbUseImpersonation.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cbUseImpersonation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.cbUseImpersonation.Location = new System.Drawing.Point(8, 213);
			this.cbUseImpersonation.Name = "cbUseImpersonation";
			this.cbUseImpersonation.Size = new System.Drawing.Size(204, 20);
			this.cbUseImpersonation.TabIndex = 10;
			this.cbUseImpersonation.Text = "Use impersonation";
			this.cbUseImpersonation.UseVisualStyleBackColor = true;
			this.cbUseImpersonation.CheckedChanged += new System.EventHandler(this.cbUseImpersonation_CheckedChanged);
			// 
			// lblDomain
			// 
			this.lblDomain.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblDomain.Location = new System.Drawing.Point(224, 213);
			this.lblDomain.Name = "lblDomain";
			this.lblDomain.Size = new System.Drawing.Size(100, 20);
			this.lblDomain.TabIndex = 11;
			this.lblDomain.Text = "Domain";
			this.lblDomain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblUserName
			// 
			this.lblUserName.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblUserName.Location = new System.Drawing.Point(224, 237);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(100, 20);
			this.lblUserName.TabIndex = 12;
			this.lblUserName.Text = "User name";
			this.lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPassword
			// 
			this.lblPassword.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblPassword.Location = new System.Drawing.Point(224, 261);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(100, 20);
			this.lblPassword.TabIndex = 13;
			this.lblPassword.Text = "Password";
			this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbDomain
			// 
			this.tbDomain.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbDomain.Location = new System.Drawing.Point(328, 213);
			this.tbDomain.Name = "tbDomain";
			this.tbDomain.Size = new System.Drawing.Size(232, 20);
			this.tbDomain.TabIndex = 14;
			this.tbDomain.TextChanged += new System.EventHandler(this.tbImpersonation_TextChanged);
			// 
			// tbUserName
			// 
			this.tbUserName.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbUserName.Location = new System.Drawing.Point(328, 237);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(232, 20);
			this.tbUserName.TabIndex = 15;
			this.tbUserName.TextChanged += new System.EventHandler(this.tbImpersonation_TextChanged);
			// 
			// tbPassword
			// 
			this.tbPassword.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbPassword.Location = new System.Drawing.Point(328, 261);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(232, 20);
			this.tbPassword.TabIndex = 16;
			this.tbPassword.TextChanged += new System.EventHandler(this.tbImpersonation_TextChanged);
			// 
			// lblImpersonationInfo
			// 
			this.lblImpersonationInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblImpersonationInfo.Location = new System.Drawing.Point(24, 237);
			this.lblImpersonationInfo.Name = "lblImpersonationInfo";
			this.lblImpersonationInfo.Size = new System.Drawing.Size(188, 52);
			this.lblImpersonationInfo.TabIndex = 17;
			this.lblImpersonationInfo.Text = "The rentaZo TMS will use the specified user when synchronizing Active Directory groups.";
			// 
			// SsoConfigPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblImpersonationInfo);
			this.Controls.Add(this.tbPassword);
			this.Controls.Add(this.tbUserName);
			this.Controls.Add(this.tbDomain);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.lblDomain);
			this.Controls.Add(this.cbUseImpersonation);
			this.Controls.Add(this.cbAllowFormsAuthForWinUsers);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txbSyncErrorNotifEmail);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.dtPickerSyncStart);
			this.Controls.Add(this.llForceResyncNow);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbEnableSSO);
			this.Controls.Add(this.horizontalLine1);
			this.Name = "SsoConfigPage";
			this.Size = new System.Drawing.Size(574, 421);
			this.gbEnableSSO.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
