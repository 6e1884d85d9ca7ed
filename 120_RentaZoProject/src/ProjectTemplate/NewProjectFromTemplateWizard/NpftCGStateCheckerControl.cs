/*
 * Chooses which of three stacked panels to show for a server: a no-license page, a
 * service-disabled page, or the CMS gateway connection selector. The constructor fills all three
 * panels, checks license and gateway availability, and shows exactly one panel, except for the
 * local-computer URL, where no check runs. Every public member calls canUseCG again on each use.
 * When the check fails they return null or false, or do nothing, so callers never reach the inner
 * selector.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Client.CMSGateway;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject.CMSGateway;
using RentaZo.Utils.Gui;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.ProjectTemplate.NewProjectFromTemplateWizard
{
    /// <summary>
    /// Control wrapper to check the state of the CMS related things (e.g. activation, consent of translation jobs) to set the UI state for the desired task (e.g. new project).
    /// </summary>
    public class NpftCGStateCheckerControl : UserControl
    {
        private readonly string serverUrl;

        private IContainer components = null;
        private Panel plNoLicense;
        private Panel plDisabledService;
        private Panel plCGConnectionSelector;
        private NpftCGConnectionSelectorControl npftCGConnectionSelectorControl;
        private HtmlPanel htmlPlNoLicense;
        private HtmlPanel htmlPlNotEnabled;

        /// <summary>
        /// Used in the designer only.
        /// </summary>
        public NpftCGStateCheckerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: controls must exist before docking, and the designer check comes
        /// before any server access.
        /// </summary>
        public NpftCGStateCheckerControl(string serverUrl)
        {
            this.InitializeComponent();

            // All three panels fill the same area, so handleState's visibility settings decide
            // which one the user sees.
            plCGConnectionSelector.Dock = plDisabledService.Dock = plNoLicense.Dock = DockStyle.Fill;

            if (DesignHelper.IsDesigning()) return;

            this.serverUrl = serverUrl;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            npftCGConnectionSelectorControl.ServerUrl = serverUrl;

            htmlPlNotEnabled.HtmlPage = new CGNotEnabledPage(this.ParentForm);
            htmlPlNoLicense.HtmlPage = new CGNoLicensePage(this.ParentForm);

            // For the local-computer URL no license or gateway check runs, and panel visibility is
            // left as the designer set it.
            if (!Defines.IsMyComputerUrl(serverUrl))
            { 
                handleUI();
            }

            setupEventHandler();
        }

        bool canUseCG()
        {
            // Needs both conditions. With a license but an unavailable gateway, this returns
            // false.
            return CGServiceChecker.IsCMSGatewayAvailable(serverUrl) &&
                   CGActivationChecker.HasCMSLicense(serverUrl);
        }

        private void handleUI()
        {
            // The license is checked first, so a server with neither a license nor an available
            // gateway shows the no-license panel, not the service-disabled one.
            if (!CGActivationChecker.HasCMSLicense(serverUrl))
            {
                handleState(State.NotActivated);
                return;
            }
            if (!CGServiceChecker.IsCMSGatewayAvailable(serverUrl))
            {
                handleState(State.NotEnabled);
                return;
            }
            handleState(State.OK);
        }

        private enum State
        {
            NotActivated,
            NotEnabled,
            OK
        }

        /// <summary>
        /// Each case hides the other two panels and shows one, so exactly one of the three is
        /// visible afterwards.
        /// </summary>
        private void handleState(State state)
        {
            switch (state)
            {
                case State.NotActivated:
                    plCGConnectionSelector.Visible = plDisabledService.Visible = false;
                    plNoLicense.Visible = true;
                    break;
                case State.NotEnabled:
                    plCGConnectionSelector.Visible = plNoLicense.Visible = false;
                    plDisabledService.Visible = true;
                    break;
                case State.OK:
                    plNoLicense.Visible = plDisabledService.Visible = false;
                    plCGConnectionSelector.Visible = true;
                    break;
            }
        }

        public event EventHandler OptionsChanged;

        private void setupEventHandler()
        {
            // The forwarding is wired once, at construction. If the checks fail then,
            // OptionsChanged never fires, even if they would pass later.
            if (!canUseCG()) return;

            // Forwards the inner control's sender, not this control, to subscribers.
            this.npftCGConnectionSelectorControl.OptionsChanged += (sender, e) => OptionsChanged?.Invoke(sender, e);
        }

        public string SourceLangCode
        {
            get => canUseCG() ? this.npftCGConnectionSelectorControl.SourceLangCode : null;
        }

        public ServerProjectCGConnectionInfo SourceConnectionInfo
        {
            get
            {
                if (!canUseCG()) return null;
                // Each call builds a new info object from the selector's current connection info.
                return new ServerProjectCGConnectionInfo(this.npftCGConnectionSelectorControl.ConnectionInfo);
            }
        }

        public bool ValidatePage()
        {
            // A server that cannot use the gateway always fails validation, whatever the selector
            // holds.
            if (!canUseCG()) return false;
            return npftCGConnectionSelectorControl.ValidatePage();
        }
        public void RefreshConnections(Guid? connectionIdToSelect, string sourceLangCodeToSelect)
        {
            if (!canUseCG()) return;
            this.npftCGConnectionSelectorControl.RefreshConnections(connectionIdToSelect, sourceLangCodeToSelect);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.plNoLicense = new Panel();
            this.plDisabledService = new Panel();
            this.plCGConnectionSelector = new Panel();
            this.npftCGConnectionSelectorControl = new NpftCGConnectionSelectorControl();
            this.htmlPlNoLicense = new HtmlPanel();
            this.htmlPlNotEnabled = new HtmlPanel();
            this.plNoLicense.SuspendLayout();
            this.plDisabledService.SuspendLayout();
            this.plCGConnectionSelector.SuspendLayout();
            this.SuspendLayout();
            // 
            // plNoLicense
            // 
            this.plNoLicense.Controls.Add(this.htmlPlNoLicense);
            this.plNoLicense.Location = new Point(303, 3);
            this.plNoLicense.Name = "plNoLicense";
            this.plNoLicense.Size = new Size(255, 171);
            this.plNoLicense.TabIndex = 0;
            // 
            // plDisabledService
            // 
            this.plDisabledService.Controls.Add(this.htmlPlNotEnabled);
            this.plDisabledService.Location = new Point(15, 3);
            this.plDisabledService.Name = "plDisabledService";
            this.plDisabledService.Size = new Size(268, 171);
            this.plDisabledService.TabIndex = 1;
            // 
            // plCGConnectionSelector
            // 
            this.plCGConnectionSelector.Controls.Add(this.npftCGConnectionSelectorControl);
            this.plCGConnectionSelector.Location = new Point(15, 180);
            this.plCGConnectionSelector.Name = "plCGConnectionSelector";
            this.plCGConnectionSelector.Size = new Size(543, 270);
            this.plCGConnectionSelector.TabIndex = 2;
            // 
            // npftCGConnectionSelectorControl
            // 
            this.npftCGConnectionSelectorControl.Dock = DockStyle.Fill;
            this.npftCGConnectionSelectorControl.Location = new Point(0, 0);
            this.npftCGConnectionSelectorControl.Name = "npftCGConnectionSelectorControl";
            this.npftCGConnectionSelectorControl.Size = new Size(543, 270);
            this.npftCGConnectionSelectorControl.TabIndex = 0;
            // 
            // htmlPlNoLicense
            // 
            this.htmlPlNoLicense.BorderStyle = BorderStyle.Fixed3D;
            this.htmlPlNoLicense.BrowserScrollbarsEnabled = true;
            this.htmlPlNoLicense.Dock = DockStyle.Fill;
            this.htmlPlNoLicense.Location = new Point(0, 0);
            this.htmlPlNoLicense.Name = "htmlPlNoLicense";
            this.htmlPlNoLicense.Size = new Size(255, 171);
            this.htmlPlNoLicense.TabIndex = 0;
            // 
            // htmlPlNotEnabled
            // 
            this.htmlPlNotEnabled.BorderStyle = BorderStyle.Fixed3D;
            this.htmlPlNotEnabled.BrowserScrollbarsEnabled = true;
            this.htmlPlNotEnabled.Dock = DockStyle.Fill;
            this.htmlPlNotEnabled.Location = new Point(0, 0);
            this.htmlPlNotEnabled.Name = "htmlPlNotEnabled";
            this.htmlPlNotEnabled.Size = new Size(268, 171);
            this.htmlPlNotEnabled.TabIndex = 1;
            // 
            // NpftCGStateCheckerControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.plCGConnectionSelector);
            this.Controls.Add(this.plDisabledService);
            this.Controls.Add(this.plNoLicense);
            this.Name = "NpftCGStateCheckerControl";
            this.Size = new Size(577, 475);
            this.plNoLicense.ResumeLayout(false);
            this.plDisabledService.ResumeLayout(false);
            this.plCGConnectionSelector.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
