/*
 * Shows up to 20 undo or redo entries from an IUndoable, newest first, so the user can pick how
 * many to apply. UpdateList rebuilds the labels and sizes the control. Hovering highlights every
 * entry from the top down to the one under the mouse and updates the count caption. Clicking
 * raises UndoRedoMany with that count. The Redo flag picks which list is read, so set it before
 * calling UpdateList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.ApplicationFramework.Legacy
{
	public class UndoRedoDropDown : UserControl
	{
		public delegate void UndoRedoManyHandler(int count);
		/// <summary>
		/// Raised on click with the 1-based position of the clicked entry, which is how many
		/// actions to undo or redo.
		/// </summary>
		public event UndoRedoManyHandler UndoRedoMany;

		private bool redo;
		public bool Redo { set { redo = value; } }

		/// <summary>
		/// Number of entries highlighted from the top; the caption shows this value.
		/// </summary>
		private int hiliteCount;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblInfo;

		List<Label> labels = new List<Label>();
	
		/// <summary>
		/// Creates an instance of UndoRedoDropDown.
		/// </summary>
		public UndoRedoDropDown()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Performs a number of operations so that undo/redo list matches
		/// the updated active control's undo / redo list.
		/// </summary>
		/// <param name="ctrl"></param>
		public void UpdateList(IUndoable ctrl)
		{
			// Each label gets its own font below, so old labels are unhooked and disposed along
			// with their fonts.
			foreach (Label lbl in labels)
			{
				lbl.MouseMove -= new MouseEventHandler(lbl_MouseMove);
				lbl.Click -= new EventHandler(lbl_Click);
				this.Controls.Remove(lbl);
				Font lblFont = lbl.Font;
				lbl.Dispose();
				lblFont.Dispose();
			}
			labels.Clear();

			// OK, begin with UI update
			int count = redo ? ctrl.RedoListLength : ctrl.UndoListLength;
			int height = 0;
			int width = 350;
			hiliteCount = count > 0 ? 1 : 0;
			// Walks backwards from the last (newest) item and stops after 20 labels; with 25
			// items, indices 24 down to 5 are shown.
			for (int i = count - 1, j = 0; i >= 0 && j < 20; i--, j++)
			{
				Label lbl = new Label();
				lbl.Font = new System.Drawing.Font("Segoe UI", this.Font.Size);
				lbl.Text = redo ? ctrl.GetRedoListItem(i).DisplayText : ctrl.GetUndoListItem(i).DisplayText;
				if (i == count - 1)
				{
					lbl.BackColor = SystemColors.Highlight;
					lbl.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					lbl.BackColor = SystemColors.Window;
					lbl.ForeColor = SystemColors.WindowText;
				}
				labels.Add(lbl);
				Controls.Add(lbl);
				lbl.MouseMove += new MouseEventHandler(lbl_MouseMove);
				lbl.Click += new EventHandler(lbl_Click);
				lbl.Width = width;
				lbl.Height = (int)(lbl.PreferredHeight * 1.2);
				lbl.Location = new Point(0, height);
				height += lbl.Height;
			}
			string s = redo ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RedoNActions")
				: RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.UndoNActions");
			s = string.Format(s, hiliteCount);
			lblInfo.Text = s;
			
			// Equal minimum and maximum sizes fix the control at width 350, with height set to the
			// labels' total plus the caption, which sits at the bottom.
			MinimumSize = MaximumSize = new Size(width, lblInfo.Height + height);
			Size = MinimumSize;
			lblInfo.Location = new Point(0, Height - lblInfo.Height);
			lblInfo.Width = width;
		}

		private void lbl_Click(object sender, EventArgs e)
		{
			if (UndoRedoMany == null) return;
			// Finds the clicked label's 1-based position, so clicking the third label gives 3.
			int count = 1;
			foreach (Label lbl in labels)
			{
				if (lbl == sender)
					break;
				count++;
			}
			UndoRedoMany(count);
		}

		private void lbl_MouseMove(object sender, MouseEventArgs e)
		{
			int cnt1 = 0;
			for (cnt1 = 0; cnt1 != labels.Count; cnt1++)
				if (sender == labels[cnt1])
				{
					hiliteCount = cnt1 + 1;
					break;
				}
			// Starts at 1 because the first label keeps its highlight from UpdateList; hovering
			// the third label gives hiliteCount 3, which highlights labels 1 and 2 and resets the
			// rest.
			int i = 1;
			for (; i < labels.Count && i < hiliteCount; i++)
			{
				labels[i].BackColor = SystemColors.Highlight;
				labels[i].ForeColor = SystemColors.HighlightText;
			}
			for (; i < labels.Count; i++)
			{
				labels[i].BackColor = SystemColors.Window;
				labels[i].ForeColor = SystemColors.WindowText;
			}
			string s = redo ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RedoNActions")
				: RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.UndoNActions");
			s = string.Format(s, hiliteCount);
			lblInfo.Text = s;
		}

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
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.BackColor = System.Drawing.SystemColors.Control;
			this.lblInfo.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblInfo.Location = new System.Drawing.Point(12, 104);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(264, 32);
			this.lblInfo.TabIndex = 1;
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// UndoRedoDropDown
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.lblInfo);
			this.Name = "UndoRedoDropDown";
			this.Size = new System.Drawing.Size(286, 145);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
