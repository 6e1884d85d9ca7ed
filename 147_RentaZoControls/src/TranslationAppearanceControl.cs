using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// The editor's appearance settings, as far as their callers use them: 022's segment compare boxes call
	/// InstallOrNotMissingFont when the font set for Chinese, Japanese or Korean text is not installed.
	/// </summary>
	public static class TranslationAppearanceControl
	{
		private static readonly HashSet<string> reported = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Tells the user, once a run for each font, that the font is missing and the text shows in a substitute;
		/// fonts are not installed from here, so the user installs it or picks another in the appearance settings.
		/// </summary>
		public static void InstallOrNotMissingFont(string fontFamily)
		{
			lock (reported)
			{
				if (!reported.Add(fontFamily ?? string.Empty)) return;
			}
			string caption = RentaZoResourceManager.Instance.GetString("TranslationAppearanceControl.MissingFont.Caption");
			string text = RentaZoResourceManager.Instance.GetString("TranslationAppearanceControl.MissingFont.Text");
			MessageBox.Show(string.Format(text ?? "{0}", fontFamily), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}
}
