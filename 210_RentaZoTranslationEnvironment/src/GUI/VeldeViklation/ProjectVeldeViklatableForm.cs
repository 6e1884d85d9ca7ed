/*
 * Edits one VeldeViklationData resource in a dialog: the constructor wraps the given data in a
 * VeldeViklationHandler and hands it to the embedded editor control. The control's validity events
 * switch the OK button on or off, and the ResourceData and HasChanges overrides answer from the
 * control rather than from state kept here.
 */
using System.Drawing;
using System.Windows.Forms;

using System.Reflection;
using System.Resources;

using RentaZo.Common;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;
using RentaZo.Common.Localizer;
using RentaZo.TranslationEnvironment.VeldeViklation;

namespace RentaZo.TranslationEnvironment.GUI.VeldeViklation
{
	public class ProjectVeldeViklatableForm : RentaZo.Controls.ResFx.ResourceEditFormBase
	{
		private System.ComponentModel.Container components = null;
		private VeldeViklationControl veldeViklationControl;
		private VeldeViklationHandler veldevikHandler;

		public ProjectVeldeViklatableForm( ResourceInfo info, VeldeViklationData resourceData, ResourceEditSaveDelegate handleCommit ) : base( info, handleCommit )
		{
			// This must run first because it creates the control that the following lines
			// configure and localize.
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			this.veldeViklationControl.AlwaysApplyMode = true;
			this.veldeViklationControl.ContentValidityChanged += new VeldeViklationControl.ContentValidityChangedHandler( UpdateButtonStates );
			// The validity handler is attached before the handler is assigned, so any validity
			// change raised while the control takes the handler already reaches
			// UpdateButtonStates.
			this.veldevikHandler = new VeldeViklationHandler( resourceData );
			this.veldeViklationControl.VeldeViklationHandler = this.veldevikHandler;
		}

		private void UpdateButtonStates( bool contentvalid )
		{
			// Only OK follows validity, and Cancel stays usable.
			this.btnOK.Enabled = contentvalid;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.veldeViklationControl = new VeldeViklationControl();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(566, 443);
			this.btnOK.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(647, 443);
			this.btnCancel.TabIndex = 2;
			// 
			// veldeViklationControl
			// 
			this.veldeViklationControl.AlwaysApplyMode = true;
			this.veldeViklationControl.AlwaysInitMode = true;
			this.veldeViklationControl.Anchor = System.Windows.Forms.AnchorStyles.Top 
				| System.Windows.Forms.AnchorStyles.Bottom 
				| System.Windows.Forms.AnchorStyles.Left 
				| System.Windows.Forms.AnchorStyles.Right;
			this.veldeViklationControl.AskUserToConfirmLeavingPageIfChanged = false;
			this.veldeViklationControl.VeldeViklationHandler = null;
			this.veldeViklationControl.Location = new System.Drawing.Point(8, 8);
			this.veldeViklationControl.Name = "veldeViklationControl";
			this.veldeViklationControl.Size = new System.Drawing.Size(720, 410);
			this.veldeViklationControl.TabIndex = 0;
			// 
			// ProjectVeldeViklatableForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(734, 479);
			this.Controls.Add(this.veldeViklationControl);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MinimumSize = new System.Drawing.Size(740, 504);
			this.Name = "ProjectVeldeViklatableForm";
			this.Text = "Edit auto-translation rule set";
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.veldeViklationControl, 0);
			this.ResumeLayout(false);

		}
		#endregion


		public override IDataWithTimestamp ResourceData
		{
			get 
			{ 
				// Reads back through the control's current handler, which is the one built from
				// resourceData in the constructor.
				return this.veldeViklationControl.VeldeViklationHandler.VeldeViklationData;
			}
		}

		protected override bool HasChanges() 
		{
			return this.veldeViklationControl.HasChanges;
		}
	}
}
