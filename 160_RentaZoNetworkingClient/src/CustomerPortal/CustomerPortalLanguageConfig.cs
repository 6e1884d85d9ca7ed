/*
 * Keeps which target languages a portal offers for each source language, where a null target list
 * for a source means every supported target except that source itself. The two list setters diff
 * old and new lists in setSupportedLanguages and patch only the changed entries, so explicit
 * per-source lists stay in step with the global target list. A per-source selection is stored as
 * null again whenever it equals the full possible set. ToDto builds the shared DTO from the map
 * and the target list.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.CustomerPortal;

namespace RentaZo.Networking.Client.CustomerPortal
{
	public class CustomerPortalLanguageConfig
	{
		/// <summary>
		/// Maps each source language to its offered targets; a null value stands for all possible
		/// targets, and an empty list for none.
		/// </summary>
		private Dictionary<string, List<string>> supportedLanguagePairs;
		private List<string> supportedTargetLanguages;

		public CustomerPortalLanguageConfig(Dictionary<string, List<string>> supportedLanguagePairs, List<string> supportedTargetLanguages)
		{
			this.supportedLanguagePairs = supportedLanguagePairs;
			this.supportedTargetLanguages = supportedTargetLanguages;
		}

		public CustomerPortalLanguageConfig(Common.CustomerPortal.CustomerPortalLanguageConfig languageConfig)
		{
			// ToDictionary throws on duplicate source languages; a null TargetLanguages stays null
			// and so keeps the all-targets meaning.
			supportedLanguagePairs = languageConfig.SupportedLanguagePairs.ToDictionary(
				langPair => langPair.SourceLanguage,
				langPair => langPair.TargetLanguages?.ToList()
			);
			supportedTargetLanguages = languageConfig.SupportedTargetLanguages.ToList();
		}

		public List<string> SupportedSourceLanguages
		{
			get => supportedLanguagePairs.Keys.ToList();
			// Removed sources lose their entry, and added sources get null, so they start out
			// offering every possible target.
			set
			{
				setSupportedLanguages(
					supportedLanguagePairs.Keys.ToList(),
					value,
					deletedSourceLanguages =>
					{
						foreach (var deletedLanguage in deletedSourceLanguages)
						{
							supportedLanguagePairs.Remove(deletedLanguage);
						}
					},
					newSourceLanguages =>
					{
						foreach (var newLanguage in newSourceLanguages)
						{
							supportedLanguagePairs.Add(newLanguage, null);
						}
					});
			}
		}

		public List<string> SupportedTargetLanguages
		{
			get => supportedTargetLanguages.ToList();
			set
			{
				// Only explicit lists are patched, since null lists follow
				// supportedTargetLanguages on their own; the field is replaced only when something
				// was added or removed.
				if (setSupportedLanguages(
				supportedTargetLanguages,
				value,
				deletedTargetLanguages =>
				{
					foreach (var langPair in supportedLanguagePairs)
					{
						langPair.Value?.RemoveAll(language => deletedTargetLanguages.Contains(language));
					}
				},
				newTargetLanguages =>
				{
					foreach (var langPair in supportedLanguagePairs)
					{
						// A new target is never added to its own source's list: adding fr appends
						// it to en's list but not to fr's.
						langPair.Value?.AddRange(newTargetLanguages.Where(language => language != langPair.Key));
					}
				}))
				{
					supportedTargetLanguages = value.ToList();
				}
			}
		}

		/// <summary>
		/// Works on set differences, so order and duplicates are ignored; it returns false without
		/// calling either callback when nothing changed, and it runs deletions before additions.
		/// </summary>
		private bool setSupportedLanguages(List<string> currentValue, List<string> newValue, System.Action<HashSet<string>> dealWithDeleted, System.Action<HashSet<string>> dealWithNew)
		{
			var deletedSourceLanguages = currentValue.Except(newValue).ToHashSet();
			var newSourceLanguages = newValue.Except(currentValue).ToHashSet();

			if (deletedSourceLanguages.Count == 0 && newSourceLanguages.Count == 0)
			{
				return false;
			}

			if (deletedSourceLanguages.Count > 0)
			{
				dealWithDeleted(deletedSourceLanguages);
			}

			if (newSourceLanguages.Count > 0)
			{
				dealWithNew(newSourceLanguages);
			}

			return true;
		}

		public List<string> GetSupportedTargetLanguagesForSourceLanguage(string sourceLanguage)
		{
			List<string> supportedTargets = null;
			// The indexer throws KeyNotFoundException for a source not in the map; a null entry
			// falls through to the full possible list.
			var supportedTargetsForSource = supportedLanguagePairs[sourceLanguage];
			if (supportedTargetsForSource != null)
			{
				supportedTargets = supportedTargetsForSource.ToList();
			}

			return supportedTargets ?? GetAllPossibleSupportedTargetLanguagesForSource(sourceLanguage);
		}

		public void SetSupportedTargetLanguagesForSourceLanguage(string sourceLanguage, List<string> supportedTargets)
		{
			// With targets en, de, fr and source en, passing fr, de matches the sorted possible
			// list de, fr and is stored as null.
			supportedLanguagePairs[sourceLanguage] = isLanguageCollectionAllPossibleSupportedForSource(sourceLanguage, supportedTargets) ? null : supportedTargets.ToList();
		}

		private bool isLanguageCollectionAllPossibleSupportedForSource(string source, List<string> collection)
		{
			// The comparison ignores order, but a repeated language makes the sequences differ.
			return collection.OrderBy(lang => lang).SequenceEqual(GetAllPossibleSupportedTargetLanguagesForSource(source).OrderBy(lang => lang));
		}

		public List<string> GetAllPossibleSupportedTargetLanguagesForSource(string source)
		{
			return supportedTargetLanguages.Where(l => l != source).ToList();
		}

		public Common.CustomerPortal.CustomerPortalLanguageConfig ToDto()
		{
			return new Common.CustomerPortal.CustomerPortalLanguageConfig(supportedLanguagePairs, supportedTargetLanguages);
		}

		public string GetSourceLanguageWithNoTargetLanguages()
		{
			// Returns null when no source has an explicit empty list, because FirstOrDefault then
			// yields a default pair.
			return supportedLanguagePairs.Where(kvp => kvp.Value != null && kvp.Value.Count == 0).FirstOrDefault().Key;
		}
	}
}
