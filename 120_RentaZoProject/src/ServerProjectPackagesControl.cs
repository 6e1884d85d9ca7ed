using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Project.ServerProject.PackageHub;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace RentaZo.Project
{
    /// <summary>
    /// A control to manage packages.
    /// </summary>
    public class ServerProjectPackagesControl : UserControl
	{
		#region Members

		private ServerProjectDocument document;

		private bool initializing;
        private bool packageOverviewInitialized;

        #endregion Members

        #region Controls

        private IContainer components;

        private ElementHost ehPackageOverview;
        #endregion Controls

        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="ServerProjectPackagesControl"/> class.
        /// </summary>
        public ServerProjectPackagesControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Cleans up the custom controls, that otherwise keep references to the project after the control is disposed.
        /// </summary>
        public void CleanUp()
        {
            // Any exception during disposal is ignored, so CleanUp never throws. Afterwards the
            // host field is null.
            try
            {
                ElementHostHelper.DisposeElementHost(this.ehPackageOverview);
                this.ehPackageOverview = null;
                this.PerformLayout();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the server project document.
        /// </summary>
        /// <value>The document of the server project.</value>
        public ServerProjectDocument Document
		{
			set
			{
				// The value must not be null, because updateControls reads its
				// ServerProjectDetailedInfo right away.
				this.document = value;
				this.updateControls();
			}
		}

		public void ReInit()
		{
			// Without a document, ReInit does nothing.
			if(this.document != null)
			{
				this.reInitPackageOverview();
			}
		}

		public void OnCurrentTargetLangChanged()
		{
			// Child stays null until an overview has been built. It is expected to be a
			// PackageOverviewView whose DataContext is a PackageOverviewViewModel.
			if (ehPackageOverview.Child != null)
			{
				((ehPackageOverview.Child as PackageOverviewView).DataContext as PackageOverviewViewModel).OnCurrentTargetLangChanged();
			}
		}

		private void reInitPackageOverview()
		{
            // Every call replaces the hosted view with a new one built over the current document.
            ehPackageOverview.Child = new PackageOverviewView(new ProjectHandoffInformationAccessLayer(document));
		}

		private void updateControls()
		{
			this.initializing = true;
            // Without handoff information the overview is rebuilt on every document assignment.
            // With it, the overview is built only the first time, and later rebuilds need ReInit.
            if (document.ServerProjectDetailedInfo.ServerHandoffInformation is null)
            {
                reInitPackageOverview();
                packageOverviewInitialized = true;
            }
            else if (!packageOverviewInitialized)
            {
                reInitPackageOverview();
                packageOverviewInitialized = true;  // First time init
            }
            this.initializing = false;
        }

        #endregion Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ehPackageOverview = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // ehPackageOverview
            // 
            this.ehPackageOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehPackageOverview.Location = new System.Drawing.Point(0, 0);
            this.ehPackageOverview.Size = new System.Drawing.Size(700, 308);
            this.ehPackageOverview.Name = "ehPackageOverview";
            this.ehPackageOverview.TabIndex = 0;
            this.ehPackageOverview.Text = "elementHost1";
            this.ehPackageOverview.Child = null;
            // 
            // ServerProjectPackagesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehPackageOverview);
            this.Name = "ServerProjectPackagesControl";
            this.Size = new System.Drawing.Size(700, 308);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
