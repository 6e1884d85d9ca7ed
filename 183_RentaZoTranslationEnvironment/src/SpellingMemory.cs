using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using RentaZo.Languages;


namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// Keeps a spelling memory for QA session in a project editor.
	/// </summary>
	public class SpellingMemory
	{
		/// <summary>
		/// Used for locale-aware upper-casing of the first letter.
		/// </summary>
		private readonly CultureInfo cultureInfo;
		private Dictionary<string, string> autoCorrect = new Dictionary<string, string>();
		private List<string> ignoreList = new List<string>();
		private HashSet<string> autoCapitalized = new HashSet<string>();
		private readonly object syncRoot = new object();
		private Language language;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="language">Language specification of the SpellingMemory.</param>
		public SpellingMemory(Language language)
		{
			this.language = language;
			try
			{
				// An unknown locale falls back to the invariant culture.
				cultureInfo = new CultureInfo(LanguageData.GetLocaleCodeFromIsoCode3Letter(language.LangCode));
			}
			catch (Exception ex)
			{
				// Exceptions that are not ArgumentException are swallowed, which leaves
				// cultureInfo null. ToUpper then uses the current culture.
				if (ex is ArgumentException)
					cultureInfo = CultureInfo.InvariantCulture;
			}
		}

		/// <summary>
		/// Adds a misspelled word and its auto corrected version to the spelling memory.
		/// </summary>
		/// <param name="word">The misspelled word.</param>
		/// <param name="correction">Its corrected version.</param>
		public void SetAutoCorrect(string word, string correction)
		{
			// A null or empty word or correction is ignored.
			if (word == null || word.Length == 0 || correction == null || correction.Length == 0)
				return;

			lock (syncRoot)
			{
				// An existing mapping for the exact word is overwritten.
				autoCorrect[word] = correction;
				autoCapitalized.Remove(word);

				char capitalFirst = char.ToUpper(word[0], cultureInfo);
				if (capitalFirst != word[0])
				{
					StringBuilder sb = new StringBuilder(word);
					sb[0] = capitalFirst;

					string capitalWord = sb.ToString();

					// The capitalized form is added automatically for sentence-initial words, but
					// it never replaces a mapping that was set explicitly.
					if (!autoCorrect.ContainsKey(capitalWord) || autoCapitalized.Contains(capitalWord))
					{
						char capitalFirstCorrection = char.ToUpper(correction[0], cultureInfo);
						StringBuilder sb2 = new StringBuilder(correction);
						sb2[0] = capitalFirstCorrection;
						autoCorrect[capitalWord] = sb2.ToString();
						autoCapitalized.Add(capitalWord);
					}
				}
			}
		}

		/// <summary>
		/// Returns the autocorrected version of a misspelled word. 
		/// Returns null if the given word is not misspelled or was not added to the spelling memory.
		/// </summary>
		/// <param name="word">Misspelled word we want the autocorrected version of.</param>
		/// <returns>Auto corrected version of the given word.</returns>
		public string GetAutoCorrect(string word)
		{
			lock (syncRoot)
			{
				// This throws on a null word, because dictionary keys cannot be null.
				return autoCorrect.ContainsKey(word) ? autoCorrect[word] : null;
			}
		}

		/// <summary>
		/// Adds a misspelled word to the ignore list.
		/// </summary>
		/// <param name="word">Misspelled word that is ignored in the rest of a QA session.</param>
		public void AddWordToIgnoreAllList(string word)
		{
			lock (syncRoot)
			{
				// Duplicates and null values are stored as given.
				ignoreList.Add(word);
			}
		}

		/// <summary>
		/// Clears the ignore list.
		/// </summary>
		public void ClearIgnoreAllList()
		{
			lock (syncRoot)
			{
				ignoreList.Clear();
			}
		}

		/// <summary>
		/// Returns the list of words ignored in the rest of QA session.
		/// </summary>
		public List<string> IgnoreAllList
		{
			get
			{
				lock (syncRoot)
				{
					// Returns a copy, so callers can enumerate it without holding the lock.
					return ignoreList.Select(w => w).ToList();
				}
			}
		}
	}
}
