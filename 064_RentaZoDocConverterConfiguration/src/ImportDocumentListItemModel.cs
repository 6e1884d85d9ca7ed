/*
 * Models one row of the import document list: either a task row wrapping an ImportTask, or a
 * folder or file-type group row built from a name alone. For a task row the constructor reads
 * names and language lists from the task's import options, derives Action from the translation
 * aspect, and works out which of import-as-new, reimport and update are offered.
 * ChangeImportAction and ChangeTargetLanguagesForNode write later choices back into the same
 * import options. Group rows have no ImportTask and a null target list, so members that read
 * either hit null on them, apart from TargetLanguages.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterConfiguration
{
	public class ImportDocumentListItemModel
	{
		public readonly ImportTask ImportTask;
		private bool firstTimeInit;

		public enum ImportAction
		{
			ImportAsNew,
			Reimport,
			Update,
			/// <summary>
			/// Default for new rows and the value group rows keep; choosing it leaves the
			/// translation aspect unchanged.
			/// </summary>
			Various,
			NotInitialized,
			// 158's corpus import: a reference file is only imported
			Import
		}

		public List<string> PossibleLanguageList { get; private set; } = new List<string>();


		public List<string> ReimportLanguageList { get; private set; } = new List<string>();


		public List<string> UpdateLanguageList { get; private set; } = new List<string>();



		/// <summary>
		/// Null for group rows; for task rows it may be replaced by the reimport or project
		/// language list and is then assigned to TargetLangCodes.
		/// </summary>
		List<string> targetLanguageList = new List<string>();

		public enum ImportDocumentListItemType { Task, FileType, Folder }
		public ImportDocumentListItemType ListItemType { get; private set; }



		/// <summary>
		/// Task rows overwrite this default with GetAction in their constructor.
		/// </summary>
		public ImportAction Action { get; set; } = ImportAction.Various;
		public bool ImportAsNewAvailable { get; set; } = true;
		public bool ReimportAvailable { get; set; } = true;
		public bool UpdateAvailable { get; set; } = true;


		public string Name { get; private set; }
		public string FullName { get; private set; }
		public string Extension { get; private set; }

		/// <summary>
		/// A target list of "de" and "fr" gives "de, fr"; group rows give an empty string.
		/// </summary>
		public string TargetLanguages { get { return (targetLanguageList != null) ? String.Join(", ", targetLanguageList) : ""; } }

		//Properties
		public virtual TranslationDocImportOptions TranslationDocAspect
		{
			get { return ImportTask.ImportOptions.GetAspect<TranslationDocImportOptions>(); }
		}

		public ImportOptions.BilingualFormats BilingualFormat { get { return ImportTask.ImportOptions.BilingualFormat; } }


		public bool HasOnlyOneLanguageAndOneActionAvailable
		{
			get
			{
				// True, for example, with one possible language, at least one target language and
				// exactly one action flag set.
				if (PossibleLanguageList.Count == 1 && targetLanguageList.Count > 0 && onlyOneActionAvailable)
					return true;
				return false;
			}
		}
		bool onlyOneActionAvailable
		{
			get
			{
				// True when exactly one of the three availability flags is set.
				if ((ImportAsNewAvailable && !ReimportAvailable && !UpdateAvailable) ||
					(!ImportAsNewAvailable && ReimportAvailable && !UpdateAvailable) ||
					(!ImportAsNewAvailable && !ReimportAvailable && UpdateAvailable))
					return true;
				return false;
			}
		}

		public virtual bool IsMultilingualConfigEnabled { get { return true; } }

		//Always enable the filter or converter change
		public virtual bool IsFilterAndConfigChangeAlwaysAvailable { get { return false; } }



		public ImportDocumentListItemModel(ImportTask itask, ConfigWrapper configWrapper, bool firstTimeInit)
		{
			ListItemType = ImportDocumentListItemType.Task;
			ImportTask = itask;
			Name = ImportTask.ImportOptions.DocumentName;
			FullName = ImportTask.ImportOptions.OriginalPath;
			Extension = ImportTask.ImportOptions.FileExtension;

			this.firstTimeInit = firstTimeInit;

			// GetAction and UpdateActionAndLanguageRetaledAttributes are virtual, so overrides run
			// here before any derived constructor body has run.
			Action = GetAction();

			//Initial settings for languageList
			targetLanguageList.AddRange(ImportTask.ImportOptions.TargetLangCodes);

			//Initial settings for possible language list
			PossibleLanguageList.AddRange(ImportTask.ImportOptions.PossibleTargetLangs);

			// Runs after the lists are filled, because it may replace PossibleLanguageList and
			// targetLanguageList.
			UpdateActionAndLanguageRetaledAttributes(firstTimeInit);
		}

		public bool IsFirtTimeInit()
		{
			return firstTimeInit;
		}

		public ImportDocumentListItemModel(string groupName, string extension, ImportDocumentListItemType listItemType)
		{
			this.ListItemType = listItemType;
			Name = FullName = groupName;
			Extension = extension;
			this.Action = ImportAction.Various;
			this.targetLanguageList = null;
		}

		public virtual ImportAction GetAction()
		{
			// A task without a translation aspect counts as a new import; an aspect action outside
			// the three cases throws.
			if (TranslationDocAspect == null) return ImportAction.ImportAsNew;

			switch (TranslationDocAspect.ImportAction)
			{
				case TranslationDocImportOptions.ImportActions.ImportAsNew:
					return ImportAction.ImportAsNew;
				case TranslationDocImportOptions.ImportActions.Reimport:
					return ImportAction.Reimport;
				case TranslationDocImportOptions.ImportActions.Update:
					return ImportAction.Update;
				default:
					throw new Exception("Unhandled import action!");
			}
		}

		//First Time init = Project model changed.
		public virtual void UpdateActionAndLanguageRetaledAttributes(bool firstTimeInit)
		{
			// Without the translation aspect there are no matches, so only a new import is possible.
			if (TranslationDocAspect == null)
			{
				ReimportAvailable = false;
				UpdateAvailable = false;
				ImportAsNewAvailable = true;
				return;
			}

			//Bilingual Reimport eset
			if (BilingualFormat != ImportOptions.BilingualFormats.None)
			{
				//Possible to bilingual documents: Update and ImportAsNew
				ReimportAvailable = false;
				if (TranslationDocAspect.MatchForUpdate != null)
				{
					// A bilingual document with an update match is offered only that match's
					// target language.
					this.PossibleLanguageList = new List<string> { TranslationDocAspect.MatchForUpdate.TargetLang };
				}
			}
			else //Normal document
			{
				//ReimportAvailable + reimport List
				if (TranslationDocAspect.MatchesForReimport != null)
				{
					//Create Reimport language item list
					if (ImportTask.ImportOptions.ReimportOptions != null)
					{
						// Appends each distinct target language found in the reimport infos.
						ReimportLanguageList.AddRange(ImportTask.ImportOptions.ReimportOptions.DocumentReimportInfo.Select(t => t.TargetLang).Distinct());
					}

					//First time set the target languages ... maybe comes from translation model
					if (firstTimeInit)
					{
						if (TranslationDocAspect.MatchesForReimport.Count > 0)
						{
							// With several project target languages the reimport languages become
							// the targets; otherwise the project's own language list is used.
							if (TranslationDocAspect.ProjectTargetLangs.Count > 1)
							{
								targetLanguageList = ReimportLanguageList;
								ImportTask.ImportOptions.TargetLangCodes = targetLanguageList;
							}
							else
							{
								targetLanguageList = TranslationDocAspect.ProjectTargetLangs;
								ImportTask.ImportOptions.TargetLangCodes = targetLanguageList;
							}
						}
					}
				}
				// Reimport is offered only when the match list is non-null and non-empty, its
				// first entry is non-null, and no match is flagged as not reimportable.
				ReimportAvailable = (TranslationDocAspect.MatchesForReimport != null &&
									TranslationDocAspect.MatchesForReimport.Count > 0 &&
									TranslationDocAspect.MatchesForReimport.First() != null &&
									(!TranslationDocAspect.MatchesForReimport.Any(m => m.ReimportNotPossible)));
			}

			//Update
			if (TranslationDocAspect.MatchForUpdate != null)
			{
				UpdateLanguageList.Add(TranslationDocAspect.MatchForUpdate.TargetLang);
			}

			// Update and import-as-new exclude each other: an update match offers update only, no
			// match offers import-as-new only.
			ImportAsNewAvailable = (TranslationDocAspect.MatchForUpdate == null);
			UpdateAvailable = (TranslationDocAspect.MatchForUpdate != null);

		}

		public virtual void ChangeImportAction(ImportAction itemImportAction)
		{
			// Picking the current action does nothing; for group rows or rows without an aspect
			// only Action changes.
			if (itemImportAction != Action)
			{
				//Import converted setting doc task
				if (ListItemType == ImportDocumentListItemType.Task && TranslationDocAspect != null)
				{
					switch (itemImportAction)
					{
						case ImportAction.Various:
							break;
						case ImportAction.ImportAsNew:
							TranslationDocAspect.ImportAction = TranslationDocImportOptions.ImportActions.ImportAsNew;
							break;
						case ImportAction.Reimport:
							TranslationDocAspect.ImportAction = TranslationDocImportOptions.ImportActions.Reimport;
							break;
						case ImportAction.Update:
							TranslationDocAspect.ImportAction = TranslationDocImportOptions.ImportActions.Update;
							break;
						default:
							throw new Exception("Unhandled import action!");
					}
				}

				//Save the converted setting to model
				Action = itemImportAction;
			}
		}

		public void ChangeTargetLanguagesForNode(IEnumerable<LanguageItemViewModel> languageItemList)
		{
			List<string> newTargetLanguageList = new List<string>();

			foreach (var lang in languageItemList)
			{
				// LanguageChecked is a nullable bool: true keeps the language, null keeps it only
				// if already a target, false drops it; current "de","fr" with de=true, fr=null,
				// it=false yields "de","fr".
				if (lang.LanguageChecked == true)
				{
					newTargetLanguageList.Add(lang.LanguageCode);
				}
				else if (lang.LanguageChecked == null && targetLanguageList.Contains(lang.LanguageCode))
				{
					newTargetLanguageList.Add(lang.LanguageCode);
				}
			}

			//If check and languages are changed
			if (targetLanguageList.Count != newTargetLanguageList.Count || !targetLanguageList.All(newTargetLanguageList.Contains))
			{
				targetLanguageList = newTargetLanguageList;
				ImportTask.ImportOptions.TargetLangCodes = targetLanguageList;
			}
		}


		public virtual Dictionary<Guid, ImportConfigWithResourceInfo> AddExtraOption()
		{
			// Only bilingual rows get an entry; every other row gets an empty dictionary.
			Dictionary<Guid, ImportConfigWithResourceInfo> extraOptions = new Dictionary<Guid, ImportConfigWithResourceInfo>();

			//Handled bilingual document
			if (BilingualFormat != ImportOptions.BilingualFormats.None)
			{
				AddExtraOptionForBilingualFormat(BilingualFormat, extraOptions);
			}

			return extraOptions;
		}

		public void AddExtraOptionForBilingualFormat(ImportOptions.BilingualFormats bilingualFormat, Dictionary<Guid, ImportConfigWithResourceInfo> extraOptionList)
		{
			string configName = string.Empty;

			switch (bilingualFormat)
			{
				case ImportOptions.BilingualFormats.XLIFF:
					configName = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.BilingXLIFF");
					break;
				case ImportOptions.BilingualFormats.RTFTables:
					configName = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.BilingTableRTF");
					break;
				case ImportOptions.BilingualFormats.OfficeTables:
					configName = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.BilingTableDOCX");
					break;
				case ImportOptions.BilingualFormats.RTFPlain:
					configName = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.BilingRTF");
					break;
				default:
					// BilingualFormats.None reaches this throw, which AddExtraOption avoids by
					// checking for it first.
					throw new NotSupportedException("Doc converter not found!");
			}

			// The key comes from the localized config name, and Dictionary.Add throws if the
			// passed dictionary already holds that key.
			Guid confUnigueGuid = ConfigWrapper.GetCommonUniqueConfigGuid(configName);
			extraOptionList.Add(confUnigueGuid, new ImportConfigWithResourceInfo()
			{
				Name = configName,
				ConverterName = "",
				FilterName = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.RentaZoBilingualFilterName"),
				IsBilingual = true
			});
		}


		//Save the choosed configuration and filter to doc task.
		public void SetImportConfigAndMetaData(KeyValuePair<DocumentConverterConfigurationBase, ImportMetaData> configAndMeta)
		{
			ImportTask.ImportOptions.SetImportConfigAndMetaData(configAndMeta.Key, configAndMeta.Value, true);
		}

		public bool ContainsTargetLanguage(string languageCode)
		{
			return targetLanguageList.Contains(languageCode);
		}

		public bool ImportConfigDeterminedBasedOnExamination
		{
			get {
				return ImportTask.ImportOptions.ImportConfigDeterminedBasedOnExamination;
			}
		}

		public bool ImportConfigNewCreatedBasedOnExamination
		{
			get
			{
				return ImportTask.ImportOptions.ImportConfigNewCreatedBasedOnExamination;
			}
		}

		public bool ImportConfigDeterminedByTemplate
		{
			get
			{
				return ImportTask.ImportOptions.ImportConfigDeterminedByTemplate;
			}
		}
	}
}
