using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.TBAddin;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// The dialog that edits one termbase entry (in no part: written from its callers, the translation grid's and
	/// the hit list's "edit entry" and "add term" commands). It shows the terms of the entry's source and target
	/// language, one a line; OK stores them (terms kept by text keep their details, new ones take the termbase's
	/// defaults for the language) through ProjectTBManager, or for a TaaS hit through the TaaS plug-in, and closes
	/// with DialogResult.OK.
	/// </summary>
	public class EditTBEntryForm : Form
	{
		private readonly TextBox txtSource = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 80 };
		private readonly TextBox txtTarget = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 80 };
		private readonly Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom };
		private TBEntry entry;
		private TBProjectInfo projectInfo;
		private List<LanguageSettings> languageDefaults;
		private string srcLang, trgLang;
		private int taasEntryId;

		private EditTBEntryForm(string srcLang, string trgLang, string[] srcTerms, string[] trgTerms)
		{
			this.srcLang = srcLang;
			this.trgLang = trgLang;
			Text = RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.Title");
			txtSource.Lines = srcTerms;
			txtTarget.Lines = trgTerms;
			btnOK.Click += (s, e) => commit();
			Controls.Add(btnOK);
			Controls.Add(txtTarget);
			Controls.Add(txtSource);
			AcceptButton = btnOK;
		}

		public static EditTBEntryForm CreateForEdit(TBEntry entry, string text1, string text2, string srcLang, string trgLang,
			TBProjectInfo projectInfo, List<LanguageSettings> languageDefaults = null, string docSrcLangCode = null, string docTrgLangCode = null)
		{
			string src = entry.Languages.GetNearestContained(srcLang) ?? docSrcLangCode ?? srcLang;
			string trg = entry.Languages.GetNearestContained(trgLang) ?? docTrgLangCode ?? trgLang;
			var form = new EditTBEntryForm(src, trg, termsOf(entry, src), termsOf(entry, trg))
				{ entry = entry.Clone(), projectInfo = projectInfo, languageDefaults = languageDefaults ?? projectInfo.GlobalInfo.LanguageNewDefaultOptions };
			form.txtSource.ReadOnly = form.txtTarget.ReadOnly = projectInfo.GlobalInfo.ReadOnly;
			form.btnOK.Enabled = !projectInfo.GlobalInfo.ReadOnly;
			form.selectTerm(form.txtSource, text1);
			form.selectTerm(form.txtTarget, text2);
			return form;
		}

		/// <summary>Edits the entry with the selected source and target text added as alternatives.</summary>
		public static EditTBEntryForm CreateForAddTerm(TBEntry entry, string sourceText, string targetText, TBProjectInfo projectInfo, LanguagePair languagePair)
		{
			EditTBEntryForm form = CreateForEdit(entry, null, null, languagePair.Source.LangCode, languagePair.Target.LangCode, projectInfo);
			form.addLine(form.txtSource, sourceText);
			form.addLine(form.txtTarget, targetText);
			return form;
		}

		/// <summary>A TaaS entry, from the XML the plug-in gives with the hit (the entry's id and its mtbx items).</summary>
		public static EditTBEntryForm CreateForTaasEdit(string xml, string srcLangCode, string trgLangCode)
		{
			XElement root = XElement.Parse(xml);
			string[] values(string lang) => root.Descendants().Where(e => e.Name.LocalName == "item" && (string)e.Attribute("lang") == lang)
				.SelectMany(e => e.Elements().Where(v => v.Name.LocalName == "value")).Select(v => v.Value).ToArray();
			var form = new EditTBEntryForm(srcLangCode, trgLangCode, values(srcLangCode), values(trgLangCode));
			form.taasEntryId = int.Parse((string)root.Attribute("id"));
			return form;
		}

		private static string[] termsOf(TBEntry entry, string lang) =>
			entry.Languages.ContainsStrict(lang) ? entry.Languages[lang].Terms.Select(t => t.Text).ToArray() : new string[0];

		private void selectTerm(TextBox box, string term)
		{
			int pos = string.IsNullOrEmpty(term) ? -1 : box.Text.IndexOf(term, StringComparison.Ordinal);
			if (pos >= 0)
				box.Select(pos, term.Length);
		}

		private void addLine(TextBox box, string text)
		{
			if (!string.IsNullOrEmpty(text) && !box.Lines.Contains(text))
				box.Lines = box.Lines.Concat(new[] { text }).ToArray();
		}

		private static string[] termLines(TextBox box) =>
			box.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).Distinct().ToArray();

		private void commit()
		{
			if (entry == null)
			{
				var terms = new Dictionary<string, string[]> { { srcLang, termLines(txtSource) }, { trgLang, termLines(txtTarget) } };
				// Waited for off the UI thread's context, so the plug-in's continuations cannot wait for this thread.
				Task.Run(() => TBAddinManager.Instance.UpdateEntryInTaas(taasEntryId, terms)).Wait();
			}
			else
			{
				setTerms(srcLang, termLines(txtSource));
				setTerms(trgLang, termLines(txtTarget));
				ProjectTBManager.Instance.UpdateEntry(entry, projectInfo);
			}
			DialogResult = DialogResult.OK;
		}

		private void setTerms(string lang, string[] texts)
		{
			if (!entry.Languages.ContainsStrict(lang))
				entry.Languages.Add(new TBItem(lang));
			List<TBTerm> terms = entry.Languages[lang].Terms;
			LanguageSettings defaults = languageDefaults?.FirstOrDefault(s => s.languageID == lang);
			List<TBTerm> kept = texts.Select(text => terms.FirstOrDefault(t => t.Text == text) ?? newTerm(text, defaults)).ToList();
			terms.Clear();
			terms.AddRange(kept);
		}

		private static TBTerm newTerm(string text, LanguageSettings defaults)
		{
			var term = new TBTerm(text);
			if (defaults != null)
			{
				term.CaseSense = defaults.CaseSensitivity;
				term.PartialMatch = defaults.PrefixMatching;
			}
			return term;
		}
	}
}
