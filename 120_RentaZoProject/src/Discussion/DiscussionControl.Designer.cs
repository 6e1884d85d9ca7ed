using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Discussion;

namespace RentaZo.Project.Discussion
{
	[Bridarix.Utils.GUI.RentaZoLocalized]
	[DesignerCategory("UserControl")]
	public class DiscussionControl : RentaZo.ApplicationFramework.DocumentControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		private System.Windows.Forms.Integration.ElementHost elementHost1;

		/// <summary>
		/// Constructs a new instance of the discussion control.
		/// </summary>
		public DiscussionControl()
		{
			InitializeComponent();
			var viewModel = new CommunicationViewModel();
			var view = new CommunicationView();
			view.DataContext = viewModel;
			this.elementHost1.Child = view;
		}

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
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.SuspendLayout();
			// 
			// elementHost1
			// 
			this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.elementHost1.Location = new System.Drawing.Point(0, 0);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(490, 272);
			this.elementHost1.TabIndex = 0;
			this.elementHost1.Text = "elementHost1";
			// 
			// DiscussionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.elementHost1);
			this.Name = "DiscussionControl";
			this.Size = new System.Drawing.Size(490, 272);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
