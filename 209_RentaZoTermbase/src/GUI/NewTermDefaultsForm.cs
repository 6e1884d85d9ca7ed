using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Sets, per language of a term base, the case sensitivity and prefix matching that its new terms get (held by no
	/// part; written from its caller, TBCreateForm). A language left at the terms' own defaults (near case matching,
	/// half prefix matching, as a new term has them) is not listed in NonDefaultLanguageSettings.
	/// </summary>
	public class NewTermDefaultsForm : Form
	{
		private const TBCaseSense DefaultCaseSense = TBCaseSense.Near;
		private const TBPartialMatch DefaultPrefixMatching = TBPartialMatch.Half;
		private readonly List<(string langCode, ComboBox caseSense, ComboBox prefixMatching)> rows = new List<(string, ComboBox, ComboBox)>();

		public NewTermDefaultsForm(List<Language> languages, List<LanguageSettings> languageSettings)
		{
			TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 3, AutoScroll = true };
			foreach (Language language in languages)
			{
				LanguageSettings settings = languageSettings?.Find(s => s.languageID == language.LangCode);
				// The lists follow the enums' order (Strict, Near, Insensitive; Any, Half, Exact), as in the entry form.
				ComboBox caseSense = combo("TermBase.MetaValue.Strict", "TermBase.MetaValue.Near", "TermBase.MetaValue.Insensitive");
				ComboBox prefixMatching = combo("TermBase.MetaValue.Any", "TermBase.MetaValue.Half", "TermBase.MetaValue.Exact");
				caseSense.SelectedIndex = (int)(settings?.CaseSensitivity ?? DefaultCaseSense);
				prefixMatching.SelectedIndex = (int)(settings == null || settings.PrefixMatching == TBPartialMatch.Custom ? DefaultPrefixMatching : settings.PrefixMatching);
				table.Controls.Add(new Label { Text = language.DisplayName, AutoSize = true, Anchor = AnchorStyles.Left }, 0, rows.Count);
				table.Controls.Add(caseSense, 1, rows.Count);
				table.Controls.Add(prefixMatching, 2, rows.Count);
				rows.Add((language.LangCode, caseSense, prefixMatching));
			}
			DialogButtons.Add(this, table);
			Name = "NewTermDefaultsForm";
			Text = "New term defaults";
			ClientSize = new System.Drawing.Size(520, 300);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public List<LanguageSettings> NonDefaultLanguageSettings
		{
			get
			{
				return rows.Select(r => new LanguageSettings(r.langCode, (TBCaseSense)r.caseSense.SelectedIndex, (TBPartialMatch)r.prefixMatching.SelectedIndex))
					.Where(s => s.CaseSensitivity != DefaultCaseSense || s.PrefixMatching != DefaultPrefixMatching).ToList();
			}
		}

		private static ComboBox combo(params string[] itemIds)
		{
			ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
			cb.Items.AddRange(itemIds.Select(id => (object)RentaZoResourceManager.Instance.GetTrickyString(id, null)).ToArray());
			return cb;
		}
	}
}
