using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// The editor's appearance settings, as far as their callers use them: 022's segment compare boxes call
	/// InstallOrNotMissingFont when the font set for Chinese, Japanese or Korean text is not installed;
	/// 120's Options dialog shows it as its Appearance page and hands it the refresh to run once the page is applied.
	/// </summary>
	public class TranslationAppearanceControl : ConfigPageBase2
	{
		/// <summary>Run after the page is applied, so the open editor redraws with the new settings.</summary>
		public delegate void RefreshAfterAppearanceDelegate();

		public RefreshAfterAppearanceDelegate RefreshResultsAfterAppearance { get; set; }

		private readonly ComboBox cbFontAlfa = newFontBox();
		private readonly NumericUpDown numSizeAlfa = new NumericUpDown { Minimum = 6, Maximum = 72, DecimalPlaces = 1, Increment = 0.5M, Width = 80 };
		private readonly ComboBox cbFontChinese = newFontBox();
		private readonly ComboBox cbFontJapanese = newFontBox();
		private readonly ComboBox cbFontKorean = newFontBox();

		public TranslationAppearanceControl()
		{
			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
			addRow(table, "TranslationAppearanceControl.FontAlfa", "Editor font:", cbFontAlfa);
			addRow(table, "TranslationAppearanceControl.FontSizeAlfa", "Editor font size:", numSizeAlfa);
			addRow(table, "TranslationAppearanceControl.FontChinese", "Chinese font:", cbFontChinese);
			addRow(table, "TranslationAppearanceControl.FontJapanese", "Japanese font:", cbFontJapanese);
			addRow(table, "TranslationAppearanceControl.FontKorean", "Korean font:", cbFontKorean);
			Controls.Add(table);
			foreach (Control c in new Control[] { cbFontAlfa, cbFontChinese, cbFontJapanese, cbFontKorean })
				c.TextChanged += (s, e) => setChanged();
			numSizeAlfa.ValueChanged += (s, e) => setChanged();
		}

		private static ComboBox newFontBox()
		{
			var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Width = 240 };
			foreach (var family in System.Drawing.FontFamily.Families) box.Items.Add(family.Name);
			return box;
		}

		private static void addRow(TableLayoutPanel table, string key, string defaultText, Control editor)
		{
			string text = RentaZoResourceManager.Instance.GetString(key);
			table.Controls.Add(new Label { Text = string.IsNullOrEmpty(text) ? defaultText : text, AutoSize = true, Anchor = AnchorStyles.Left });
			table.Controls.Add(editor);
		}

		protected override bool onInit()
		{
			var options = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance;
			cbFontAlfa.Text = options.EditorFontFamilyAlfa;
			numSizeAlfa.Value = Math.Max(numSizeAlfa.Minimum, Math.Min(numSizeAlfa.Maximum, (decimal)options.EditorFontSizeAlfa));
			cbFontChinese.Text = options.EditorFontFamilyChinese;
			cbFontJapanese.Text = options.EditorFontFamilyJapanese;
			cbFontKorean.Text = options.EditorFontFamilyKorean;
			return true;
		}

		protected override bool onApply()
		{
			var options = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance;
			options.EditorFontFamilyAlfa = cbFontAlfa.Text;
			options.EditorFontSizeAlfa = (float)numSizeAlfa.Value;
			options.EditorFontFamilyChinese = cbFontChinese.Text;
			options.EditorFontFamilyJapanese = cbFontJapanese.Text;
			options.EditorFontFamilyKorean = cbFontKorean.Text;
			RefreshResultsAfterAppearance?.Invoke();
			return true;
		}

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
