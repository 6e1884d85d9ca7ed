using System;
using System.Windows.Forms;

namespace RentaZo.DocConverters.MSExcel
{
	/// <summary>
	/// The small window that floats over Excel while the user picks cells for a RangeSelector:
	/// it tells its owner to take the current selection or the whole active sheet, and when it closes.
	/// Only one is open at a time (activeInstance).
	/// </summary>
	public class ExcelRangeSelector : Form
	{
		public static ExcelRangeSelector activeInstance;

		public event SimpleEventHandler ConfirmSelectedRanges;
		public event SimpleEventHandler ConfirmSheetSelected;
		public event SimpleEventHandler MyRangeDlgClose;

		public ExcelRangeSelector()
		{
			Text = "Select ranges";
			TopMost = true;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ClientSize = new System.Drawing.Size(432, 28);
			AddButton("&Add selection", 0, delegate { ConfirmSelectedRanges?.Invoke(); });
			AddButton("Add whole &sheet", 144, delegate { ConfirmSheetSelected?.Invoke(); });
			AddButton("&Close", 288, delegate { Close(); });
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		private void AddButton(string text, int left, EventHandler click)
		{
			Button b = new Button { Text = text, Location = new System.Drawing.Point(left, 0), Size = new System.Drawing.Size(144, 28) };
			b.Click += click;
			Controls.Add(b);
		}

		protected override void OnShown(EventArgs e)
		{
			activeInstance = this;
			base.OnShown(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (activeInstance == this)
				activeInstance = null;
			MyRangeDlgClose?.Invoke();
			base.OnFormClosed(e);
		}
	}
}
