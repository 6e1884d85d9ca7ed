using System;
using System.Collections.Generic;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.Languages;

namespace RentaZo.Controls
{
	/// <summary>
	/// Graphics providers for the grids' rows, one cached per language pair and target, built from the editor
	/// options (fonts, sizes, non-printable and inline tag display). Written from its callers: the options change,
	/// the callers reset the providers and signal the change, and the grids ask for new ones.
	/// </summary>
	public static class TheGridGraphicsProvider
	{
		public enum Targets
		{
			nothing, Grid, Gui, Source, SourceBox, SourceGrid, RegularTarget, NonTranslatable, TranslationGrid,
			TranslationResults, Concordance, SegmentCompareForm, DocumentProofing, ReferenceDoc, Visual
		}

		public delegate void GridGraphicsChangedHandler();

		public static event GridGraphicsChangedHandler GridGraphicsChanged;

		private static readonly Dictionary<string, EditBoxGraphicsProvider> providers = new Dictionary<string, EditBoxGraphicsProvider>();

		public static IGraphicsProvider GetProvider(Language lang, Language otherLang, Targets target)
		{
			string code = lang?.LangCode ?? string.Empty;
			string key = code + "|" + otherLang?.LangCode + "|" + target;
			lock (providers)
			{
				if (!providers.TryGetValue(key, out EditBoxGraphicsProvider provider))
				{
					EditboxOptions eo = EditboxOptions.Instance;
					string cjkCode = LanguageData.IsCCJK(code) ? code : otherLang?.LangCode ?? string.Empty;
					string cjkFace = LanguageData.IsJapanese(cjkCode) ? eo.EditorFontFamilyJapanese
						: LanguageData.IsKorean(cjkCode) ? eo.EditorFontFamilyKorean : eo.EditorFontFamilyChinese;
					bool ccjk = LanguageData.IsCCJK(code);
					float size = target == Targets.TranslationResults ? (ccjk ? eo.ResultsFontSizeCcjk : eo.ResultsFontSizeAlfa)
						: target == Targets.SegmentCompareForm ? (ccjk ? eo.CompareFontSizeCcjk : eo.CompareFontSizeAlfa)
						: (ccjk ? eo.EditorFontSizeCcjk : eo.EditorFontSizeAlfa);
					provider = new EditBoxGraphicsProvider(eo.LangCodeToFont(code), cjkFace, size, eo.ShowNonPrintingCharacters, eo.InlineTagShowState);
					providers[key] = provider;
				}
				return provider;
			}
		}

		/// <summary>Drops the cached providers, so the next GetProvider builds them from the current options.</summary>
		public static void ResetAllProviders()
		{
			lock (providers)
				providers.Clear();
		}

		public static void SignalChange()
		{
			GridGraphicsChanged?.Invoke();
		}
	}
}
