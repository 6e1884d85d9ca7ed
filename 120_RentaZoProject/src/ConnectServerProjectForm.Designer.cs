namespace RentaZo.Project
{
    partial class ConnectServerProjectForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button buttonCancel;
        private RentaZo.Controls.ServerConnectControl serverConnectControl;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Integration.ElementHost ehProjects;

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
            this.label1 = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.serverConnectControl = new RentaZo.Controls.ServerConnectControl();
            this.btnHelp = new System.Windows.Forms.Button();
            this.ehProjects = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 5;
            this.label1.Text = "&Server";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(452, 12);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(72, 21);
            this.btnRefresh.TabIndex = 7;
            this.btnRefresh.Text = "&Refresh";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(357, 321);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(76, 24);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "&Cancel";
            // 
            // serverConnectControl
            // 
            this.serverConnectControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.serverConnectControl.Location = new System.Drawing.Point(9, 11);
            this.serverConnectControl.Name = "serverConnectControl";
            this.serverConnectControl.Size = new System.Drawing.Size(509, 22);
            this.serverConnectControl.TabIndex = 0;
            this.serverConnectControl.ServerSelected += new RentaZo.Controls.ServerConnectControl.ServerSelectedDelegate(this.serverConnectControl_ServerSelected);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(439, 321);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(76, 24);
            this.btnHelp.TabIndex = 9;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // ehProjects
            // 
            this.ehProjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ehProjects.Location = new System.Drawing.Point(12, 39);
            this.ehProjects.Name = "ehProjects";
            this.ehProjects.Size = new System.Drawing.Size(502, 275);
            this.ehProjects.TabIndex = 11;
            this.ehProjects.Child = null;
            // 
            // ConnectServerProjectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(524, 357);
            this.Controls.Add(this.ehProjects);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.serverConnectControl);
            this.Controls.Add(this.buttonCancel);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectServerProjectForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Check out online project";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConnectServerProjectForm_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
