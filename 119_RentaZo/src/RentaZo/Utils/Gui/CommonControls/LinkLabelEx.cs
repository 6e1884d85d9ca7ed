using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// A link label whose whole text is the link, in one colour in every state, showing the system
	/// hand cursor, with its mnemonic key acting as a click.
	/// </summary>
	public class LinkLabelEx : LinkLabel
	{
		private const int WM_SETCURSOR = 0x20;

		public LinkLabelEx()
		{
			ForeColor = LinkColor = ActiveLinkColor = VisitedLinkColor = Color.FromArgb(0, 0, 192);
			LinkBehavior = LinkBehavior.NeverUnderline;
			AutoSize = false;
			Height = 20;
			Font = new Font("Verdana", 8.25f);
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				// One past the text, so the link always covers all of it.
				LinkArea = new LinkArea(0, Text.Length + 1);
			}
		}

		protected override void WndProc(ref Message msg)
		{
			base.WndProc(ref msg);
			if (msg.Msg == WM_SETCURSOR && OverrideCursor == Cursors.Hand)
				OverrideCursor = CursorsEx.Hand;
		}

		protected override bool ProcessMnemonic(char charCode)
		{
			if (!base.ProcessMnemonic(charCode) || Links.Count == 0)
				return false;
			OnLinkClicked(new LinkLabelLinkClickedEventArgs(Links[0]));
			return true;
		}
	}
}
