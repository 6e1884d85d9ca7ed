namespace RentaZo.Project
{
	partial class ProjectForumControl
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
			this.ehNotificationSettings = new System.Windows.Forms.Integration.ElementHost();
			this.SuspendLayout();
			// 
			// ehNotificationSettings
			// 
			this.ehNotificationSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ehNotificationSettings.Location = new System.Drawing.Point(0, 0);
			this.ehNotificationSettings.Name = "ehNotificationSettings";
			this.ehNotificationSettings.Size = new System.Drawing.Size(699, 411);
			this.ehNotificationSettings.TabIndex = 6;
			this.ehNotificationSettings.Text = "ehNotificationSettings";
			this.ehNotificationSettings.Child = null;
			// 
			// ProjectForumControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ehNotificationSettings);
			this.Name = "ProjectForumControl";
			this.Size = new System.Drawing.Size(699, 411);
			this.VisibleChanged += new System.EventHandler(this.ProjectForumControl_VisibleChanged);
			this.Enter += new System.EventHandler(this.ProjectForumControl_Enter);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Integration.ElementHost ehNotificationSettings;
	}
}
