using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	/// <summary>
	/// The filter and sort dialog of the termbase direct edit screen, around TBQuerySettingsControl.
	/// Accept applies the fields (DialogResult.OK), "No filtering/sorting" resets them (DialogResult.Ignore),
	/// and closing it any other way resets them too.
	/// (Not in 209 of the first commit: written after the older copy in 239 (RentaZo.TBDirectEdit), with the
	/// constructor TBDirectEditControl calls: the termbase's info gives the languages.)
	/// </summary>
	public class TBQuerySettingsDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private TBQuerySettingsControl tbQuerySettingsControl1;
		private Button btnHelp;
		private Button lnkCancel;
		private Button lnkClear;
		private Button lnkAccept;

		private readonly ITBDirectEditHandler directEditHandler;
		private bool filterSortChanged;

		public TBQuerySettingsDialog(ITBDirectEditHandler tbHandler, TBGlobalInfo tbInfo)
		{
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			directEditHandler = tbHandler;
			if (tbInfo != null)
			{
				tbQuerySettingsControl1.Languages = tbInfo.Languages;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnHelp = new Button();
			this.lnkCancel = new Button();
			this.lnkClear = new Button();
			this.lnkAccept = new Button();
			this.tbQuerySettingsControl1 = new TBQuerySettingsControl();
			this.SuspendLayout();
			this.btnHelp.Location = new System.Drawing.Point(494, 385);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(145, 22);
			this.btnHelp.TabIndex = 9;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			this.lnkCancel.DialogResult = DialogResult.Cancel;
			this.lnkCancel.Location = new System.Drawing.Point(494, 357);
			this.lnkCancel.Name = "lnkCancel";
			this.lnkCancel.Size = new System.Drawing.Size(145, 22);
			this.lnkCancel.TabIndex = 6;
			this.lnkCancel.Text = "&No filtering/sorting";
			this.lnkCancel.Click += new EventHandler(this.lnkCancel_Click);
			this.lnkClear.Location = new System.Drawing.Point(494, 301);
			this.lnkClear.Name = "lnkClear";
			this.lnkClear.Size = new System.Drawing.Size(145, 22);
			this.lnkClear.TabIndex = 7;
			this.lnkClear.Text = "&Reset";
			this.lnkClear.Click += new EventHandler(this.lnkClear_Click);
			this.lnkAccept.Location = new System.Drawing.Point(494, 329);
			this.lnkAccept.Name = "lnkAccept";
			this.lnkAccept.Size = new System.Drawing.Size(145, 22);
			this.lnkAccept.TabIndex = 8;
			this.lnkAccept.Text = "&Accept";
			this.lnkAccept.Click += new EventHandler(this.lnkAccept_Click);
			this.tbQuerySettingsControl1.Location = new System.Drawing.Point(3, 3);
			this.tbQuerySettingsControl1.Name = "tbQuerySettingsControl1";
			this.tbQuerySettingsControl1.Size = new System.Drawing.Size(639, 411);
			this.tbQuerySettingsControl1.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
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
			this.FormClosed += new FormClosedEventHandler(this.TBQuerySettingsDialog_FormClosed);
			this.ResumeLayout(false);
		}

		private void lnkClear_Click(object sender, EventArgs e)
		{
			this.tbQuerySettingsControl1.Clear();
		}

		private void lnkAccept_Click(object sender, EventArgs e)
		{
			this.tbQuerySettingsControl1.SetValuesFromText();

			directEditHandler.ChangeFilterSort(tbQuerySettingsControl1.SortDimension, tbQuerySettingsControl1.SortOrder, tbQuerySettingsControl1.QueryFilter);
			// Set before Close, because Close raises FormClosed, which would otherwise reset the settings just applied.
			this.filterSortChanged = true;

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void lnkCancel_Click(object sender, EventArgs e)
		{
			// Reset to no sorting or filtering
			directEditHandler.ChangeFilterSort(TBSortDimension.None, TBSortOrder.Ascending, new TBFilter());
			this.filterSortChanged = true;

			this.DialogResult = DialogResult.Ignore;
			this.Close();
		}

		private void TBQuerySettingsDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Closing with the 'X' button turns filtering and sorting off as well.
			if (!filterSortChanged)
			{
				directEditHandler.ChangeFilterSort(TBSortDimension.None, TBSortOrder.Ascending, new TBFilter());
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("edit-term-base.html");
		}
	}
}
