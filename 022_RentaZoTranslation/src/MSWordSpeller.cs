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
			return wordApp.CheckSpelling(word, MainDictionary: mainDictionary);
		}

		/// <summary>The suggestions for the word last checked.</summary>
		public List<string> GetSuggestions()
		{
			return wordApp.GetSpellingSuggestions(lastWord, MainDictionary: mainDictionary).Cast<Word.SpellingSuggestion>().Select(s => s.Name).ToList();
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
