namespace RentaZo.Networking.Client.ServerConfig
{
    partial class SecuritySettingsControl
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecuritySettingsControl));
            this.gbAccountProtection = new System.Windows.Forms.GroupBox();
            this.lbTresholdDescription = new System.Windows.Forms.Label();
            this.lbResetLockoutAfterDescription = new System.Windows.Forms.Label();
            this.lbDurationDescription = new System.Windows.Forms.Label();
            this.lbResetLockoutAfterMinutes = new System.Windows.Forms.Label();
            this.lbTresholdAttempts = new System.Windows.Forms.Label();
            this.lbAccountLockout = new System.Windows.Forms.Label();
            this.numResetLockoutCounter = new System.Windows.Forms.NumericUpDown();
            this.lbResetLockoutAfter = new System.Windows.Forms.Label();
            this.lbDurationMinutes = new System.Windows.Forms.Label();
            this.numLockoutDuration = new System.Windows.Forms.NumericUpDown();
            this.lbDuration = new System.Windows.Forms.Label();
            this.numLockoutThreshold = new System.Windows.Forms.NumericUpDown();
            this.lbTreshold = new System.Windows.Forms.Label();
            this.cbEnableAccountLockout = new System.Windows.Forms.CheckBox();
            this.gbPasswordReset = new System.Windows.Forms.GroupBox();
            this.lbPasswordReset = new System.Windows.Forms.Label();
            this.cbPasswordReset = new System.Windows.Forms.CheckBox();
            this.gbAccountProtection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numResetLockoutCounter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLockoutDuration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLockoutThreshold)).BeginInit();
            this.gbPasswordReset.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbAccountProtection
            // 
            this.gbAccountProtection.Controls.Add(this.lbTresholdDescription);
            this.gbAccountProtection.Controls.Add(this.lbResetLockoutAfterDescription);
            this.gbAccountProtection.Controls.Add(this.lbDurationDescription);
            this.gbAccountProtection.Controls.Add(this.lbResetLockoutAfterMinutes);
            this.gbAccountProtection.Controls.Add(this.lbTresholdAttempts);
            this.gbAccountProtection.Controls.Add(this.lbAccountLockout);
            this.gbAccountProtection.Controls.Add(this.numResetLockoutCounter);
            this.gbAccountProtection.Controls.Add(this.lbResetLockoutAfter);
            this.gbAccountProtection.Controls.Add(this.lbDurationMinutes);
            this.gbAccountProtection.Controls.Add(this.numLockoutDuration);
            this.gbAccountProtection.Controls.Add(this.lbDuration);
            this.gbAccountProtection.Controls.Add(this.numLockoutThreshold);
            this.gbAccountProtection.Controls.Add(this.lbTreshold);
            this.gbAccountProtection.Controls.Add(this.cbEnableAccountLockout);
            this.gbAccountProtection.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbAccountProtection.Location = new System.Drawing.Point(0, 0);
            this.gbAccountProtection.Name = "gbAccountProtection";
            this.gbAccountProtection.Size = new System.Drawing.Size(688, 316);
            this.gbAccountProtection.TabIndex = 0;
            this.gbAccountProtection.TabStop = false;
            this.gbAccountProtection.Text = "Account protection";
            // 
            // lbTresholdDescription
            // 
            this.lbTresholdDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTresholdDescription.Location = new System.Drawing.Point(27, 120);
            this.lbTresholdDescription.Name = "lbTresholdDescription";
            this.lbTresholdDescription.Size = new System.Drawing.Size(655, 28);
            this.lbTresholdDescription.TabIndex = 5;
            this.lbTresholdDescription.Text = "Usually, miroNex locks a user account after three failed login attempts. You can choose a higher number here, but not a lower one.";
            // 
            // lbResetLockoutAfterDescription
            // 
            this.lbResetLockoutAfterDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbResetLockoutAfterDescription.Location = new System.Drawing.Point(27, 275);
            this.lbResetLockoutAfterDescription.Name = "lbResetLockoutAfterDescription";
            this.lbResetLockoutAfterDescription.Size = new System.Drawing.Size(655, 34);
            this.lbResetLockoutAfterDescription.TabIndex = 13;
            this.lbResetLockoutAfterDescription.Text = "If a user stops trying to sign in, and some time passes, miroNex will start coun" +
    "ting over (from zero). Choose here how long this time should be.";
            // 
            // lbDurationDescription
            // 
            this.lbDurationDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDurationDescription.Location = new System.Drawing.Point(27, 186);
            this.lbDurationDescription.Name = "lbDurationDescription";
            this.lbDurationDescription.Size = new System.Drawing.Size(655, 56);
            this.lbDurationDescription.TabIndex = 9;
            this.lbDurationDescription.Text = resources.GetString("lbDurationDescription.Text");
            // 
            // lbResetLockoutAfterMinutes
            // 
            this.lbResetLockoutAfterMinutes.AutoSize = true;
            this.lbResetLockoutAfterMinutes.Location = new System.Drawing.Point(290, 254);
            this.lbResetLockoutAfterMinutes.Name = "lbResetLockoutAfterMinutes";
            this.lbResetLockoutAfterMinutes.Size = new System.Drawing.Size(43, 13);
            this.lbResetLockoutAfterMinutes.TabIndex = 12;
            this.lbResetLockoutAfterMinutes.Text = "minutes";
            // 
            // lbTresholdAttempts
            // 
            this.lbTresholdAttempts.AutoSize = true;
            this.lbTresholdAttempts.Location = new System.Drawing.Point(290, 94);
            this.lbTresholdAttempts.Name = "lbTresholdAttempts";
            this.lbTresholdAttempts.Size = new System.Drawing.Size(47, 13);
            this.lbTresholdAttempts.TabIndex = 4;
            this.lbTresholdAttempts.Text = "attempts";
            // 
            // lbAccountLockout
            // 
            this.lbAccountLockout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbAccountLockout.Location = new System.Drawing.Point(27, 39);
            this.lbAccountLockout.Name = "lbAccountLockout";
            this.lbAccountLockout.Size = new System.Drawing.Size(655, 42);
            this.lbAccountLockout.TabIndex = 1;
            this.lbAccountLockout.Text = resources.GetString("lbAccountLockout.Text");
            // 
            // numResetLockoutCounter
            // 
            this.numResetLockoutCounter.Location = new System.Drawing.Point(233, 252);
            this.numResetLockoutCounter.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numResetLockoutCounter.Name = "numResetLockoutCounter";
            this.numResetLockoutCounter.Size = new System.Drawing.Size(51, 20);
            this.numResetLockoutCounter.TabIndex = 11;
            this.numResetLockoutCounter.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numResetLockoutCounter.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // lbResetLockoutAfter
            // 
            this.lbResetLockoutAfter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbResetLockoutAfter.Location = new System.Drawing.Point(27, 254);
            this.lbResetLockoutAfter.Name = "lbResetLockoutAfter";
            this.lbResetLockoutAfter.Size = new System.Drawing.Size(200, 17);
            this.lbResetLockoutAfter.TabIndex = 10;
            this.lbResetLockoutAfter.Text = "&Reset lockout after";
            // 
            // lbDurationMinutes
            // 
            this.lbDurationMinutes.AutoSize = true;
            this.lbDurationMinutes.Location = new System.Drawing.Point(290, 160);
            this.lbDurationMinutes.Name = "lbDurationMinutes";
            this.lbDurationMinutes.Size = new System.Drawing.Size(43, 13);
            this.lbDurationMinutes.TabIndex = 8;
            this.lbDurationMinutes.Text = "minutes";
            // 
            // numLockoutDuration
            // 
            this.numLockoutDuration.Location = new System.Drawing.Point(233, 158);
            this.numLockoutDuration.Name = "numLockoutDuration";
            this.numLockoutDuration.Size = new System.Drawing.Size(51, 20);
            this.numLockoutDuration.TabIndex = 7;
            this.numLockoutDuration.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numLockoutDuration.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // lbDuration
            // 
            this.lbDuration.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDuration.Location = new System.Drawing.Point(27, 160);
            this.lbDuration.Name = "lbDuration";
            this.lbDuration.Size = new System.Drawing.Size(200, 17);
            this.lbDuration.TabIndex = 6;
            this.lbDuration.Text = "Lockout &duration";
            // 
            // numLockoutThreshold
            // 
            this.numLockoutThreshold.Location = new System.Drawing.Point(233, 92);
            this.numLockoutThreshold.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numLockoutThreshold.Name = "numLockoutThreshold";
            this.numLockoutThreshold.Size = new System.Drawing.Size(51, 20);
            this.numLockoutThreshold.TabIndex = 3;
            this.numLockoutThreshold.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numLockoutThreshold.ValueChanged += new System.EventHandler(this.onChanged);
            // 
            // lbTreshold
            // 
            this.lbTreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTreshold.Location = new System.Drawing.Point(27, 94);
            this.lbTreshold.Name = "lbTreshold";
            this.lbTreshold.Size = new System.Drawing.Size(200, 17);
            this.lbTreshold.TabIndex = 2;
            this.lbTreshold.Text = "Lockout &threshold";
            // 
            // cbEnableAccountLockout
            // 
            this.cbEnableAccountLockout.Checked = true;
            this.cbEnableAccountLockout.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableAccountLockout.Location = new System.Drawing.Point(10, 19);
            this.cbEnableAccountLockout.Name = "cbEnableAccountLockout";
            this.cbEnableAccountLockout.Size = new System.Drawing.Size(385, 17);
            this.cbEnableAccountLockout.TabIndex = 0;
            this.cbEnableAccountLockout.Text = "&Enable account lockout";
            this.cbEnableAccountLockout.UseVisualStyleBackColor = true;
            this.cbEnableAccountLockout.CheckedChanged += new System.EventHandler(this.onChanged);
            // 
            // gbPasswordReset
            // 
            this.gbPasswordReset.Controls.Add(this.lbPasswordReset);
            this.gbPasswordReset.Controls.Add(this.cbPasswordReset);
            this.gbPasswordReset.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbPasswordReset.Location = new System.Drawing.Point(0, 316);
            this.gbPasswordReset.Name = "gbPasswordReset";
            this.gbPasswordReset.Size = new System.Drawing.Size(688, 85);
            this.gbPasswordReset.TabIndex = 1;
            this.gbPasswordReset.TabStop = false;
            this.gbPasswordReset.Text = "Password reset";
            // 
            // lbPasswordReset
            // 
            this.lbPasswordReset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbPasswordReset.Location = new System.Drawing.Point(27, 39);
            this.lbPasswordReset.Name = "lbPasswordReset";
            this.lbPasswordReset.Size = new System.Drawing.Size(655, 40);
            this.lbPasswordReset.TabIndex = 1;
            this.lbPasswordReset.Text = "If you enable this setting, users can reset their passwords on their own. Users w" +
    "hose accounts are disabled cannot reset their passwords.";
            // 
            // cbPasswordReset
            // 
            this.cbPasswordReset.Checked = true;
            this.cbPasswordReset.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPasswordReset.Location = new System.Drawing.Point(10, 19);
            this.cbPasswordReset.Name = "cbPasswordReset";
            this.cbPasswordReset.Size = new System.Drawing.Size(385, 17);
            this.cbPasswordReset.TabIndex = 0;
            this.cbPasswordReset.Text = "Users can request &password reset";
            this.cbPasswordReset.UseVisualStyleBackColor = true;
            this.cbPasswordReset.CheckedChanged += new System.EventHandler(this.onChanged);
            // 
            // SecuritySettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbPasswordReset);
            this.Controls.Add(this.gbAccountProtection);
            this.Name = "SecuritySettingsControl";
            this.Size = new System.Drawing.Size(688, 404);
            this.gbAccountProtection.ResumeLayout(false);
            this.gbAccountProtection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numResetLockoutCounter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLockoutDuration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLockoutThreshold)).EndInit();
            this.gbPasswordReset.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
		private System.Windows.Forms.GroupBox gbAccountProtection;
		private System.Windows.Forms.NumericUpDown numResetLockoutCounter;
		private System.Windows.Forms.Label lbResetLockoutAfter;
		private System.Windows.Forms.Label lbDurationMinutes;
		private System.Windows.Forms.NumericUpDown numLockoutDuration;
		private System.Windows.Forms.Label lbDuration;
		private System.Windows.Forms.NumericUpDown numLockoutThreshold;
		private System.Windows.Forms.Label lbTreshold;
		private System.Windows.Forms.CheckBox cbEnableAccountLockout;
		private System.Windows.Forms.Label lbAccountLockout;
		private System.Windows.Forms.GroupBox gbPasswordReset;
		private System.Windows.Forms.Label lbPasswordReset;
		private System.Windows.Forms.CheckBox cbPasswordReset;
		private System.Windows.Forms.Label lbResetLockoutAfterMinutes;
		private System.Windows.Forms.Label lbTresholdAttempts;
		private System.Windows.Forms.Label lbResetLockoutAfterDescription;
		private System.Windows.Forms.Label lbDurationDescription;
		private System.Windows.Forms.Label lbTresholdDescription;
	}
}
