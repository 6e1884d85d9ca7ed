using System;
using System.Windows.Forms;

namespace RentaZo.Controls.WPF.Common.DatePicker
{
	/// <summary>
	/// The dialog that picks a date range for a resource list filter (in no part of the first commit; written
	/// from its callers): ShowDialog is called again each time the custom-date item is chosen, and OK writes the
	/// range into the view model set by SetViewModel.
	/// </summary>
	public class DatePickerView : Form
	{
		private DatePickerViewModel viewModel;
		private readonly DateTimePicker dtpFrom = new DateTimePicker { Dock = DockStyle.Top };
		private readonly DateTimePicker dtpTo = new DateTimePicker { Dock = DockStyle.Top };

		public DatePickerView()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(260, 96);
			Panel content = new Panel();
			content.Controls.Add(dtpTo);
			content.Controls.Add(dtpFrom);
			DialogButtons.Add(this, content).Click += delegate
			{
				viewModel.DateFrom = dtpFrom.Value.Date;
				viewModel.DateTo = dtpTo.Value.Date;
			};
		}

		public void SetViewModel(DatePickerViewModel viewModel)
		{
			this.viewModel = viewModel;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// An unset range starts at today.
			dtpFrom.Value = viewModel.DateFrom.Year < 1000 ? DateTime.Today : viewModel.DateFrom;
			dtpTo.Value = viewModel.DateTo.Year < 1000 ? DateTime.Today : viewModel.DateTo;
		}
	}
}
