/*
 * Loads the web service interface settings of one server into an embedded content control and
 * writes the edited values back to that server. onInit gets the server's config manager and
 * WsIfConfig, decides whether the page may be edited, and fills the control. onApply checks a
 * cloud server rule, copies the control's values into the same WsIfConfig object and sends it back
 * with SetWsIfConfig. onApply depends on onInit having set configManager and wsIfConfig first. The
 * initializing flag keeps the control's StateChanged events from marking the page changed while
 * onInit is filling it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using RentaZo.Networking.Common.ServerConfig;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;
using RentaZo.Controls;

using RentaZo.Utils.Gui;
using System.Reflection;
using RentaZo.Security;
using Bridarix.Utils.Net;
using System.Linq;

namespace RentaZo.Networking.Client.ServerConfig
{
    /// <summary>
    /// Administrator config for WsIf.
    /// </summary>
    public class WsIfConfigurationPage : SAConfigPageBase
    {
        private System.Windows.Forms.TabControl tabControl1;
        private IServerMainConfigManager configManager;
        private WsIfConfig wsIfConfig;
        private System.Windows.Forms.TabPage tpBasicSettings;

        /// <summary>
        /// Starts true and is cleared only at the end of a successful onInit. If onInit returns
        /// false early, the flag stays true and edits never mark the page changed.
        /// </summary>
        private bool initializing = true;
        private WsIfConfigurationContentControl wsIfConfigurationContentControl;
        protected System.Windows.Forms.Button buttonSave;
        private System.ComponentModel.IContainer components;

        public WsIfConfigurationPage()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent so that every control whose text is set already
            // exists.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.AskUserToConfirmLeavingPageIfChanged = true;
        }

        protected override bool onInit()
        {
            // Without a config manager nothing can be loaded or saved, so initialization fails.
            configManager = RemotingObjectFactory.GetServerMainConfigManager(ServerURL);
            if (configManager == null)
            {
                return false;
            }

            // A zero auth code from AuthCodeHandler also makes initialization fail before any
            // settings are read.
            if (AuthCodeHandler.GetServerAuthCode(8080, ServerURL) == 0)
            {
                return false;
            }

            var requiredRoleIsPresent = ClientSessionManager.Instance.ValidateRoleUI(ServerURL, false, Role.Admin);

            // && binds tighter than ||, so editing is allowed when the server is a cloud server
            // and the user has the Admin role, or when the server URL is local. For example, a
            // remote non-cloud server with an Admin user gives false, and Save is disabled.
            wsIfConfigurationContentControl.IsLocal = buttonSave.Enabled = ClientSessionManager.Instance.GetServerInfo(ServerURL).IsCloudServer &&
                requiredRoleIsPresent || NetHelper.IsLocal(ServerURL);
            wsIfConfig = configManager.GetWsIfConfig();
            wsIfConfigurationContentControl.IsWsApiEnabled = wsIfConfig.Enabled;
            // A null base address is shown as an empty string.
            wsIfConfigurationContentControl.BaseAddress = wsIfConfig.BaseAddress ?? "";
            wsIfConfigurationContentControl.IsAdvancedFaultHandlingEnabled = wsIfConfig.AdvancedFaultHandling;

            // Filtering off is shown as "all connections". The include list is loaded only when
            // filtering is on.
            if (!wsIfConfig.IpFilterConfig.IpFilteringEnabled)
            {
                wsIfConfigurationContentControl.IsAllConnectionsEnabled = true;
            }
            else
            {
                wsIfConfigurationContentControl.IsAllConnectionsEnabled = false;
                wsIfConfigurationContentControl.IpAddressItems = wsIfConfig.IpFilterConfig.IpAddressesIncluded;
            }

            if (wsIfConfig.ApiKeyConfig != null)
            {
                wsIfConfigurationContentControl.IsApiKeyEnabled = wsIfConfig.ApiKeyConfig.ApiKeyEnabled;
                // Only the first key is shown. Users without the role see a fixed mask, and an
                // empty key list gives an empty string.
                wsIfConfigurationContentControl.ApiKey = (wsIfConfig.ApiKeyConfig.ApiKeys.Count > 0) ? (requiredRoleIsPresent ? wsIfConfig.ApiKeyConfig.ApiKeys[0] : "*******") : string.Empty;
            } 
            else
            {
                // sadly ApiKeyConfig is null in case of some rentaZo Server defaults
                // or if configuration section wsIf has been manually removed by the administrator
                // in order to avoid exceptions null is tolerated here.
                wsIfConfigurationContentControl.IsApiKeyEnabled = false;
            }

            // onApply writes API key settings only when this group is enabled, so the mask shown
            // to users without the role is not saved as a key.
            wsIfConfigurationContentControl.IsApiKeyGroupEnabled= requiredRoleIsPresent;

            // HTTPS is inferred from a non-empty certificate thumbprint. onApply does not write
            // this back.
            wsIfConfigurationContentControl.UsingHttps = !string.IsNullOrEmpty(wsIfConfig.CertificateThumbprint);

            // Called once, after every property above has been set.
            wsIfConfigurationContentControl.RefreshControlStates();

            initializing = false;
            return true;
        }

        protected override bool onApply()
        {
            if (wsIfConfigurationContentControl.IsWsApiEnabled)
            {
                // Cloud server should not accept API calls from any IP
                if (ClientSessionManager.Instance.GetServerInfo(ServerURL).IsCloudServer)
                {
                    // user must either set a list of addresses or an API key/secret pair or both to avoid loosing its access to WS IF of cloud server
                    if (wsIfConfigurationContentControl.IsAllConnectionsEnabled || !wsIfConfigurationContentControl.IpAddressItems.Any())
                    {
                        // Example: a cloud server with all connections allowed and API key off
                        // shows the message and returns false, so nothing is saved.
                        if (!wsIfConfigurationContentControl.IsApiKeyEnabled)
                        {
                            string message = RentaZoResourceManager.Instance.GetString("WsIfConfig.SpecifyIPAddressFilterOrAPIKey");
                            MessageBox.Show(ParentForm, message, AppDefines.AppName);
                            return false;
                        }
                    }
                }
            }

            // Writes into the object loaded in onInit, so fields this page does not edit keep
            // their loaded values.
            wsIfConfig.BaseAddress = wsIfConfigurationContentControl.BaseAddress;
            wsIfConfig.AdvancedFaultHandling = wsIfConfigurationContentControl.IsAdvancedFaultHandlingEnabled;
            wsIfConfig.IpFilterConfig.IpFilteringEnabled = !wsIfConfigurationContentControl.IsAllConnectionsEnabled;
            // The list is cleared and refilled so that removed addresses drop out. It is copied
            // even when filtering is turned off.
            wsIfConfig.IpFilterConfig.IpAddressesIncluded.Clear();
            foreach (string ipAddr in wsIfConfigurationContentControl.IpAddressItems)
            {
                wsIfConfig.IpFilterConfig.IpAddressesIncluded.Add(ipAddr);
            }
            if (wsIfConfigurationContentControl.IsApiKeyGroupEnabled)
            {
                wsIfConfig.ApiKeyConfig.ApiKeyEnabled = wsIfConfigurationContentControl.IsApiKeyEnabled;
                // Replaces the whole key list with the single key from the control.
                wsIfConfig.ApiKeyConfig.ApiKeys = new List<string> { wsIfConfigurationContentControl.ApiKey };
            }

            // Sends the whole updated object back to the server in one call.
            configManager.SetWsIfConfig(wsIfConfig);

            return true;
        }

        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            // Saving goes through the base page's Apply rather than calling onApply directly.
            Apply();
        }

        private void wsIfConfigurationContentControl_StateChanged()
        {
            setChangedIfNotInitializing();
        }

        private void setChangedIfNotInitializing()
        {
            // Ignores change events raised while onInit fills the control.
            if (!initializing)
            {
                setChanged();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpBasicSettings = new System.Windows.Forms.TabPage();
            this.wsIfConfigurationContentControl = new RentaZo.Networking.Client.ServerConfig.WsIfConfigurationContentControl();
            this.buttonSave = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tpBasicSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpBasicSettings);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(544, 401);
            this.tabControl1.TabIndex = 0;
            // 
            // tpBasicSettings
            // 
            this.tpBasicSettings.Controls.Add(this.wsIfConfigurationContentControl);
            this.tpBasicSettings.Location = new System.Drawing.Point(4, 22);
            this.tpBasicSettings.Name = "tpBasicSettings";
            this.tpBasicSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tpBasicSettings.Size = new System.Drawing.Size(536, 375);
            this.tpBasicSettings.TabIndex = 0;
            this.tpBasicSettings.Text = "Basic settings";
            this.tpBasicSettings.UseVisualStyleBackColor = true;
            // 
            // wsIfConfigurationContentControl
            // 
            this.wsIfConfigurationContentControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wsIfConfigurationContentControl.Location = new System.Drawing.Point(3, 3);
            this.wsIfConfigurationContentControl.Margin = new System.Windows.Forms.Padding(4);
            this.wsIfConfigurationContentControl.Name = "wsIfConfigurationContentControl";
            this.wsIfConfigurationContentControl.Size = new System.Drawing.Size(530, 369);
            this.wsIfConfigurationContentControl.TabIndex = 0;
            this.wsIfConfigurationContentControl.StateChanged += new WsIfConfigurationContentControl.StateChangedHandler(this.wsIfConfigurationContentControl_StateChanged);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Location = new System.Drawing.Point(448, 405);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(96, 24);
            this.buttonSave.TabIndex = 1;
            this.buttonSave.Text = "&Save";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // WsIfConfigurationPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.tabControl1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "WsIfConfigurationPage";
            this.Size = new System.Drawing.Size(544, 436);
            this.tabControl1.ResumeLayout(false);
            this.tpBasicSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
