/*
 * Hosts the current project's discussion topics view as a document tab. The constructor builds the
 * child view and then, outside the designer, localizes texts, initializes the view and registers
 * the control on ClientApplication.Instance.CurentCommunication. Closing clears that registration
 * and disposes the child view. CommunicationDocument saves nothing and only gives the tab its
 * localized name when opened or created.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.WPF.Discussion;
using RentaZo.Networking.Common.Discussion;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using System.Drawing;
using System.Windows.Media;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
    [DesignerCategory("UserControl")]
    public class CommunicationControl : DocumentControl
    {
        HostedTopicsViewControl hostedTopicsViewControl;

        protected override void InitCommandTable()
        {

        }

        /// <summary>
        /// Leaves the view uninitialized when there is no current project document or it is not
        /// connected to a server project; the topics model is built over the whole project with
        /// RelationType.None.
        /// </summary>
        public void InitDiscussion()
        {
            if (DesignHelper.IsDesigning())
                return;

            if (ClientApplication.Instance.CurrentProjectDocument != null && ClientApplication.Instance.CurrentProjectDocument.ConnectedToServerProject)
            {
                this.hostedTopicsViewControl.Initialize(new ProjectTopicsViewModel(new DiscussionContext(ClientApplication.Instance.CurrentProjectDocument, RelationType.None)));
            }
        }

        /// <summary>
        /// Refreshes the hosted view in place; it does not call InitDiscussion, so a view that was
        /// never initialized stays that way.
        /// </summary>
        public void RefreshDiscussion()
        {
            if (DesignHelper.IsDesigning())
                return;

            hostedTopicsViewControl.Refresh();
        }

        public CommunicationControl()
        {
            InitializeComponent();

            // Two separate designer checks guard runtime setup; either one keeps the designer away
            // from ClientApplication and the localizer.
            if (DesignHelper.IsDesigning())
                return;

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
                InitCommandTable();
                InitDiscussion();

                // Set only after initialization succeeds; OnClose resets it to null.
                ClientApplication.Instance.CurentCommunication = this;
            }
        }

        /// <summary>
        /// Always reports the close as allowed, clearing the application's reference before
        /// disposing the child view.
        /// </summary>
        protected override bool OnClose(bool closeApp)
        {
            ClientApplication.Instance.CurentCommunication = null;
            
            hostedTopicsViewControl.Dispose();

            return true;
        }

        private void InitializeComponent()
        {
            this.hostedTopicsViewControl = new RentaZo.Controls.Discussion.HostedTopicsViewControl();
            this.SuspendLayout();

            this.hostedTopicsViewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hostedTopicsViewControl.Location = new System.Drawing.Point(0, 0);
            this.hostedTopicsViewControl.Name = "hostedTopicsViewControl";
            this.hostedTopicsViewControl.Size = new System.Drawing.Size(485, 472);
            this.hostedTopicsViewControl.TabIndex = 1;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(hostedTopicsViewControl);
            this.Name = "CommunicationControl";
            this.Size = new System.Drawing.Size(739, 472);
            this.ResumeLayout(false);
        }

        public override bool SupportsBasicFormatting
        {
            get { return false; }
        }
    }

    class CommunicationDocument : Document
    {
        public override bool OnSaveDocument(string filePath)
        {
            return true;
        }

        public override void OnOpenDocument(object openParam)
        {
            base.Name = RentaZoResourceManager.Instance.GetString("Communication.TabName");
        }

        public override bool OnNewDocument(string name)
        {
            base.Name = RentaZoResourceManager.Instance.GetString("Communication.TabName");
            return true;
        }

        public override void OnCloseDocument()
        {
            
        }

        public override void OnCleanup(string workingDirectory)
        {
            
        }
    }
}
