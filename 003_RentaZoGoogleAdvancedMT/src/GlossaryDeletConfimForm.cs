/*
 * Asks the user to confirm deleting a glossary and returns the answer as the dialog result: Delete
 * gives OK and Cancel gives Cancel. The designer code lays out a fixed-size window. The
 * constructor then scales the bin picture to the screen DPI and loads its image from an embedded
 * resource. Callers show the form modally and read DialogResult afterwards.
 */
#region Using Directives

using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;

#endregion

namespace RentaZo.GoogleAdvancedMT
{
	/// <summary>
	/// Summary description for GlossaryDeletConfirmForm.
	/// </summary>
	public class GlossaryDeletConfimForm : Form
	{
		public GlossaryDeletConfimForm()
		{
			InitializeComponent();
			// SystemParameters.DpiX is not public, so it is read by reflection from the WPF
			// SystemParameters class, and the null target works because the property is static.
			PropertyInfo prop = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
			int dpi = (int)prop.GetValue(null, null);
			System.IO.Stream imgStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.GoogleAdvancedMT.bin_64.png");
			// The 48×48 designer size is scaled before the image is assigned, and StretchImage
			// makes the picture fill whatever size results.
			binIcon.Width = DPIHelper.ScaleToHDPI(binIcon.Width, dpi);
			binIcon.Height = DPIHelper.ScaleToHDPI(binIcon.Height, dpi);
			binIcon.Image = Bitmap.FromStream(imgStream);
		}

		#region Event methods
		private void deleteBtn_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modally shown form closes it and makes ShowDialog return
			// this value.
			this.DialogResult = DialogResult.OK;
		}

		private void cancelBtn_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
		#endregion


		#region Windows Form Designer generated code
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

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Button deleteBtn;
		private System.Windows.Forms.Label titleLbl;
		private System.Windows.Forms.Label subtitleLbl;
		private System.Windows.Forms.PictureBox binIcon;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.binIcon = new System.Windows.Forms.PictureBox();
			this.subtitleLbl = new System.Windows.Forms.Label();
			this.titleLbl = new System.Windows.Forms.Label();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.deleteBtn = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.binIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.binIcon);
			this.panel1.Controls.Add(this.subtitleLbl);
			this.panel1.Controls.Add(this.titleLbl);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(365, 125);
			this.panel1.TabIndex = 0;
			// 
			// binIcon
			// 
			this.binIcon.Location = new System.Drawing.Point(12, 22);
			this.binIcon.Name = "binIcon";
			this.binIcon.Size = new System.Drawing.Size(48, 48);
			this.binIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.binIcon.TabIndex = 2;
			this.binIcon.TabStop = false;
			// 
			// subtitleLbl
			// 
			this.subtitleLbl.Location = new System.Drawing.Point(67, 80);
			this.subtitleLbl.Name = "subtitleLbl";
			this.subtitleLbl.Size = new System.Drawing.Size(286, 23);
			this.subtitleLbl.TabIndex = 1;
			this.subtitleLbl.Text = "You cannot undo this action.";
			// 
			// titleLbl
			// 
			this.titleLbl.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(181)))));
			this.titleLbl.Location = new System.Drawing.Point(66, 22);
			this.titleLbl.Name = "titleLbl";
			this.titleLbl.Size = new System.Drawing.Size(287, 48);
			this.titleLbl.TabIndex = 0;
			this.titleLbl.Text = "Are you sure you want to delete this glossary?";
			// 
			// cancelBtn
			// 
			this.cancelBtn.Location = new System.Drawing.Point(278, 131);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(75, 23);
			this.cancelBtn.TabIndex = 1;
			this.cancelBtn.Text = "&Cancel";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
			// 
			// deleteBtn
			// 
			this.deleteBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.deleteBtn.Location = new System.Drawing.Point(197, 131);
			this.deleteBtn.Name = "deleteBtn";
			this.deleteBtn.Size = new System.Drawing.Size(75, 23);
			this.deleteBtn.TabIndex = 2;
			this.deleteBtn.Text = "&Delete";
			this.deleteBtn.UseVisualStyleBackColor = true;
			this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
			// 
			// GlossaryDeletConfimForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(365, 160);
			this.Controls.Add(this.deleteBtn);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(381, 199);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(381, 199);
			this.Name = "GlossaryDeletConfimForm";
			this.ShowIcon = false;
			this.Text = "Warning!";
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.binIcon)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
