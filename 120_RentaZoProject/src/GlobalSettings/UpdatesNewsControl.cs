/*
 * A global-settings page that hosts an auto-update settings control, localizes its texts, and
 * hides that control in multi-user deployments. Changes in the child mark this page as changed,
 * initialization always initializes the child, and applying writes the child back only in regular
 * deployment mode.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.GlobalSettings
{
	[DesignerCategory("UserControl")]
	public class UpdatesNewsControl : ConfigPageBase2
	{
		private IContainer components;

		private AutoUpdateSettingsControl ausControl;

		public UpdatesNewsControl()
		{
			this.InitializeComponent();

			// In the designer, the constructor stops here, so localization, the deployment check
			// and event wiring run only at run time.
			if (Bridarix.Utils.DesignHelper.IsDesigning()) return;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
			{
				this.ausControl.Visible = false;
			}

			// Relaying the child's change event makes the page report unsaved changes.
			this.ausControl.ControlChanged += new ControlChangedDelegate(this.ausControl_ControlChanged);
		}

		private void ausControl_ControlChanged(object sender)
		{
			base.setChanged();
		}

		protected override bool onInit()
		{
			this.ausControl.Init();

			return true;
		}

		protected override bool onApply()
		{
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.Regular)
			{
				// In multi-user mode the child is hidden and its settings are never applied.
				this.ausControl.Apply();
			}

			return true;
		}

		private void chkSuppressNews_CheckedChanged(object sender, EventArgs e)
		{
			base.setChanged();
		}

		private void ausControl_Load(object sender, EventArgs e)
		{
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is released only on explicit disposal, not during finalization.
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

		private void InitializeComponent()
		{
			this.ausControl = new RentaZo.Project.GlobalSettings.AutoUpdateSettingsControl();
			this.SuspendLayout();
			// 
			// ausControl
			// 
			this.ausControl.AlwaysApplyMode = true;
			this.ausControl.AlwaysInitMode = true;
			this.ausControl.AskUserToConfirmLeavingPageIfChanged = false;
			this.ausControl.Location = new System.Drawing.Point(0, 0);
			this.ausControl.Name = "ausControl";
			this.ausControl.Size = new System.Drawing.Size(504, 280);
			this.ausControl.TabIndex = 0;
			this.ausControl.Load += new System.EventHandler(this.ausControl_Load);
			// 
			// UpdatesNewsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ausControl);
			this.Name = "UpdatesNewsControl";
			this.Size = new System.Drawing.Size(504, 341);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
