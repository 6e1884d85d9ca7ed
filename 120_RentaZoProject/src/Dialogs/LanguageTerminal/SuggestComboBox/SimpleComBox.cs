/*
 * Paints a solid border in the system dark control colour around a Simple-style combo box whenever
 * it repaints while unfocused.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestComboBox
{
    public class SimpleComBox : ComboBox
    {
        protected override void WndProc(ref Message m)
        {
            System.Drawing.Color color = SystemColors.ControlDark;
            ButtonBorderStyle border = ButtonBorderStyle.Solid;

            // The base control paints first, so the border is drawn on top of its output instead
            // of being painted over.
            base.WndProc(ref m);

            if (this.DropDownStyle == ComboBoxStyle.Simple && !this.Focused && m.Msg == 0xF/*WM_PAINT*/)
            {
                Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
                using (Graphics g = Graphics.FromHwnd(Handle))
                {
                    ControlPaint.DrawBorder(g, rect, color, border);
                }
            }
        }
    }
}
