/*
 * Shows a dialog for choosing how term base entries are filtered and sorted, and passes the choice
 * to the handler given to the constructor. The embedded settings control holds the values. Accept
 * sends its sort dimension, sort order and filter. The no-filtering button and closing the window
 * without a choice both send no sorting, ascending order and a new empty filter. The
 * filterSortChanged flag keeps the close handler from overwriting a choice already sent.
 */
using RentaZo.Common.Localizer;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using HelpHelper = RentaZo.Controls.HelpHelper;

namespace RentaZo.TBDirectEdit
{
	/// <summary>	
	/// Summary description for TBQuerySettingsDialog.
	/// </summary>
	public class TBQuerySettingsDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private TBQuerySettingsControl tbQuerySettingsControl1;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button lnkCancel;
		private System.Windows.Forms.Button lnkClear;
		private System.Windows.Forms.Button lnkAccept;

		private ITBDirectEditHandler directEditHandler;
		/// <summary>
		/// Set by both buttons that send settings; FormClosed resets the handler only while this is
		/// still false.
		/// </summary>
		private bool filterSortChanged = false;



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.btnHelp = new System.Windows.Forms.Button();
			this.lnkCancel = new System.Windows.Forms.Button();
			this.lnkClear = new System.Windows.Forms.Button();
			this.lnkAccept = new System.Windows.Forms.Button();
			this.tbQuerySettingsControl1 = new RentaZo.TBDirectEdit.TBQuerySettingsControl();
			this.SuspendLayout();
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(494, 385);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(145, 22);
			this.btnHelp.TabIndex = 9;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// lnkCancel
			// 
			this.lnkCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.lnkCancel.Location = new System.Drawing.Point(494, 357);
			this.lnkCancel.Name = "lnkCancel";
			this.lnkCancel.Size = new System.Drawing.Size(145, 22);
			this.lnkCancel.TabIndex = 6;
			this.lnkCancel.Text = "&No filtering/sorting";
			this.lnkCancel.Click += new System.EventHandler(this.lnkCancel_Click);
			// 
			// lnkClear
			// 
			this.lnkClear.Location = new System.Drawing.Point(494, 301);
			this.lnkClear.Name = "lnkClear";
			this.lnkClear.Size = new System.Drawing.Size(145, 22);
			this.lnkClear.TabIndex = 7;
			this.lnkClear.Text = "&Reset";
			this.lnkClear.Click += new System.EventHandler(this.lnkClear_Click);
			// 
			// lnkAccept
			// 
			this.lnkAccept.Location = new System.Drawing.Point(494, 329);
			this.lnkAccept.Name = "lnkAccept";
			this.lnkAccept.Size = new System.Drawing.Size(145, 22);
			this.lnkAccept.TabIndex = 8;
			this.lnkAccept.Text = "&Accept";
			this.lnkAccept.Click += new System.EventHandler(this.lnkAccept_Click);
			// 
			// tbQuerySettingsControl1
			// 
			this.tbQuerySettingsControl1.Location = new System.Drawing.Point(3, 3);
			this.tbQuerySettingsControl1.Name = "tbQuerySettingsControl1";
			this.tbQuerySettingsControl1.Size = new System.Drawing.Size(639, 411);
			this.tbQuerySettingsControl1.TabIndex = 0;
			// 
			// TBQuerySettingsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(645, 417);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.lnkCancel);
			this.Controls.Add(this.lnkClear);
			this.Controls.Add(this.lnkAccept);
			this.Controls.Add(this.tbQuerySettingsControl1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TBQuerySettingsDialog";
			this.ShowIcon = false;
			this.Text = "Filter and sorting";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TBQuerySettingsDialog_FormClosed);
			this.ResumeLayout(false);

		}
		#endregion

		public TBQuerySettingsDialog(ITBDirectEditHandler tbHandler, StringCollection languages)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent because the controls must exist before their texts
			// can be set.
			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			directEditHandler = tbHandler;
			this.Languages = languages;
		}

		/// <summary>
		/// Write-only; the value is stored by the settings control, not by the dialog.
		/// </summary>
		public StringCollection Languages
		{
			set
			{
				this.tbQuerySettingsControl1.Languages = value;
			}
		}



		private void lnkClear_Click(object sender, System.EventArgs e)
		{
			this.tbQuerySettingsControl1.Clear();
		}

		private void lnkAccept_Click(object sender, System.EventArgs e)
		{
			// The control is updated from its text first, and the three values passed next are
			// read from it.
			this.tbQuerySettingsControl1.SetValuesFromText();

			directEditHandler.ChangeFilterSort(tbQuerySettingsControl1.SortDimension, tbQuerySettingsControl1.SortOrder, tbQuerySettingsControl1.QueryFilter);
			this.filterSortChanged = true;

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void lnkCancel_Click(object sender, System.EventArgs e)
		{
			//Reset to no sorting or filtering
			directEditHandler.ChangeFilterSort(TBSortDimension.None, TBSortOrder.Ascending, new TBFilter());
			this.filterSortChanged = true;
			
			// Overrides the Cancel result set in the designer, so callers can tell this choice
			// from a plain close.
			this.DialogResult = DialogResult.Ignore;
			this.Close();
		}

		/// <summary>
		/// Also runs after Close() in both button handlers, which is why the flag is checked.
		/// </summary>
		private void TBQuerySettingsDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Closing with the 'X' button should ignore not setting up the sorting and filtering
			if (!filterSortChanged)
			{
				directEditHandler.ChangeFilterSort(TBSortDimension.None, TBSortOrder.Ascending, new TBFilter());
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp(AppDefines.HelpFileName, "Term_base_editor.html");
		}
	}
}
