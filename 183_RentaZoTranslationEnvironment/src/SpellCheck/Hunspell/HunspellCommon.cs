/*
 * Lists the Hunspell dictionaries in a folder that suit a language, each paired with a selected
 * flag. The language's three-letter code is mapped to a Hunspell code, the lower-cased .dic and
 * .aff file names whose first two letters match it are collected, and only base names that have
 * both files are kept. Each one maps "name [language names]" to the result of
 * isDictionaryChecked(nonIsoCode, name). A missing folder, or a language with no Hunspell code,
 * gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RentaZo.Common;
using Bridarix.Utils;
using LanguageData = RentaZo.Languages.LanguageData;
using Bridarix.Utils.Application;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
	public class HunspellCommon
	{
		public static Dictionary<string, bool> GetAvailableDictionaries(
			string dictionaryPath,
			Language language,
			string nonIsoCode,
			Func<string, string, bool> isDictionaryChecked)
		{
			if (!Directory.Exists(dictionaryPath))
			{
				return new Dictionary<string, bool>();
			}

			// create hunspell code
			// note that hunspell 'no' means both 'nb' and 'nn'
			string hsCode = LanguageData.GetHunspellFromIsoCode3Letter(language.LangCode);
			if (hsCode == null)
			{
				// no Hunspell equivalent
				return new Dictionary<string, bool>();
			}

			List<string> dicList = new List<string>();
			List<string> affList = new List<string>();

			// Extensions are matched ignoring case and the names are then lower-cased, so the
			// EndsWith and Replace calls below always see ".dic" and ".aff" in lower case.
			string[] files = getFiles(dictionaryPath, "*.*", new string[] { ".aff", ".dic" }, SearchOption.TopDirectoryOnly)
				.Select(f => Path.GetFileName(f).ToLower())
				.ToArray();

			getDictionariesForHunspellCode(hsCode, files, dicList, affList);

			return getCompleteDictionaries(nonIsoCode, isDictionaryChecked, dicList, affList);
		}

		private static Dictionary<string, bool> getCompleteDictionaries(
			string nonIsoCode,
			Func<string, string, bool> isDictionaryChecked,
			List<string> dicList,
			List<string> affList)
		{
			var dictionaries = new Dictionary<string, bool>();

			// find complete dictionaries
			if (dicList.Count > affList.Count)
			{
				foreach (string file in affList)
				{
					if (dicList.Contains(file.Replace(".aff", ".dic")))
					{
						string name = Path.GetFileNameWithoutExtension(file);
						var locales = LanguageData.GetIsoCodes3LetterFromHunspell(name);
						var languageNames = getLanguageNames(locales);
						var dictionaryName = string.Format("{0} [{1}]", name, languageNames);
						dictionaries.Add(dictionaryName, isDictionaryChecked(nonIsoCode, name));
					}
				}
			}
			else
			{
				foreach (string file in dicList)
				{
					if (affList.Contains(file.Replace(".dic", ".aff")))
					{
						string name = Path.GetFileNameWithoutExtension(file);
						var locales = LanguageData.GetIsoCodes3LetterFromHunspell(name);
						var languageNames = getLanguageNames(locales);
						var dictionaryName = string.Format("{0} [{1}]", name, languageNames);
						dictionaries.Add(dictionaryName, isDictionaryChecked(nonIsoCode, name));
					}
				}
			}

			return dictionaries;
		}

		private static void getDictionariesForHunspellCode(string hsCode, string[] files, List<string> dicList, List<string> affList)
		{
			foreach (string file in files)
			{
				// Only the first two letters are compared, so a code beginning "en" accepts every
				// file beginning "en", and "no" also accepts files beginning "nb" or "nn".
				if (file.Substring(0, 2) == hsCode.Substring(0, 2) ||
				    (hsCode.Substring(0, 2) == "no" && (file.Substring(0, 2) == "nb" || file.Substring(0, 2) == "nn")))
				{
					if (file.EndsWith(".dic") && !dicList.Contains(file))
					{
						dicList.Add(file);
					}
					else if (file.EndsWith(".aff") && !affList.Contains(file))
					{
						affList.Add(file);
					}
				}
			}
		}

		private static IEnumerable<string> getFiles(string sourceDirectory, string searchPattern, string[] extensions, SearchOption searchOption = SearchOption.TopDirectoryOnly)
		{
			return Directory
				.GetFiles(sourceDirectory, searchPattern, searchOption)
				.Where(f => extensions.Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase));
		}

		private static string getLanguageNames(List<string> isoCodes)
		{
			return string.Join(", ", isoCodes.Select(c => ((ResourceMgr)RentaZoResourceManager.Instance).GetLanguageString(c)).ToArray());
		}
	}
}
