/*
 * An auto-correct table for one locale that maps words to corrections and also stores a
 * first-letter-capitalized variant of each pair.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections;

namespace RentaZo.Translation.Legacy
{
	public class SpellingMemory
	{
		private readonly CultureInfo cultureInfo;
		private Hashtable autoCorrect;

		public SpellingMemory(string locale)
		{
			this.cultureInfo = new CultureInfo(locale);
			this.autoCorrect = new Hashtable();
		}

		/// <summary>
		/// Null or empty arguments are ignored. The exact word is always set; the capitalized form
		/// is added only if uppercasing changes the first letter and that key is absent. Setting
		/// "teh" to "the" also adds "Teh" mapped to "The"; setting "teh" to "ten" later keeps "Teh"
		/// mapped to "The".
		/// </summary>
		public void SetAutoCorrect(string word, string correction)
		{
			if ((word == null) || (word.Length == 0) || (correction == null) || (correction.Length == 0))
			{
				return;
			}

			autoCorrect[word] = correction;

			char firstChar = Char.ToUpper(word[0], this.cultureInfo);
			if (firstChar != word[0])
			{				
				StringBuilder cap = new StringBuilder(word);
				cap[0] = firstChar;
                string capWord = cap.ToString();
                if (!autoCorrect.ContainsKey(capWord))
                {
                    char firstCharCORR = Char.ToUpper(correction[0], this.cultureInfo);
                    StringBuilder capCorrection = new StringBuilder(correction);
                    capCorrection[0] = firstCharCORR;
                    autoCorrect.Add(capWord, capCorrection.ToString());
                }
			}
		}

		/// <summary>
		/// The lookup is case-sensitive and returns null for unknown words.
		/// </summary>
		public string GetAutoCorrect(string word)
		{
			if (!autoCorrect.ContainsKey(word))
			{
				return null;
			}
			return (string)autoCorrect[word];
		}
	}
}
