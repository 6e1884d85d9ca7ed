/*
 * Picks the translation memory description a batch import writes into, based on the import mode
 * fixed at construction. Importing into the selected memory returns the memory given to the
 * constructor. Importing into one new memory builds a description from the new-memory page
 * settings. Importing into separate new memories names each memory after the file and picks its
 * language pair by file extension.
 */
using System;
using System.IO;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.Import
{
	public class BatchImportWizardTmHelper
	{
		private readonly TMGlobalInfo selectedTm;
		private readonly BatchImportWizardNewTmCreationPageModel tmModel;
		public readonly ImportMode ImportMode;

		/// <summary>
		/// These codes are used only for .csv, .tsv and .txt files in the ImportIntoSeparateNew
		/// mode.
		/// </summary>
		private readonly string csvImportIntoSeparateSourceLangCode;
		private readonly string csvImportIntoSeparateTargetLangCode;

		/// <summary>
		/// Leaves every field at its default, so selectedTm is null and any GetTmInfo call on such
		/// an instance throws.
		/// </summary>
		public BatchImportWizardTmHelper()
		{
		}

		public BatchImportWizardTmHelper(
			TMGlobalInfo tmInfo, 
			BatchImportWizardNewTmCreationPageModel tmModel, 
			ImportMode importMode,
			string csvImportIntoSeparateSourceLangCode,
			string csvImportIntoSeparateTargetLangCode)
		{
			this.selectedTm = tmInfo;
			this.tmModel = tmModel;
			this.ImportMode = importMode;
			this.csvImportIntoSeparateSourceLangCode = csvImportIntoSeparateSourceLangCode;
			this.csvImportIntoSeparateTargetLangCode = csvImportIntoSeparateTargetLangCode;
		}

		public TMGlobalInfo GetTmInfo(string fileName, string extension)
		{
			// This check runs before the mode switch, so every mode needs a non-null selected
			// memory, not only ImportIntoSelected.
			if (selectedTm == null)
				throw new Exception("Extension node should not call this!");

			switch (ImportMode)
			{
				case ImportMode.ImportIntoSelected:
					return selectedTm;

				case ImportMode.ImportIntoNew:
					// The memory lives at TmPath joined with TmName, e.g. "Legal" under "C:\TMs"
					// gives "C:\TMs\Legal". DoubleContext sets both context flags, SimpleContext
					// only the first, and any other option neither; CreateNGTM selects the AutoML
					// engine, otherwise Legacy.
					return new TMGlobalInfo(TMType.TM, 
						tmModel.TmName, 
						Path.Combine(tmModel.TmPath, tmModel.TmName), 
						"",
						new LanguagePair(tmModel.SourceLanguageModel.SelectedLangItem.ShortName, tmModel.TargetLanguageModel.SelectedLangItem.ShortName), 
						tmModel.MetaDomain, 
						tmModel.MetaSubject, 
						tmModel.MetaDescription, 
						tmModel.MetaCreatedBy, 
						tmModel.MetaClient, 
						tmModel.MetaProject,
						tmModel.AllowMultipleTranslations,
						tmModel.ContextOption == ContextOption.SimpleContext || tmModel.ContextOption == ContextOption.DoubleContext,
						tmModel.ContextOption == ContextOption.DoubleContext,
						tmModel.AllowReverseLookup,
						false,
						tmModel.StoreDocumentName,
						tmModel.StoreFullPath,
						DateTime.UtcNow,
						DateTime.UtcNow,
						tmModel.CreateNGTM ? TMEngineType.AutoML : TMEngineType.Legacy,
						DBSchemaState.Latest);
					
				case ImportMode.ImportIntoSeparateNew:
					LanguagePair languagePair;
					// String switch matching is exact and case-sensitive, so ".TMX" or an
					// extension without the dot reaches the default and throws.
					switch (extension)
					{
						case ".tmx":
							languagePair = new LanguagePair(
								tmModel.SourceLanguageModel.SelectedLangItem.ShortName,
								tmModel.TargetLanguageModel.SelectedLangItem.ShortName);
							break;

						case ".csv":
						case ".tsv":
						case ".txt":
							// Delimited text files take their languages from the codes passed to
							// the constructor instead of the page's language selection.
							languagePair = new LanguagePair(
								csvImportIntoSeparateSourceLangCode,
								csvImportIntoSeparateTargetLangCode);
							break;

						case ".sdltm":
							languagePair = new LanguagePair(
								tmModel.SourceLanguageModel.SelectedLangItem.ShortName,
								tmModel.TargetLanguageModel.SelectedLangItem.ShortName);
							break;

						default:
							throw new Exception(@"Unhandled translation memory file extension.");
					}
					

					// Only the file's own name without its extension is kept, so
					// "D:\in\contracts.tmx" yields a memory "contracts" under TmPath.
					return new TMGlobalInfo(TMType.TM, 
						Path.GetFileNameWithoutExtension(fileName), 
						Path.Combine(tmModel.TmPath, Path.GetFileNameWithoutExtension(fileName)),
						"",
						languagePair,
						tmModel.MetaDomain, 
						tmModel.MetaSubject, 
						tmModel.MetaDescription, 
						tmModel.MetaCreatedBy, 
						tmModel.MetaClient, 
						tmModel.MetaProject,
						tmModel.AllowMultipleTranslations,
						tmModel.ContextOption == ContextOption.SimpleContext || tmModel.ContextOption == ContextOption.DoubleContext,
						tmModel.ContextOption == ContextOption.DoubleContext,
						tmModel.AllowReverseLookup,
						false,
						tmModel.StoreDocumentName,
						tmModel.StoreFullPath,
						DateTime.UtcNow,
						DateTime.UtcNow,
						tmModel.CreateNGTM ? TMEngineType.AutoML : TMEngineType.Legacy,
						DBSchemaState.Latest);

				default:
					throw new Exception("Invalid option");
			}
		}
	}
}
