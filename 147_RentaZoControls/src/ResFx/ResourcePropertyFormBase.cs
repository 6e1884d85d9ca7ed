/*
 * Base dialog for resource properties, with a top panel for the icon, type name and resource
 * location, and OK, Cancel and Help buttons below. Subclasses fill controls in
 * InitControlsFromData and read them back in UpdateDataFromControls. They decide validity in
 * ValidateContentOnChange and ValidateContentOnOk, and call SetChanged or ContentChanged on each
 * edit so OK's enabled state follows validation. ShowDialog fills the controls before showing the
 * form modally. OK collects the data, validates it, then hands the form to the commit delegate,
 * and closes only if that succeeds.
 */
#region Using directives ----------------------------------------------------

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.Common.ResFx;
using RentaZo.Common;
using CommitPropertyChangesDelegate = RentaZo.Common.Legacy.CommitPropertyChangesDelegate;

#endregion

namespace RentaZo.Controls.ResFx.Legacy
{
	public class ResourcePropertyFormBase : System.Windows.Forms.Form, IResourcePropertyForm
	{
		private ResourceLocationControl resourceLocationControl;
		private System.Windows.Forms.PictureBox pbResourceIcon;
		private System.Windows.Forms.Label lblResourceTypeName;

		private System.ComponentModel.IContainer components;

		#region Member variables
		/// <summary>
		/// Button panel.
		/// </summary>
		protected System.Windows.Forms.Panel pnlButtons;
		protected System.Windows.Forms.Panel pnlTop;

		protected System.Windows.Forms.Button BCancel;
		protected System.Windows.Forms.Button btnHelp;
		protected System.Windows.Forms.Button bOK;

		/// <summary>
		/// May be null, in which case OK closes the dialog without any commit step.
		/// </summary>
		private readonly CommitPropertyChangesDelegate handleCommit;
		private ShowModeEnum showMode = ShowModeEnum.Edit;
		/// <summary>
		/// Set only through SetChanged; nothing here resets it.
		/// </summary>
		private bool isChanged;

		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.BCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.pbResourceIcon = new System.Windows.Forms.PictureBox();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.lblResourceTypeName = new System.Windows.Forms.Label();
			this.resourceLocationControl = new ResourceLocationControl();
			this.pnlButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbResourceIcon)).BeginInit();
			this.pnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// BCancel
			// 
			this.BCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.BCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.BCancel.Location = new System.Drawing.Point(282, 8);
			this.BCancel.Name = "BCancel";
			this.BCancel.Size = new System.Drawing.Size(112, 24);
			this.BCancel.TabIndex = 1;
			this.BCancel.Text = "&Cancel";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnHelp.Location = new System.Drawing.Point(398, 8);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(112, 24);
			this.btnHelp.TabIndex = 2;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// bOK
			// 
			this.bOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.bOK.Enabled = false;
			this.bOK.ImeMode = System.Windows.Forms.ImeMode.On;
			this.bOK.Location = new System.Drawing.Point(166, 8);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(112, 24);
			this.bOK.TabIndex = 0;
			this.bOK.Text = "&OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// pnlButtons
			// 
			this.pnlButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlButtons.Controls.Add(this.BCancel);
			this.pnlButtons.Controls.Add(this.btnHelp);
			this.pnlButtons.Controls.Add(this.bOK);
			this.pnlButtons.Location = new System.Drawing.Point(0, 122);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Padding = new System.Windows.Forms.Padding(3);
			this.pnlButtons.Size = new System.Drawing.Size(516, 36);
			this.pnlButtons.TabIndex = 1;
			// 
			// pbResourceIcon
			// 
			this.pbResourceIcon.BackColor = System.Drawing.Color.White;
			this.pbResourceIcon.Location = new System.Drawing.Point(8, 8);
			this.pbResourceIcon.Name = "pbResourceIcon";
			this.pbResourceIcon.Size = new System.Drawing.Size(30, 30);
			this.pbResourceIcon.TabIndex = 1;
			this.pbResourceIcon.TabStop = false;
			// 
			// pnlTop
			// 
			this.pnlTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlTop.BackColor = System.Drawing.Color.White;
			this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTop.Controls.Add(this.lblResourceTypeName);
			this.pnlTop.Controls.Add(this.resourceLocationControl);
			this.pnlTop.Controls.Add(this.pbResourceIcon);
			this.pnlTop.Location = new System.Drawing.Point(8, 8);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(500, 52);
			this.pnlTop.TabIndex = 0;
			// 
			// lblResourceTypeName
			// 
			this.lblResourceTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblResourceTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblResourceTypeName.Location = new System.Drawing.Point(48, 2);
			this.lblResourceTypeName.Name = "lblResourceTypeName";
			this.lblResourceTypeName.Size = new System.Drawing.Size(448, 20);
			this.lblResourceTypeName.TabIndex = 2;
			this.lblResourceTypeName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// resourceLocationControl
			// 
			this.resourceLocationControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.resourceLocationControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resourceLocationControl.Location = new System.Drawing.Point(48, 24);
			this.resourceLocationControl.Name = "resourceLocationControl";
			this.resourceLocationControl.Size = new System.Drawing.Size(448, 20);
			this.resourceLocationControl.TabIndex = 0;
			this.resourceLocationControl.UserCanChangeSelection = true;
			// 
			// ResourcePropertyFormBase
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.BCancel;
			this.ClientSize = new System.Drawing.Size(516, 158);
			this.Controls.Add(this.pnlTop);
			this.Controls.Add(this.pnlButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResourcePropertyFormBase";
			this.Text = "ResourcePropertyFormBase";
			this.pnlButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbResourceIcon)).EndInit();
			this.pnlTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		protected ShowModeEnum ShowMode
		{
			get { return this.showMode; }
			private set { this.showMode = value; }
		}
		protected bool IsChanged
		{
			get { return this.isChanged; }
			private set { this.isChanged = value; }
		}
		protected string ResourceTypeName { get; private set; }


		/// <summary>
		/// Read from the location control at call time, so it reflects any location the user
		/// picked.
		/// </summary>
		public string ServerUrl
		{
			get { return this.resourceLocationControl.ServerUrl; }
		}


		public ResourceInfo ResourceInfo { get; private set; }

		public ResourcePropertyFormBase()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected Image ResourceIcon
		{
			set { this.pbResourceIcon.Image = value; }
		}

		protected string ResourceName
		{
			set { this.lblResourceTypeName.Text = value; }
		}

		public ResourcePropertyFormBase( string resourceTypeName, ResourceInfo resInfo, CommitPropertyChangesDelegate handleCommit, ShowModeEnum showMode, string url, bool disableResourceLocationChange )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.ResourceTypeName = resourceTypeName;

			// The form edits the result of resInfo.Clone() rather than resInfo itself.
			ResourceInfo = resInfo.Clone();
			this.handleCommit = handleCommit;
			ShowMode = showMode;
			resourceLocationControl.ServerUrl = url;
			// The location can change only when not disabled by the caller, in Edit or
			// UserCanChangeResourceLocation mode, and when Defines.IsMyComputerUrl rejects the
			// URL.
			if( !disableResourceLocationChange )
			{
				if( ShowMode == ShowModeEnum.Edit || ShowMode == ShowModeEnum.UserCanChangeResourceLocation )
					this.resourceLocationControl.UserCanChangeSelection = !Defines.IsMyComputerUrl( url );
				else
					this.resourceLocationControl.UserCanChangeSelection = false;
			}
			else
				this.resourceLocationControl.UserCanChangeSelection = false;
		}

		/// <summary>
		/// Returns true only when the dialog closes with DialogResult.OK.
		/// </summary>
		public bool ShowDialog()
		{
			InitControlsFromData();
			return ( base.ShowDialog() == DialogResult.OK );
		}

		protected virtual void InitControlsFromData()
		{
		}

		protected virtual void UpdateDataFromControls()
		{
		}

		protected virtual bool ValidateContentOnChange()
		{
			// be careful if overriding this method,
			// bOK.Enabled = ShowMode == ShowModeEnum.SelectResource || <my condition>
			// but not simple bOK.Enabled = <my condition>
			return true;
		}

		protected virtual bool ValidateContentOnOk()
		{
			bool valid = ResourceInfo.IsValid();
			return valid;
		}

		private void bOK_Click( object sender, System.EventArgs e )
		{
			// Data is collected and validated for OK before the commit delegate sees the form.
			if( !this.ValidateContentOnChange() )
				throw new Exception( "The OK button is supposed to be disabled when ValidateContentOnChange() returns false." );
			// Collect data (again).
			this.UpdateDataFromControls();
			// Verify the data is OK.
			if( !this.ValidateContentOnOk() )
				return;
			if( this.handleCommit == null )
				this.DialogResult = DialogResult.OK;
			else
			{
				// The Guid is saved so that, if the commit delegate throws, ResourceInfo gets its
				// original Guid back before the exception propagates. A false return leaves the
				// dialog open.
				var origResId = this.ResourceInfo.Guid;
				try
				{
					// Commit the changes.
					if( !this.handleCommit( this ) )
						return;
				}
				catch
				{
					this.ResourceInfo.Guid = origResId;
					throw;
				}
				this.DialogResult = DialogResult.OK;
			}
		}

		private void btnHelp_Click( object sender, System.EventArgs e )
		{
			HelpHelper.ShowHelp( AppDefines.HelpFileName, @"Light_resource_properties_dialogs.html" );
		}

		protected override void OnKeyDown( KeyEventArgs e )
		{
			base.OnKeyDown( e );
			// With KeyPreview set, F1 opens help whichever control has focus.
			if( e.KeyData == Keys.F1 )
				btnHelp_Click( null, null );
		}

		protected void ContentChanged()
		{
			// OK starts disabled, so it stays so until ContentChanged runs; in SelectResource mode
			// it is enabled regardless of validation.
			bOK.Enabled = ShowMode == ShowModeEnum.SelectResource || ValidateContentOnChange();
		}

		protected void SetChanged()
		{
			IsChanged = true;
			ContentChanged();
		}

		protected override void OnResize( System.EventArgs e )
		{
			base.OnResize( e );
		}
	}
}
