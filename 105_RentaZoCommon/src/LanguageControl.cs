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
			combo.SelectedIndexChanged += (s, e) => { if (!(combo.SelectedItem is string)) SelectedLanguageChanged?.Invoke(this, SelectedLanguage); };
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
			if (DefaultText != null)
				combo.Items.Add(DefaultText);
			combo.Items.AddRange(list.ToArray());
			SelectedLanguage = selected;
		}

		/// <summary>
		/// The entry offered first, for "no language" (197's ManualLookupControl: "any language"); the next Initialize offers it,
		/// and while it is chosen SelectedLanguage is null. Written from its callers.
		/// </summary>
		public string DefaultText { get; set; }

		/// <summary>
		/// Chooses the language of the given code; an empty or unknown code chooses the DefaultText entry, if offered, or nothing.
		/// Written from its callers (197's ManualLookupControl).
		/// </summary>
		public void SetSelectedLanguageFromLangCode(string langCode)
		{
			SelectedLanguage = string.IsNullOrEmpty(langCode) ? null : new Language(langCode);
			if (combo.SelectedItem == null && DefaultText != null && combo.Items.Count > 0 && combo.Items[0] is string)
				combo.SelectedIndex = 0;
		}

		/// <summary>
		/// The languages offered (written from its caller, 048's TEXControl).
		/// </summary>
		public Language[] SupportedLanguages => combo.Items.OfType<Language>().ToArray();

		public Language SelectedLanguage
		{
			get { return combo.SelectedItem as Language; }
			set { combo.SelectedItem = value == null ? null : combo.Items.Cast<Language>().FirstOrDefault(l => l.Equals(value)); }
		}
	}
}
