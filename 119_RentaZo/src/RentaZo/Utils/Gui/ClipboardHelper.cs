using System.Text;
using System.Windows.Forms;

namespace RentaZo.Utils.Gui
{
	/// <summary>
	/// Puts an HTML fragment and its plain text on the clipboard together.
	/// </summary>
	public static class ClipboardHelper
	{
		private const string header = "Version:0.9\r\nStartHTML:{0:D10}\r\nEndHTML:{1:D10}\r\nStartFragment:{2:D10}\r\nEndFragment:{3:D10}\r\n";
		private const string start = "<html><body><!--StartFragment-->";
		private const string end = "<!--EndFragment--></body></html>";

		public static void CopyToClipboard(string html, string plainText)
		{
			DataObject data = new DataObject();
			data.SetData(DataFormats.Html, toClipboardFormat(html));
			data.SetData(DataFormats.UnicodeText, plainText);
			Clipboard.SetDataObject(data, true);
		}

		// The CF_HTML header gives byte offsets (UTF-8) of the document and of the fragment.
		private static string toClipboardFormat(string html)
		{
			int headerLength = string.Format(header, 0, 0, 0, 0).Length;
			int fragmentStart = headerLength + Encoding.UTF8.GetByteCount(start);
			int fragmentEnd = fragmentStart + Encoding.UTF8.GetByteCount(html);
			int documentEnd = fragmentEnd + Encoding.UTF8.GetByteCount(end);
			return string.Format(header, headerLength, documentEnd, fragmentStart, fragmentEnd) + start + html + end;
		}
	}
}
