using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;

namespace RentaZo.Controls.CommonControls
{
	/// <summary>
	/// A message box that also names the resource (its path or URL), lists the items concerned and adds a
	/// details text; it takes and answers with WPF's button, image and result kinds as its callers use them.
	/// </summary>
	public static class ExtendedDialog
	{
		public static MessageBoxResult Show(IWin32Window owner, string text, string caption, string resourcePath,
			IEnumerable<SuspiciousCPServiceDisplayHelper> items, string details,
			MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
		{
			var message = new System.Text.StringBuilder(text);
			if (!string.IsNullOrEmpty(resourcePath))
				message.Append("\r\n\r\n").Append(resourcePath);
			if (items != null)
			{
				message.Append("\r\n");
				foreach (var item in items)
					message.Append("\r\n  * ").Append(item);
			}
			if (!string.IsNullOrEmpty(details))
				message.Append("\r\n\r\n").Append(details);

			var formsButtons = buttons == MessageBoxButton.OKCancel ? MessageBoxButtons.OKCancel
				: buttons == MessageBoxButton.YesNo ? MessageBoxButtons.YesNo
				: buttons == MessageBoxButton.YesNoCancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.OK;
			// WPF's image values are the Win32 icon flags that Windows Forms' icons also use.
			var icon = (MessageBoxIcon)(int)image;
			// The default button is the given result's button where the box has one, else the first.
			var defaultButton = defaultResult == MessageBoxResult.No || (defaultResult == MessageBoxResult.Cancel && buttons == MessageBoxButton.OKCancel)
				? MessageBoxDefaultButton.Button2
				: defaultResult == MessageBoxResult.Cancel && buttons == MessageBoxButton.YesNoCancel ? MessageBoxDefaultButton.Button3 : MessageBoxDefaultButton.Button1;

			switch (MessageBox.Show(owner, message.ToString(), caption, formsButtons, icon, defaultButton))
			{
				case DialogResult.OK: return MessageBoxResult.OK;
				case DialogResult.Yes: return MessageBoxResult.Yes;
				case DialogResult.No: return MessageBoxResult.No;
				case DialogResult.Cancel: return MessageBoxResult.Cancel;
				default: return defaultResult;
			}
		}
	}
}
