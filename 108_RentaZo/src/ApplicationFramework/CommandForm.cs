/*
 * Sizable tool-window form, with no icon or taskbar entry, that offers each command key to
 * KeyboardController before normal key processing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.ApplicationFramework
{
	public class CommandForm : Form
	{
		private System.ComponentModel.IContainer components;

		public CommandForm()
		{
			InitializeComponent();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Passes bits 16–22 of LParam, so 0x001E0001 gives 30; a true result from
			// HandleKeyDown consumes the key.
			byte repeatCount = (byte)(CommandControl.HIWORD(msg.LParam) & 127);
			if (KeyboardController.HandleKeyDown(keyData, repeatCount))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(330, 262);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			base.Name = "CommandForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "CommandForm";
			ResumeLayout(false);
		}
	}
}
