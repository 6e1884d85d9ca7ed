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
		private Font normalFont, boldFont;

		public Font NormalFont => normalFont ?? (normalFont = new Font(Font, FontStyle.Regular));
		public Font BoldFont => boldFont ?? (boldFont = new Font(Font, FontStyle.Bold));

		protected override void OnFontChanged(System.EventArgs e)
		{
			disposeFonts();
			base.OnFontChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				disposeFonts();
			base.Dispose(disposing);
		}

		private void disposeFonts()
		{
			normalFont?.Dispose();
			boldFont?.Dispose();
			normalFont = boldFont = null;
		}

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
