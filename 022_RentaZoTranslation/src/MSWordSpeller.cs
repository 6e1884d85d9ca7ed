using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using RentaZo.Common.Interfaces;
using RentaZo.Languages;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.Translation
{
	/// <summary>
	/// Spell checking through the word processor's dictionaries (Office automation). Where the word
	/// processor is not installed, Initialize answers WordApiError. Written from its callers (the
	/// spelling controller, the spell checking manager, the translation view).
	/// </summary>
	public class MSWordSpeller : ISpeller
	{
		private Word.ApplicationClass wordApp;
		private Word.Dictionary mainDictionary;
		private string lastWord;
		private int maxSuggestions;

		public bool IsMsWordInitialized => wordApp != null;

		public string OfficeVersion => wordApp?.Version ?? string.Empty;

		public InitResult Initialize(string lang)
		{
			try
			{
				wordApp ??= new Word.ApplicationClass();
			}
			catch (COMException)
			{
				return InitResult.WordApiError;
			}
			int lcid = System.Convert.ToInt32(LanguageData.GetCompleteLanguageData(lang)?.CultureID, 16); // hexadecimal, as LanguageData reads it
			mainDictionary = wordApp.Languages.Cast<Word.Language>().FirstOrDefault(l => (int)l.ID == lcid)?.ActiveSpellingDictionary;
			return mainDictionary == null ? InitResult.WordNoDictionary : InitResult.Success;
		}

		public bool CheckNextWord(string word)
		{
			lastWord = word;
			maxSuggestions = int.MaxValue;
			return wordApp.CheckSpelling(word, MainDictionary: mainDictionary);
		}

		/// <summary>
		/// The offset, in the text last checked in dialog mode, of its first misspelt word; -1 if
		/// every word was correct.
		/// </summary>
		public int SpellingErrorPos { get; private set; } = -1;

		/// <summary>
		/// Checks a batch of words, one a line (the spelling dialog's batch), and stops at the first
		/// misspelt one, whose offset SpellingErrorPos gives. True if all are correct.
		/// </summary>
		public bool CheckNextWordInDialogMode(string text)
		{
			SpellingErrorPos = -1;
			int pos = 0;
			while (pos < text.Length)
			{
				int end = text.IndexOfAny(new[] { '\r', '\n' }, pos);
				if (end < 0)
					end = text.Length;
				if (end > pos && !CheckNextWord(text.Substring(pos, end - pos)))
				{
					SpellingErrorPos = pos;
					return false;
				}
				pos = end + 1;
			}
			return true;
		}

		/// <summary>
		/// Checks one word and keeps at most maxSuggestions suggestions for it (GetSuggestions gives
		/// them). True if the word is correct.
		/// </summary>
		public bool CheckNextWordFillSuggestions(string word, int maxSuggestions)
		{
			bool correct = CheckNextWord(word);
			this.maxSuggestions = maxSuggestions;
			return correct;
		}

		/// <summary>The suggestions for the word last checked.</summary>
		public List<string> GetSuggestions()
		{
			return wordApp.GetSpellingSuggestions(lastWord, MainDictionary: mainDictionary).Cast<Word.SpellingSuggestion>().Select(s => s.Name).Take(maxSuggestions).ToList();
		}

		public void UnInitialize(bool disposing)
		{
			try
			{
				wordApp?.Quit(false, null, null);
			}
			catch (COMException)
			{
			}
			wordApp = null;
		}
	}
}
