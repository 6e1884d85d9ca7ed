/*
 * A resource-editing dialog for an auto-translation rule set, built on ResourceEditFormBase. The
 * constructor builds and localizes the layout, ties the OK button to the control's validity event,
 * and wraps the incoming data in a handler that it gives to the control. Afterwards the base class
 * gets the edited data and the change state by asking the control.
 */
using System.Windows.Forms;
using System.ComponentModel;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	public class ProjectVeldeViklatableForm : ResourceEditFormBase
	{
		private Container components = null;
		private VeldeViklationControl veldeViklationControl;
		private VeldeViklationHandler veldevikHandler;

		/// <summary>
		/// Hosts an VeldeViklationControl over a handler built from resourceData, and keeps OK
		/// enabled only while the control reports its content as valid.
		/// </summary>
		public ProjectVeldeViklatableForm(ResourceInfo info, VeldeViklationData resourceData, ResourceEditSaveDelegate handleCommit)
			: base(info, handleCommit, "Edit_auto-translatables.html")
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(),this);

			veldeViklationControl.AlwaysApplyMode = true;
			// From here on, OK is enabled only while the control reports valid content.
			veldeViklationControl.ContentValidityChanged += new VeldeViklationControl.ContentValidityChangedHandler(UpdateButtonStates);

			//init
			this.veldevikHandler = new VeldeViklationHandler(resourceData, false);

			// Assigned after InitializeComponent, which sets the control's handler to null, so
			// this step must stay after that call.
			this.veldeViklationControl.VeldeViklationHandler = this.veldevikHandler;

		}

		void UpdateButtonStates(bool contentvalid)
		{
			this.btnOK.Enabled = contentvalid;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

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

		public override IDataWithTimestamp ResourceData
		{
			// Goes through whatever handler the control holds at the time of the call, so it
			// returns that handler's current data.
			get { return veldeViklationControl.VeldeViklationHandler.VeldeViklationData; }
		}

		protected override bool HasChanges()
		{
			return veldeViklationControl.HasChanges;
		}
	}
}
