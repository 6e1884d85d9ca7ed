/*
 * Shows a tabbed licensing configuration page in which each tab hosts one control, and that
 * control is loaded only when its tab becomes selected. onInit adds or removes the project
 * settings tab according to the server's version, fetches the CAL manager for ServerURL, and then
 * forces a selection change so the first tab loads. Most tab controls share that manager; the
 * project permissions and project settings controls get only the server URL.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.CAL;
using RentaZo.Networking.Common.CAL;
using RentaZo.Security;
using RentaZo.Common;
using RentaZo.Common.Remoting;

namespace RentaZo.Networking.Client.CAL
{
	public class CALConfigPage : SAConfigPageBase
	{
		private IRentaZoServerCALManager calManager;
		private IContainer components;
		private TabControl tabControl;
		private TabPage tpLicensesInUse;
		private TabPage tpGrantToUserAndGroups;
		private TabPage tpGrantToComputers;
		private TabPage tpProjectPermissions;
		private TabPage tpRefusedRequests;
		private CALLicensesInUseControl licensesInUseControl;
		private CALGrantToComputersControl grantToComputersControl;
		private CALGrantToUsersControl grantToUsersControl;
		private CALRefusedRequestsControl refusedRequestsControl;
		private TabPage tpSettings;
		private RentaZo.Networking.Client.ELMAdmin.ProjectPermissionsControl projectPermissionsControl;
		private CALSettingsPageControl settingsPageControl;
		private TabPage tpProjectSettings;
		private ELMCALProjectSettingsControl projectSettingsControl;

		public CALConfigPage()
		{
			InitializeComponent();

			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		protected override bool onInit()
		{
			// Keeps the project settings tab in step with the server. It is removed when the
			// server is older than the required version, and reinserted directly after project
			// permissions when the server is new enough, so repeated calls never add it twice.
			if (!RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.LicensingProjectSettings, ServerURL) && tabControl.TabPages.Contains(tpProjectSettings))
			{
				tabControl.TabPages.Remove(tpProjectSettings);
			}
			else if (RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.LicensingProjectSettings, ServerURL) && !tabControl.TabPages.Contains(tpProjectSettings))
			{
				tabControl.TabPages.Insert(tabControl.TabPages.IndexOf(tpProjectPermissions) + 1, tpProjectSettings);
			}
			calManager = RemotingObjectFactory.GetCALManager(ServerURL, RemotingGuiBehavior.Quiet);

			// Clearing the selection first moves the index to -1 and back, so SelectedIndexChanged
			// fires and loads the first tab even when it was already selected.
			tabControl.SelectedTab = null;
			tabControl.SelectedTab = tpLicensesInUse;

			return true;
		}

		/// <summary>
		/// Initializes the selected tab's control on every selection, so switching back to a tab
		/// reloads it; the null selection set in onInit matches no branch.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			if (tabControl.SelectedTab == tpSettings)
				settingsPageControl.Initialize(calManager, ServerURL);
			else if (tabControl.SelectedTab == tpLicensesInUse)
				licensesInUseControl.Initialize(calManager, true, false);
			else if (tabControl.SelectedTab == tpGrantToComputers)
				grantToComputersControl.Initialize(calManager, true);
			else if (tabControl.SelectedTab == tpGrantToUserAndGroups)
				grantToUsersControl.Initialize(calManager, ServerURL);
			else if (tabControl.SelectedTab == tpRefusedRequests)
				refusedRequestsControl.Initialize(calManager, ServerURL, true);
			else if (tabControl.SelectedTab == tpProjectPermissions)
				projectPermissionsControl.Initialize(ServerURL);
			else if (tabControl.SelectedTab == tpProjectSettings)
				projectSettingsControl.Initialize(ServerURL);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tpLicensesInUse = new System.Windows.Forms.TabPage();
			this.licensesInUseControl = new RentaZo.Controls.CAL.CALLicensesInUseControl();
			this.tpGrantToUserAndGroups = new System.Windows.Forms.TabPage();
			this.grantToUsersControl = new RentaZo.Controls.CAL.CALGrantToUsersControl();
			this.tpGrantToComputers = new System.Windows.Forms.TabPage();
			this.grantToComputersControl = new RentaZo.Controls.CAL.CALGrantToComputersControl();
			this.tpProjectPermissions = new System.Windows.Forms.TabPage();
			this.projectPermissionsControl = new RentaZo.Networking.Client.ELMAdmin.ProjectPermissionsControl();
			this.tpRefusedRequests = new System.Windows.Forms.TabPage();
			this.refusedRequestsControl = new RentaZo.Controls.CAL.CALRefusedRequestsControl();
			this.tpSettings = new System.Windows.Forms.TabPage();
			this.settingsPageControl = new RentaZo.Networking.Client.CAL.CALSettingsPageControl();
			this.tpProjectSettings = new System.Windows.Forms.TabPage();
			this.projectSettingsControl = new ELMCALProjectSettingsControl();
			this.tabControl.SuspendLayout();
			this.tpLicensesInUse.SuspendLayout();
			this.tpGrantToUserAndGroups.SuspendLayout();
			this.tpGrantToComputers.SuspendLayout();
			this.tpProjectPermissions.SuspendLayout();
			this.tpRefusedRequests.SuspendLayout();
			this.tpSettings.SuspendLayout();
			this.tpProjectSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tpLicensesInUse);
			this.tabControl.Controls.Add(this.tpGrantToUserAndGroups);
			this.tabControl.Controls.Add(this.tpGrantToComputers);
			this.tabControl.Controls.Add(this.tpProjectPermissions);
			this.tabControl.Controls.Add(this.tpProjectSettings);
			this.tabControl.Controls.Add(this.tpRefusedRequests);
			this.tabControl.Controls.Add(this.tpSettings);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(623, 432);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tpLicensesInUse
			// 
			this.tpLicensesInUse.Controls.Add(this.licensesInUseControl);
			this.tpLicensesInUse.Location = new System.Drawing.Point(4, 22);
			this.tpLicensesInUse.Name = "tpLicensesInUse";
			this.tpLicensesInUse.Padding = new System.Windows.Forms.Padding(3);
			this.tpLicensesInUse.Size = new System.Drawing.Size(615, 406);
			this.tpLicensesInUse.TabIndex = 0;
			this.tpLicensesInUse.Text = "Licenses in use";
			this.tpLicensesInUse.UseVisualStyleBackColor = true;
			// 
			// licensesInUseControl
			// 
			this.licensesInUseControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.licensesInUseControl.Location = new System.Drawing.Point(3, 3);
			this.licensesInUseControl.Name = "licensesInUseControl";
			this.licensesInUseControl.Size = new System.Drawing.Size(609, 400);
			this.licensesInUseControl.TabIndex = 0;
			// 
			// tpGrantToUserAndGroups
			// 
			this.tpGrantToUserAndGroups.Controls.Add(this.grantToUsersControl);
			this.tpGrantToUserAndGroups.Location = new System.Drawing.Point(4, 22);
			this.tpGrantToUserAndGroups.Name = "tpGrantToUserAndGroups";
			this.tpGrantToUserAndGroups.Padding = new System.Windows.Forms.Padding(3);
			this.tpGrantToUserAndGroups.Size = new System.Drawing.Size(615, 406);
			this.tpGrantToUserAndGroups.TabIndex = 1;
			this.tpGrantToUserAndGroups.Text = "Grant to users/groups";
			this.tpGrantToUserAndGroups.UseVisualStyleBackColor = true;
			// 
			// grantToUsersControl
			// 
			this.grantToUsersControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grantToUsersControl.Location = new System.Drawing.Point(3, 3);
			this.grantToUsersControl.Name = "grantToUsersControl";
			this.grantToUsersControl.Size = new System.Drawing.Size(609, 400);
			this.grantToUsersControl.TabIndex = 0;
			// 
			// tpGrantToComputers
			// 
			this.tpGrantToComputers.Controls.Add(this.grantToComputersControl);
			this.tpGrantToComputers.Location = new System.Drawing.Point(4, 22);
			this.tpGrantToComputers.Name = "tpGrantToComputers";
			this.tpGrantToComputers.Padding = new System.Windows.Forms.Padding(3);
			this.tpGrantToComputers.Size = new System.Drawing.Size(615, 406);
			this.tpGrantToComputers.TabIndex = 2;
			this.tpGrantToComputers.Text = "Grant to computers";
			this.tpGrantToComputers.UseVisualStyleBackColor = true;
			// 
			// grantToComputersControl
			// 
			this.grantToComputersControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grantToComputersControl.Location = new System.Drawing.Point(3, 3);
			this.grantToComputersControl.Name = "grantToComputersControl";
			this.grantToComputersControl.Size = new System.Drawing.Size(609, 400);
			this.grantToComputersControl.TabIndex = 0;
			// 
			// tpProjectPermissions
			// 
			this.tpProjectPermissions.Controls.Add(this.projectPermissionsControl);
			this.tpProjectPermissions.Location = new System.Drawing.Point(4, 22);
			this.tpProjectPermissions.Name = "tpProjectPermissions";
			this.tpProjectPermissions.Padding = new System.Windows.Forms.Padding(3);
			this.tpProjectPermissions.Size = new System.Drawing.Size(615, 406);
			this.tpProjectPermissions.TabIndex = 3;
			this.tpProjectPermissions.Text = "Project permissions";
			this.tpProjectPermissions.UseVisualStyleBackColor = true;
			// 
			// projectPermissionsControl
			// 
			this.projectPermissionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectPermissionsControl.Location = new System.Drawing.Point(3, 3);
			this.projectPermissionsControl.Name = "projectPermissionsControl";
			this.projectPermissionsControl.Size = new System.Drawing.Size(609, 400);
			this.projectPermissionsControl.TabIndex = 0;
			// 
			// tpRefusedRequests
			// 
			this.tpRefusedRequests.Controls.Add(this.refusedRequestsControl);
			this.tpRefusedRequests.Location = new System.Drawing.Point(4, 22);
			this.tpRefusedRequests.Name = "tpRefusedRequests";
			this.tpRefusedRequests.Padding = new System.Windows.Forms.Padding(3);
			this.tpRefusedRequests.Size = new System.Drawing.Size(615, 406);
			this.tpRefusedRequests.TabIndex = 4;
			this.tpRefusedRequests.Text = "Refused requests";
			this.tpRefusedRequests.UseVisualStyleBackColor = true;
			// 
			// refusedRequestsControl
			// 
			this.refusedRequestsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.refusedRequestsControl.Location = new System.Drawing.Point(3, 3);
			this.refusedRequestsControl.Name = "refusedRequestsControl";
			this.refusedRequestsControl.Size = new System.Drawing.Size(609, 400);
			this.refusedRequestsControl.TabIndex = 0;
			// 
			// tpSettings
			// 
			this.tpSettings.Controls.Add(this.settingsPageControl);
			this.tpSettings.Location = new System.Drawing.Point(4, 22);
			this.tpSettings.Name = "tpSettings";
			this.tpSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tpSettings.Size = new System.Drawing.Size(615, 406);
			this.tpSettings.TabIndex = 5;
			this.tpSettings.Text = "Settings";
			this.tpSettings.UseVisualStyleBackColor = true;
			// 
			// settingsPageControl
			// 
			this.settingsPageControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsPageControl.Location = new System.Drawing.Point(3, 3);
			this.settingsPageControl.Name = "settingsPageControl";
			this.settingsPageControl.Size = new System.Drawing.Size(609, 400);
			this.settingsPageControl.TabIndex = 0;
			// 
			// tpProjectSettings
			// 
			this.tpProjectSettings.Controls.Add(this.projectSettingsControl);
			this.tpProjectSettings.Location = new System.Drawing.Point(4, 22);
			this.tpProjectSettings.Name = "tpProjectSettings";
			this.tpProjectSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tpProjectSettings.Size = new System.Drawing.Size(615, 406);
			this.tpProjectSettings.TabIndex = 6;
			this.tpProjectSettings.Text = "Project settings";
			this.tpProjectSettings.UseVisualStyleBackColor = true;
			// 
			// projectSettingsControl
			// 
			this.projectSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectSettingsControl.Location = new System.Drawing.Point(3, 3);
			this.projectSettingsControl.Name = "projectSettingsControl";
			this.projectSettingsControl.Size = new System.Drawing.Size(609, 400);
			this.projectSettingsControl.TabIndex = 0;
			// 
			// CALConfigPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Name = "CALConfigPage";
			this.Size = new System.Drawing.Size(623, 432);
			this.tabControl.ResumeLayout(false);
			this.tpLicensesInUse.ResumeLayout(false);
			this.tpGrantToUserAndGroups.ResumeLayout(false);
			this.tpGrantToComputers.ResumeLayout(false);
			this.tpProjectPermissions.ResumeLayout(false);
			this.tpRefusedRequests.ResumeLayout(false);
			this.tpSettings.ResumeLayout(false);
			this.tpProjectSettings.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
