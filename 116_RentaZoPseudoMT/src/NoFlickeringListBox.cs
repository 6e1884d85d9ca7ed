/*
 * A ListBox that throws away the Windows focus-loss message (WM_KILLFOCUS, value 8), so the base
 * control never handles losing focus; every other message passes through as usual.
 */
namespace RentaZo.PseudoMT
{
	public class NoFlickeringListBox : System.Windows.Forms.ListBox
	{
		private int WM_KILLFOCUS = 8;
		private System.ComponentModel.IContainer components;
		public NoFlickeringListBox()
		{
			InitializeComponent();
		}

		protected override void WndProc(ref System.Windows.Forms.Message m) 
		{
			// Returning without calling the base drops the message entirely, so the default
			// focus-loss handling never runs.
			if (m.Msg != WM_KILLFOCUS) 
			{
				base.WndProc(ref m);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{ 
			// 
			// NoFlickeringListBox
			// 
			this.SuspendLayout();
			this.Name = "NoFlickeringListBox";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
