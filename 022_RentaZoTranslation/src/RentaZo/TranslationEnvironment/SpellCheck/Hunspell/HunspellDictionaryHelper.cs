/*
 * Builds the list of Hunspell dictionaries in a folder that suit a given language, keyed by a
 * display label and valued by a checked flag. GetAvailableDictionaries lists the folder's .aff and
 * .dic files, GetDictionariesForHunspellCode sorts those sharing the language's major Hunspell
 * code into separate .dic and .aff lists, and GetCompleteDictionaries keeps only the names that
 * have both files. AddDictionary labels each pair with its language names and asks the caller's
 * callback whether it is checked. A missing folder or a language without a Hunspell code yields an
 * empty map.
 */
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Languages;
using RentaZo.Networking.Common.SpellCheck;
using RentaZo.Networking.Common.SpellCheck.Hunspell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
    internal static class HunspellDictionaryHelper
    {
        private const string AffExtension = ".aff";
        private const string DicExtension = ".dic";
        public static Dictionary<string, bool> GetAvailableDictionaries(string dictionaryPath, Language language, string nonIsoCode, Func<string, string, bool> isDictionaryChecked)
        {
            if (!Directory.Exists(dictionaryPath))
            {
                return new Dictionary<string, bool>();
            }
            var hsCode = LanguageData.GetHunspellFromIsoCode3Letter(language.LangCode);
            if (hsCode == null)
            {
                return new Dictionary<string, bool>();
            }
            var dicList = new List<string>();
            var affList = new List<string>();
            // Names are lowercased here so that the case-sensitive EndsWith checks against the
            // lowercase extension constants still match files such as "X.DIC". GetFiles already
            // filters extensions without regard to case.
            var availableDictionaries = GetFiles(dictionaryPath, "*.*", new[] { AffExtension, DicExtension }).Select(f => Path.GetFileName(f).ToLower()).ToArray();
            GetDictionariesForHunspellCode(hsCode, availableDictionaries, dicList, affList);
            var dictionaries = GetCompleteDictionaries(nonIsoCode, isDictionaryChecked, dicList, affList);
            return dictionaries;
        }

        private static IEnumerable<string> GetFiles(string sourceDirectory, string searchPattern, string[] extensions, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return Directory.GetFiles(sourceDirectory, searchPattern, searchOption).Where(f => extensions.Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase));
        }

        private static void GetDictionariesForHunspellCode(string hsCode, string[] files, List<string> dicList, List<string> affList)
        {
            // The .dic and .aff lists are filled from the same filtered names, so a base name
            // counts as complete only if both of its files match the major language.
            var hsDicts = files.Where(file => HunspellConfigHelper.HasSameMajorLang(hsCode, file));
            foreach (var hsDict in hsDicts)
            {
                // Duplicates are skipped so that each base name appears at most once per list.
                // That keeps the labels built later unique for Dictionary.Add.
                if (hsDict.EndsWith(DicExtension) && !dicList.Contains(hsDict))
                {
                    dicList.Add(hsDict);
                }
                else if (hsDict.EndsWith(AffExtension) && !affList.Contains(hsDict))
                {
                    affList.Add(hsDict);
                }
            }
        }

        private static Dictionary<string, bool> GetCompleteDictionaries(string nonIsoCode, Func<string, string, bool> isDictionaryChecked, List<string> dicList, List<string> affList)
        {
            var dictionaries = new Dictionary<string, bool>();
            // The shorter list is iterated and each name is looked up in the other. For example,
            // dic {a.dic, b.dic} and aff {a.aff} iterate the aff list and yield only a.aff. Either
            // branch passes a full name, and AddDictionary strips the extension.
            if (dicList.Count > affList.Count)
            {
                var fs = affList.Where(filename => dicList.Contains(filename.Replace(AffExtension, DicExtension)));
                foreach (var f in fs)
                {
                    AddDictionary(dictionaries, nonIsoCode, isDictionaryChecked, f);
                }
            }
            else
            {
                var fs = dicList.Where(filename => affList.Contains(filename.Replace(DicExtension, AffExtension)));
                foreach (var f in fs)
                {
                    AddDictionary(dictionaries, nonIsoCode, isDictionaryChecked, f);
                }
            }
            return dictionaries;
        }

        private static void AddDictionary(Dictionary<string, bool> dictionaries, string nonIsoCode, Func<string, string, bool> isDictionaryChecked, string fullFilename)
        {
            var filename = Path.GetFileNameWithoutExtension(fullFilename);
            var isoCodes = LanguageData.GetIsoCodes3LetterFromHunspell(filename);
            // The label is the base name followed by its language names in brackets, joined by ",
            // ".
            var labeledFilename = $"{filename} [{GetLanguageNames(isoCodes)}]";
            // The callback receives the caller's non-ISO code and the bare base name, not the
            // label.
            dictionaries.Add(labeledFilename, isDictionaryChecked(nonIsoCode, filename));
        }

        private static string GetLanguageNames(List<string> isoCodes)
        {
            return string.Join(", ", isoCodes.Select(c => RentaZoResourceManager.Instance.GetLanguageString(c)).ToArray());
        }
    }
}
