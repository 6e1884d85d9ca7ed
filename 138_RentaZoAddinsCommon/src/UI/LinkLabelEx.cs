/*
 * Link label that looks the same in every link state and shows the system hand cursor in place of
 * the WinForms one. It uses one dark blue for normal, active and visited links, never underlines,
 * and has a fixed height and font. Its whole text is the link, and LinkClicked fires from its
 * mnemonic key.
 */
using System.Windows.Forms;
using System.Drawing;

namespace RentaZo.Addins.Common.UI
{
    public class LinkLabelEx : LinkLabel
    {
        public LinkLabelEx()
        {
            ForeColor = Color.FromArgb(0, 0, 192);
            LinkColor = Color.FromArgb(0, 0, 192);
            ActiveLinkColor = Color.FromArgb(0, 0, 192);
            VisitedLinkColor = Color.FromArgb(0, 0, 192);
            LinkBehavior = LinkBehavior.NeverUnderline;
			AutoSize = false;
			Height = 20;
			Font = new Font("Verdana", (float)8.25);
        }

        public override string Text
        {
            set
            {
                base.Text = value;
                // Resetting the link area on every text change keeps the entire text clickable.
                LinkArea = new LinkArea(0, Text.Length + 1);
            }

            get
            {
                return base.Text;
            }
        }

        private const int WM_SETCURSOR = 0x20;

        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == WM_SETCURSOR)
            {
                try
                {
                    // The cursor stays hidden while the base handler runs and may set its hand
                    // cursor, which is then swapped for the system one; Show in finally keeps Hide
                    // and Show paired even if the base handler throws.
                    Cursor.Hide();
                    base.WndProc(ref msg);
                    if (OverrideCursor == Cursors.Hand)
                    {
                        OverrideCursor = CursorsEx.Hand;
                        msg.Result = System.IntPtr.Zero;
                    }
                }
                finally
                {
                    Cursor.Show();
                }
            }
            else
            {
                base.WndProc(ref msg);
            }
        }

        protected override bool ProcessMnemonic(char charCode)
        {
            if (base.ProcessMnemonic(charCode))
            {
                if (Links.Count == 0) return false;
                OnLinkClicked(new LinkLabelLinkClickedEventArgs(Links[0]));
                return true;
            }
            return false;
        }
    }
}
