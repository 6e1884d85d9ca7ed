using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using Bridarix.Utils.GUI;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	// The rule editor of this version is 210's GUI.VeldeViklation.VeldeViklationControl (built in 022); the alias stands
	// inside the namespace so that 183's older RentaZo.TranslationEnvironment.VeldeViklationControl is not taken instead.
	using VeldeViklationControl = RentaZo.TranslationEnvironment.GUI.VeldeViklation.VeldeViklationControl;

	/// <summary>
	/// Summary description for VeldeViklatableForm.
	/// </summary>
	public class ProjectVeldeViklatableForm : RentaZo.Controls.ResFx.ResourceEditFormBase
	{
		#region vars

		private System.ComponentModel.Container components;

		private VeldeViklationControl veldeViklationControl;
		private VeldeViklationHandler veldevikHandler;
		#endregion

		#region construction
		/// <summary>
		/// Edits the auto-translation rule set of one resource; OK is enabled only while the
		/// control reports its content as valid.
		/// </summary>
		public ProjectVeldeViklatableForm(RentaZo.Common.ResFx.ResourceInfo info, VeldeViklationData resourceData, RentaZo.Controls.ResFx.ResourceEditSaveDelegate handleCommit) :
			base(info, handleCommit, "Edit-auto-translation-rule-set.html")
		{

			InitializeComponent();
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			veldeViklationControl.AlwaysApplyMode = true;
			// Subscribed before the handler is assigned, so validity changes raised while the
			// control loads the data already reach the OK button.
			veldeViklationControl.ContentValidityChanged += new VeldeViklationControl.ContentValidityChangedHandler(UpdateButtonStates);

			// an atomatikus forditashoz hozzunk egy veldevikhandlert inicializalunk
			// (the handler of this version takes the rule data only: no flag, no language)
			this.veldevikHandler = new VeldeViklationHandler(resourceData);
			// The control works on this handler's data, and ResourceData reads it back from here
			// when the form saves.
			veldeViklationControl.VeldeViklationHandler = veldevikHandler;
		}

		private void UpdateButtonStates(bool contentvalid)
		{
			btnOK.Enabled = contentvalid;
		}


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
			// veldeViklationControl
			// 
			this.veldeViklationControl.AlwaysApplyMode = true;
			this.veldeViklationControl.AlwaysInitMode = true;
			this.veldeViklationControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.veldeViklationControl.AskUserToConfirmLeavingPageIfChanged = false;
			this.veldeViklationControl.VeldeViklationHandler = null;
			this.veldeViklationControl.Location = new System.Drawing.Point(8, 8);
			this.veldeViklationControl.Margin = new System.Windows.Forms.Padding(0);
			this.veldeViklationControl.Name = "veldeViklationControl";
			this.veldeViklationControl.Size = new System.Drawing.Size(720, 433);
			this.veldeViklationControl.TabIndex = 0;
			// 
			// ProjectVeldeViklatableForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(734, 485);
			this.Controls.Add(this.veldeViklationControl);
			this.MinimumSize = new System.Drawing.Size(740, 504);
			this.Name = "ProjectVeldeViklatableForm";
			this.Text = "Edit auto-translation rule set";
			this.Controls.SetChildIndex(this.veldeViklationControl, 0);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region public properties

		/// <summary>
		/// Reads through the control's current handler, so it throws if the handler was never
		/// assigned.
		/// </summary>
		public override RentaZo.Common.IDataWithTimestamp ResourceData 
		{
			get { return veldeViklationControl.VeldeViklationHandler.VeldeViklationData;}
		}
		#endregion

		#region overrides
		protected override bool HasChanges()
		{
			return veldeViklationControl.HasChanges;
		}
		#endregion


	}
}
