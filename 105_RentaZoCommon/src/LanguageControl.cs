using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Utils.Gui.CommonControls;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Common
{
	/// <summary>
	/// A drop-down list of languages (written from its callers: 147's BasicResourcePropertyForm, 183's language settings).
	/// </summary>
	public class LanguageControl : UserControl, ILanguageControl
	{
		public event SelectedLanguageChangedEventHandler SelectedLanguageChanged;

		UserControl ILanguageControl.Control => this;

		private readonly ComboBox combo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName" };

		public LanguageControl()
		{
			Height = combo.Height;
			Controls.Add(combo);
			combo.SelectedIndexChanged += (s, e) => SelectedLanguageChanged?.Invoke(this, SelectedLanguage);
		}

		public void Initialize(StringCollection langCodes)
		{
			Initialize(langCodes.Cast<string>().ToArray(), false);
		}

		public void Initialize(string[] langCodes, bool supportNeutralLang = false)
		{
			Initialize(langCodes.Select(code => new Language(code)), false, null, supportNeutralLang);
		}

		/// <summary>
		/// Offers the languages (sorted by their shown name if asked), the neutral language first if supported, and selects the given one.
		/// </summary>
		public void Initialize(IEnumerable<Language> languages, bool sort, Language selected, bool supportNeutralLang)
		{
			var list = sort ? languages.OrderBy(l => l.DisplayName).ToList() : languages.ToList();
			if (supportNeutralLang && !list.Any(l => l.Equals(Language.NeutralLanguageCode)))
				list.Insert(0, new Language(Language.NeutralLanguageCode));
			combo.Items.Clear();
			combo.Items.AddRange(list.ToArray());
			SelectedLanguage = selected;
		}

		public Language SelectedLanguage
		{
			get { return combo.SelectedItem as Language; }
			set { combo.SelectedItem = value == null ? null : combo.Items.Cast<Language>().FirstOrDefault(l => l.Equals(value)); }
		}
	}
}
