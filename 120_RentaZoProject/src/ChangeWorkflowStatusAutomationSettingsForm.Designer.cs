namespace RentaZo.Project
{
    using System.Windows.Forms;

    partial class ChangeWorkflowStatusAutomationSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.gbCriteria = new System.Windows.Forms.GroupBox();
            this.rbOutOfContextMatch = new System.Windows.Forms.RadioButton();
            this.rbUnambiguousOutOfContextMatch = new System.Windows.Forms.RadioButton();
            this.rbInContextMatch = new System.Windows.Forms.RadioButton();
            this.rbConfirmed = new System.Windows.Forms.RadioButton();
            this.gbNewWorkflowStatus = new System.Windows.Forms.GroupBox();
            this.rbWorkflowCompleted = new System.Windows.Forms.RadioButton();
            this.rbNextWorkflowStep = new System.Windows.Forms.RadioButton();
            this.rbTranslationNotStarted = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbCriteria.SuspendLayout();
            this.gbNewWorkflowStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCriteria
            // 
            this.gbCriteria.Controls.Add(this.rbOutOfContextMatch);
            this.gbCriteria.Controls.Add(this.rbUnambiguousOutOfContextMatch);
            this.gbCriteria.Controls.Add(this.rbInContextMatch);
            this.gbCriteria.Controls.Add(this.rbConfirmed);
            this.gbCriteria.Location = new System.Drawing.Point(8, 8);
            this.gbCriteria.Name = "gbCriteria";
            this.gbCriteria.Size = new System.Drawing.Size(552, 116);
            this.gbCriteria.TabIndex = 0;
            this.gbCriteria.TabStop = false;
            this.gbCriteria.Text = "Change workflow status";
            // 
            // rbOutOfContextMatch
            // 
            this.rbOutOfContextMatch.Location = new System.Drawing.Point(8, 92);
            this.rbOutOfContextMatch.Name = "rbOutOfContextMatch";
            this.rbOutOfContextMatch.Size = new System.Drawing.Size(540, 18);
            this.rbOutOfContextMatch.TabIndex = 3;
            this.rbOutOfContextMatch.TabStop = true;
            this.rbOutOfContextMatch.Text = "Only if all non-locked rows have a 100% match or better";
            this.rbOutOfContextMatch.UseVisualStyleBackColor = true;
            // 
            // rbUnambiguousOutOfContextMatch
            // 
            this.rbUnambiguousOutOfContextMatch.Location = new System.Drawing.Point(8, 68);
            this.rbUnambiguousOutOfContextMatch.Name = "rbUnambiguousOutOfContextMatch";
            this.rbUnambiguousOutOfContextMatch.Size = new System.Drawing.Size(540, 18);
            this.rbUnambiguousOutOfContextMatch.TabIndex = 2;
            this.rbUnambiguousOutOfContextMatch.TabStop = true;
            this.rbUnambiguousOutOfContextMatch.Text = "Only if all non-locked rows have an unambiguous 100% match or better";
            this.rbUnambiguousOutOfContextMatch.UseVisualStyleBackColor = true;
            // 
            // rbInContextMatch
            // 
            this.rbInContextMatch.Location = new System.Drawing.Point(8, 44);
            this.rbInContextMatch.Name = "rbInContextMatch";
            this.rbInContextMatch.Size = new System.Drawing.Size(540, 18);
            this.rbInContextMatch.TabIndex = 1;
            this.rbInContextMatch.TabStop = true;
            this.rbInContextMatch.Text = "Only if all non-locked rows have an in-context match";
            this.rbInContextMatch.UseVisualStyleBackColor = true;
            // 
            // rbConfirmed
            // 
            this.rbConfirmed.Checked = true;
            this.rbConfirmed.Location = new System.Drawing.Point(8, 20);
            this.rbConfirmed.Name = "rbConfirmed";
            this.rbConfirmed.Size = new System.Drawing.Size(540, 18);
            this.rbConfirmed.TabIndex = 0;
            this.rbConfirmed.TabStop = true;
            this.rbConfirmed.Text = "Only if every non-locked row is confirmed";
            this.rbConfirmed.UseVisualStyleBackColor = true;
            // 
            // gbNewWorkflowStatus
            // 
            this.gbNewWorkflowStatus.Controls.Add(this.rbWorkflowCompleted);
            this.gbNewWorkflowStatus.Controls.Add(this.rbNextWorkflowStep);
            this.gbNewWorkflowStatus.Controls.Add(this.rbTranslationNotStarted);
            this.gbNewWorkflowStatus.Location = new System.Drawing.Point(8, 128);
            this.gbNewWorkflowStatus.Name = "gbNewWorkflowStatus";
            this.gbNewWorkflowStatus.Size = new System.Drawing.Size(552, 92);
            this.gbNewWorkflowStatus.TabIndex = 1;
            this.gbNewWorkflowStatus.TabStop = false;
            this.gbNewWorkflowStatus.Text = "New workflow status";
            // 
            // rbWorkflowCompleted
            // 
            this.rbWorkflowCompleted.Location = new System.Drawing.Point(8, 68);
            this.rbWorkflowCompleted.Name = "rbWorkflowCompleted";
            this.rbWorkflowCompleted.Size = new System.Drawing.Size(540, 18);
            this.rbWorkflowCompleted.TabIndex = 2;
            this.rbWorkflowCompleted.TabStop = true;
            this.rbWorkflowCompleted.Text = "Workflow completed";
            this.rbWorkflowCompleted.UseVisualStyleBackColor = true;
            // 
            // rbNextWorkflowStep
            // 
            this.rbNextWorkflowStep.Checked = true;
            this.rbNextWorkflowStep.Location = new System.Drawing.Point(8, 44);
            this.rbNextWorkflowStep.Name = "rbNextWorkflowStep";
            this.rbNextWorkflowStep.Size = new System.Drawing.Size(540, 18);
            this.rbNextWorkflowStep.TabIndex = 1;
            this.rbNextWorkflowStep.TabStop = true;
            this.rbNextWorkflowStep.Text = "Next workflow step";
            this.rbNextWorkflowStep.UseVisualStyleBackColor = true;
            // 
            // rbTranslationNotStarted
            // 
            this.rbTranslationNotStarted.Location = new System.Drawing.Point(8, 20);
            this.rbTranslationNotStarted.Name = "rbTranslationNotStarted";
            this.rbTranslationNotStarted.Size = new System.Drawing.Size(540, 18);
            this.rbTranslationNotStarted.TabIndex = 0;
            this.rbTranslationNotStarted.Text = "Translation not started";
            this.rbTranslationNotStarted.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(324, 226);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(403, 226);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(482, 226);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // ChangeWorkflowStatusAutomationSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(566, 256);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbNewWorkflowStatus);
            this.Controls.Add(this.gbCriteria);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeWorkflowStatusAutomationSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Change workflow status of document";
            this.gbCriteria.ResumeLayout(false);
            this.gbNewWorkflowStatus.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
