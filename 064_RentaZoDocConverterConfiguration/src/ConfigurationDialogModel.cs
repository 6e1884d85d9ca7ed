/*
 * Holds the import tasks, the config wrapper and the combined language codes that the
 * configuration dialog works on. The constructor copies the given tasks and builds a ConfigWrapper
 * from the server URL and the tasks' predefined remote config GUIDs. It also merges every task's
 * possible and chosen target language codes into one list without duplicates. GetLanguageList
 * turns that list into new view models on each call.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RentaZo.DocConverterConfiguration
{
	public class ConfigurationDialogModel
	{
		public ConfigWrapper ConfigWrapper;

		public List<ImportTask> ImportTasks = new List<ImportTask>();

		public bool IsDocumentRemovalEnabled;

		/// <summary>
		/// Union of all tasks' language codes in first-seen order; it is set only in the
		/// constructor.
		/// </summary>
		private readonly List<string> allLanguageCodes;

		public ConfigurationDialogModel(IEnumerable<ImportTask> importTasks, string serverUrl, bool isDocumentRemovalEnabled)
		{
			ConfigWrapper = new ConfigWrapper(serverUrl, ConfigWrapperHelper.GetPreDefinedRemoteConfigGuids(serverUrl, importTasks));
			allLanguageCodes = new List<string>();
			foreach (ImportTask importTask in importTasks)
			{
				ImportTasks.Add(importTask);
				ImportOptions importOptions = importTask.ImportOptions;
				// Possible codes are merged before chosen ones, task by task; e.g. tasks with
				// possible [de, fr] and chosen [fr, it] give de, fr, it.
				if (importTask.ImportOptions.PossibleTargetLangs != null)
				{
					foreach (string item in importOptions.PossibleTargetLangs)
					{
						if (!allLanguageCodes.Contains(item))
						{
							allLanguageCodes.Add(item);
						}
					}
				}
				if (importTask.ImportOptions.TargetLangCodes != null)
				{
					foreach (string targetLangCode in importOptions.TargetLangCodes)
					{
						if (!allLanguageCodes.Contains(targetLangCode))
						{
							allLanguageCodes.Add(targetLangCode);
						}
					}
				}
			}
			IsDocumentRemovalEnabled = isDocumentRemovalEnabled;
		}

		public void RemoveSelectedImportTask(ImportTask toRemove)
		{
			ImportTasks.Remove(toRemove);
		}

		public ObservableCollection<LanguageItemViewModel> GetLanguageList(bool forGroup = false)
		{
			ObservableCollection<LanguageItemViewModel> observableCollection = new ObservableCollection<LanguageItemViewModel>();
			if (allLanguageCodes != null)
			{
				foreach (string allLanguageCode in allLanguageCodes)
				{
					// Each call builds new items, so edits to one returned collection do not show
					// up in another.
					observableCollection.Add(new LanguageItemViewModel(new LanguageItemModel(allLanguageCode, includeAllLanguagesItem: false, forGroup)));
				}
				return observableCollection;
			}
			return observableCollection;
		}
	}
}
