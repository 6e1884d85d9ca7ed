/*
 * Lets the user edit a copy of an LQA model in a dialog and returns it as serialized resource
 * data. The constructor keeps the original model and its timestamp, then gives the embedded editor
 * control a clone, so edits never touch the baseline. The editor's consistency event turns the OK
 * button on and off. HasChanges compares the edited model with the original while ignoring GUIDs,
 * and closing with Cancel asks for confirmation before discarding changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using Bridarix.Utils.GUI;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using ControlLocalizer = RentaZo.Controls.ControlLocalizer;

namespace RentaZo.TranslationEnvironment.LQA.Legacy
{
	/// <summary>
	/// Dialog for editing an LQA model resource.
	/// </summary>
	[DesignerCategory("Form")]
	public class LQASettingsForm : ResourceEditFormBase
	{
		/// <summary>
		/// The unedited model, kept as the baseline for HasChanges. The editor only ever receives a
		/// clone of it.
		/// </summary>
		private RentaZo.CoreStructures.LQAModel initLQAModel;
        /// <summary>
        /// Copied onto every resource built by ResourceData, so the returned data carries the
        /// timestamp the resource had when the dialog opened.
        /// </summary>
        DateTime timeStampFormResource;

        private LQAResourceEditorControl lqaResourceEditorControl;
		private IContainer components = null; // Required designer variable.
        
        public LQASettingsForm(ResourceInfo resourceInfo,
                               XMLSerializedLQAModel resource, 
                               ResourceEditSaveDelegate handleCommit)
            : base(resourceInfo, handleCommit, "edit_lqa_models.html")
		{
            initLQAModel = resource.GetLQAModel();
            timeStampFormResource = resource.Timestamp;
            
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.Text = string.Format(RentaZoResourceManager.Instance.GetString("LQASettingsForm.Caption"), initLQAModel.Name);
            // Must follow InitializeComponent, which creates the control. Passing a clone keeps
            // initLQAModel unchanged while the user edits.
            lqaResourceEditorControl.SetLQAModel(initLQAModel.Clone());
            lqaResourceEditorControl.ConsistencyProblem += new LQAResourceEditorControl.ConsistencyProblemDelegate(lqaResourceEditorControl_ConsistencyProblem);
         }

        private void lqaResourceEditorControl_ConsistencyProblem(bool consistent)
        {
            // While the editor reports an inconsistent model, OK stays disabled and the edit can't
            // be committed.
            this.btnOK.Enabled = consistent;
        }

    
		public override IDataWithTimestamp ResourceData 
        {
            get 
            {
                LQAModel LQASettings = lqaResourceEditorControl.FinalLqaModel;
                // A new object is built on each read from the editor's current model, under the
                // resource's name and with the load-time timestamp.
                return new XMLSerializedLQAModel(LQASettings, this.resourceInfo.Name) { Timestamp = timeStampFormResource };
            }
		}

		protected override bool HasChanges() 
		{
            // Models that differ only in their GUIDs count as unchanged, so no discard prompt
            // appears for them.
            if (lqaResourceEditorControl.FinalLqaModel.HasSameContentWithoutGUID(initLQAModel))
                return false;
			return true;
		}

		#region eventhandlers

        private void LQASettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close with a Cancel result can prompt, so closing with OK never asks.
            if (this.DialogResult != DialogResult.Cancel)
                return;
            if (HasChanges()
                &&
                (DialogResult.Cancel == MessageBox.Show(this,
                RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.DiscardChanges.Text"),
                RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.DiscardChanges.Caption"),
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Exclamation)))
            {
                // Choosing Cancel in the prompt keeps the dialog open with its edits.
                e.Cancel = true;
                return;
            }
        }

		protected override bool customValidationOK()
		{
            // Shows a notice every time and then always passes validation, so it never blocks a
            // commit.
            MessageBox.Show(this,
                RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.AppliesToNewDocsOnly.Text"),
                RentaZoResourceManager.Instance.GetString("LQA.ResourceEditor.AppliesToNewDocsOnly.Caption"),
                MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);
			return true;
		}

        #endregion
        
        #region Clean-up Code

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
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lqaResourceEditorControl = new RentaZo.TranslationEnvironment.LQA.LQAResourceEditorControl();
            this.SuspendLayout();
            // 
            // lqaResourceEditorControl
            // 
            this.lqaResourceEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lqaResourceEditorControl.AutoSize = true;
            this.lqaResourceEditorControl.Location = new System.Drawing.Point(4, 4);
            this.lqaResourceEditorControl.Margin = new System.Windows.Forms.Padding(0);
            this.lqaResourceEditorControl.Name = "lqaResourceEditorControl";
            this.lqaResourceEditorControl.Size = new System.Drawing.Size(704, 509);
            this.lqaResourceEditorControl.TabIndex = 7;
            // 
            // LQASettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(711, 549);
            this.Controls.Add(this.lqaResourceEditorControl);
            this.MinimumSize = new System.Drawing.Size(727, 587);
            this.Name = "LQASettingsForm";
            this.Text = "LQASettingsForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LQASettingsForm_FormClosing);
            this.Controls.SetChildIndex(this.lqaResourceEditorControl, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
