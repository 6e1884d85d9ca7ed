using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// The filter above a resource list: a text the resource names must contain and, as the resource
	/// type has them, one language or a source and a target language ("any" = the empty first entry).
	/// Raises NameOrLanguageChanged on every change.
	/// </summary>
	[RentaZo.Utils.Gui.NonLocalized]
	public class NameLangFilterControl : UserControl
	{
		private readonly TextBox tbName = new TextBox { Width = 160 };
		private readonly ComboBox cbLanguage = newCombo();
		private readonly ComboBox cbSource = newCombo();
		private readonly ComboBox cbTarget = newCombo();
		private LanguageMode languageMode;

		public event EventHandler NameOrLanguageChanged;

		public NameLangFilterControl()
		{
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = false };
			panel.Controls.AddRange(new Control[] { tbName, cbLanguage, cbSource, cbTarget });
			Controls.Add(panel);
			tbName.TextChanged += onChanged;
			foreach (var cb in new[] { cbLanguage, cbSource, cbTarget })
			{
				fill(cb, Language.Languages);
				cb.SelectedIndexChanged += onChanged;
			}
			LanguageMode = LanguageMode.None;
		}

		private static ComboBox newCombo() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };

		public LanguageMode LanguageMode
		{
			get { return languageMode; }
			set
			{
				languageMode = value;
				cbLanguage.Visible = value == LanguageMode.Single;
				cbSource.Visible = cbTarget.Visible = value == LanguageMode.LanguagePair;
			}
		}

		/// <summary>The text the names are filtered with.</summary>
		public string NameDesc => tbName.Text;

		public Language Language
		{
			get { return cbLanguage.SelectedItem as Language; }
			set { select(cbLanguage, value); }
		}

		public Language SourceLanguage
		{
			get { return cbSource.SelectedItem as Language; }
			set { select(cbSource, value); }
		}

		public Language TargetLanguage
		{
			get { return cbTarget.SelectedItem as Language; }
			set { select(cbTarget, value); }
		}

		/// <summary>Only these languages can be chosen (a server's defaults): no "any" entry.</summary>
		public void ForceLanguages(List<string> sourceLangCodes, List<string> targetLangCodes)
		{
			fill(cbSource, Language.GetLanguages(sourceLangCodes), false);
			fill(cbTarget, Language.GetLanguages(targetLangCodes), false);
			fill(cbLanguage, Language.GetLanguages(sourceLangCodes.Union(targetLangCodes)), false);
		}

		/// <summary>Only the project's languages can be chosen: its source and targets for one language, else each side its own.</summary>
		public void RestrictToProjectLanguages(Language sourceLanguage, List<Language> targetLanguages)
		{
			fill(cbLanguage, new[] { sourceLanguage }.Concat(targetLanguages));
			fill(cbSource, new[] { sourceLanguage });
			fill(cbTarget, targetLanguages);
		}

		private void fill(ComboBox cb, IEnumerable<Language> languages, bool withAny = true)
		{
			var selected = cb.SelectedItem as Language;
			cb.BeginUpdate();
			cb.Items.Clear();
			if (withAny) cb.Items.Add(string.Empty);
			foreach (var lang in languages.Distinct())
				cb.Items.Add(lang);
			cb.EndUpdate();
			select(cb, selected);
		}

		private static void select(ComboBox cb, Language language)
		{
			int ix = language == null ? -1 : cb.Items.IndexOf(language);
			cb.SelectedIndex = ix >= 0 ? ix : (cb.Items.Count > 0 ? 0 : -1);
		}

		private void onChanged(object sender, EventArgs e)
		{
			NameOrLanguageChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
