/*
 * Stacks two settings editors on one page, appearance in the upper group box and locations in the
 * lower, and hands both to the composite base page. The constructor builds the controls, applies
 * the localized texts, then registers the location editor before the appearance editor.
 */
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common.Localizer;
using System.Reflection;
using RentaZo.Common;
using CompositeConfigPage = RentaZo.Controls.CompositeConfigPage;

namespace RentaZo.Project
{
	/// <summary>
	/// Configuration page combining the appearance and location settings.
	/// </summary>
	[RentaZoLocalized()]
    public class AppearanceLocationControl : CompositeConfigPage
	{
        private System.Windows.Forms.GroupBox groupAppearance;
		private System.Windows.Forms.GroupBox groupLocations;
        public RentaZo.Application.LocationControl locationControl;
        public RentaZo.Application.AppearanceControl appearanceControl;
		/// <summary>
		/// Designer container, disposed with the page; InitializeComponent never assigns it, so it
		/// stays null here.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AppearanceLocationControl()
		{
			InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // The two editors exist only after InitializeComponent has run, so they must be
            // registered after it.
            addPage(locationControl);
            addPage(appearanceControl);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupAppearance = new System.Windows.Forms.GroupBox();
            this.groupLocations = new System.Windows.Forms.GroupBox();
            this.locationControl = new RentaZo.Application.LocationControl();
            this.appearanceControl = new RentaZo.Application.AppearanceControl();
            this.groupAppearance.SuspendLayout();
            this.groupLocations.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupAppearance
            // 
            this.groupAppearance.Controls.Add(this.appearanceControl);
            this.groupAppearance.Location = new System.Drawing.Point(4, 4);
            this.groupAppearance.Name = "groupAppearance";
            this.groupAppearance.Size = new System.Drawing.Size(620, 202);
            this.groupAppearance.TabIndex = 0;
            this.groupAppearance.TabStop = false;
            this.groupAppearance.Text = "Appearance";
            // 
            // groupLocations
            // 
            this.groupLocations.Controls.Add(this.locationControl);
            this.groupLocations.Location = new System.Drawing.Point(4, 212);
            this.groupLocations.Name = "groupLocations";
            this.groupLocations.Size = new System.Drawing.Size(620, 183);
            this.groupLocations.TabIndex = 1;
            this.groupLocations.TabStop = false;
            this.groupLocations.Text = "Locations";
            // 
            // locationControl
            // 
            this.locationControl.AlwaysApplyMode = true;
            this.locationControl.AlwaysInitMode = true;
            this.locationControl.AskUserToConfirmLeavingPageIfChanged = false;
            this.locationControl.Location = new System.Drawing.Point(4, 16);
            this.locationControl.Name = "locationControl";
            this.locationControl.Size = new System.Drawing.Size(600, 160);
            this.locationControl.TabIndex = 0;
            // 
            // appearanceControl
            // 
            this.appearanceControl.AlwaysApplyMode = true;
            this.appearanceControl.AlwaysInitMode = true;
            this.appearanceControl.AskUserToConfirmLeavingPageIfChanged = false;
            this.appearanceControl.Location = new System.Drawing.Point(8, 16);
            this.appearanceControl.Name = "appearanceControl";
            this.appearanceControl.Size = new System.Drawing.Size(608, 180);
            this.appearanceControl.TabIndex = 0;
            // 
            // AppearanceLocationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.groupLocations);
            this.Controls.Add(this.groupAppearance);
            this.Name = "AppearanceLocationControl";
            this.Size = new System.Drawing.Size(632, 399);
            this.groupAppearance.ResumeLayout(false);
            this.groupLocations.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
