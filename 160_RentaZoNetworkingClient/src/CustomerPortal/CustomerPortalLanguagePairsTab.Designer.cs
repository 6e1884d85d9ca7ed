using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Networking.Client.CustomerPortal
{
	partial class CustomerPortalLanguagePairsTab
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
		private void InitializeComponent() {
			label1 = new Label();
			multiLangSelectorControl = new MultiLangSelectorControl();
			pnlContent = new Panel();
			pnlContent.SuspendLayout();
			SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(4, 4);
			label1.Name = "label1";
			label1.Size = new Size(333, 13);
			label1.TabIndex = 0;
			label1.Text = "Specify which target languages are offered for each source language";
			// 
			// multiLangSelectorControl
			// 
			multiLangSelectorControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			multiLangSelectorControl.Location = new Point(3, 20);
			multiLangSelectorControl.Name = "multiLangSelectorControl";
			multiLangSelectorControl.Size = new Size(524, 317);
			multiLangSelectorControl.TabIndex = 1;
			multiLangSelectorControl.SelectedSourceLanguageChanged += new EventHandler(multiLangSelectorControl_SelectedSourceLanguageChanged);
			multiLangSelectorControl.SelectedTargetLanguagesChanged += new EventHandler(multiLangSelectorControl_SelectedTargetLanguagesChanged);
			// 
			// pnlContent
			// 
			pnlContent.Controls.Add(label1);
			pnlContent.Controls.Add(multiLangSelectorControl);
			pnlContent.Dock = DockStyle.Fill;
			pnlContent.Location = new Point(0, 0);
			pnlContent.Name = "pnlContent";
			pnlContent.Size = new Size(530, 340);
			pnlContent.TabIndex = 2;
			// 
			// CustomerPortalLanguagePairsTab
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pnlContent);
			Name = "CustomerPortalLanguagePairsTab";
			Size = new Size(530, 340);
			pnlContent.ResumeLayout(false);
			pnlContent.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
		private Label label1;
		private MultiLangSelectorControl multiLangSelectorControl;
		private Panel pnlContent;
	}
}
