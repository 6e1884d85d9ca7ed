using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, TasksAndCostsView's time cell.) Lets
	/// the project manager override the time (in minutes) an hour-based task is paid for. An empty box
	/// gives a null NewAmount: the override is removed and the logged or estimated time counts again.
	/// </summary>
	internal class ModifyTimeForm : Form
	{
		private readonly TextBox tbMinutes;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public ModifyTimeForm(string language, string role, string userName, string documentName, int? originalTime)
		{
			Text = RentaZoResourceManager.Instance.GetString("ModifyTimeForm.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(380, 150);

			var lblInfo = new Label
			{
				Location = new System.Drawing.Point(12, 12),
				Size = new System.Drawing.Size(356, 52),
				Text = string.Format("{0}\n{1} ({2}, {3})", documentName, userName, role, language)
			};
			var lblMinutes = new Label
			{
				Location = new System.Drawing.Point(12, 74),
				AutoSize = true,
				Text = RentaZoResourceManager.Instance.GetString("ModifyTimeForm.Minutes")
			};
			tbMinutes = new TextBox
			{
				Location = new System.Drawing.Point(200, 71),
				Size = new System.Drawing.Size(168, 20),
				Text = originalTime?.ToString() ?? string.Empty
			};
			btnOK = new Button
			{
				Location = new System.Drawing.Point(212, 112),
				Size = new System.Drawing.Size(75, 23),
				Text = RentaZoResourceManager.Instance.GetString("Common.OK")
			};
			btnOK.Click += btnOK_Click;
			btnCancel = new Button
			{
				Location = new System.Drawing.Point(293, 112),
				Size = new System.Drawing.Size(75, 23),
				DialogResult = DialogResult.Cancel,
				Text = RentaZoResourceManager.Instance.GetString("Common.Cancel")
			};

			Controls.AddRange(new Control[] { lblInfo, lblMinutes, tbMinutes, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// The time entered, in minutes; null when the box was left empty.
		/// </summary>
		public int? NewAmount { get; private set; }

		private void btnOK_Click(object sender, EventArgs e)
		{
			string text = tbMinutes.Text.Trim();
			if (text.Length == 0)
			{
				NewAmount = null;
			}
			else if (int.TryParse(text, out int minutes) && minutes >= 0)
			{
				NewAmount = minutes;
			}
			else
			{
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("ModifyTimeForm.InvalidMinutes"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			DialogResult = DialogResult.OK;
		}
	}
}
