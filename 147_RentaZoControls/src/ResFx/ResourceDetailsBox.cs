using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// The read-only box under a resource list that shows the selected resource's details: runs of text
	/// appended each in its own font (the box's font, normal or bold) and colour.
	/// </summary>
	public class ResourceDetailsBox : RichTextBox
	{
		public Font NormalFont => new Font(Font, FontStyle.Regular);
		public Font BoldFont => new Font(Font, FontStyle.Bold);

		public void AppendText(string text, Font font, Color color)
		{
			SelectionStart = TextLength;
			SelectionLength = 0;
			SelectionFont = font;
			SelectionColor = color;
			AppendText(text);
			SelectionFont = Font;
			SelectionColor = ForeColor;
		}
	}
}
