/*
 * Runs the import of a zipped SDL Studio package as a job. DoJob calls the subclass's preparation
 * step and extracts the package into a temporary folder. It then imports translation memories,
 * termbases and TQA settings through injected resource-function objects, and passes the extracted
 * folder and the resulting LQA model to the subclass's document import. Changes are saved only if
 * every step succeeded. Parsed project data is kept in fields that ParseZippedSdlProj fills, and
 * SetConfigAndImportMetaData and SetResourceFunctions supply settings that must be in place before
 * DoJob uses them.
 */
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Project.ImportExport.SDLPackage
{
    /// <summary>
    /// This class is the Template Method for the creation of the project.
    /// Template method is a behavioral design pattern that defines 
    /// the skeleton of an algorithm in the superclass, and lets subclasses override the steps without changing the overall algorithm's structure.
    /// </summary>
    public abstract class SDLPackageImportController<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Set only through SetResourceFunctions. The three import wrappers at the end dereference
        /// these fields, so that call must come before DoJob whenever ImportTM, ImportTBs or a
        /// found TQA makes them run.
        /// </summary>
        SdlLqaResourceFunctions SdlLqaResourceFunctions;
        SdlTmResourceFunctions SdlTmResourceFunctions;
        SdlTbResourceFunctions SdlTbResourceFunctions;
        public readonly string SdlppxPath;

        #region DocumentHandlingInformation
        /// <summary>
        /// Key is a target-language file path from the package, and the value is that file's
        /// three-letter language code.
        /// </summary>
        protected Dictionary<string, string> languageFiles;
        /// <summary>
        /// Source document path, with its first path segment removed, mapped to a Guid generated
        /// while parsing.
        /// </summary>
        protected Dictionary<string, Guid> sourceDocuments;
        #endregion

        #region TMInformation
        protected HashSet<string> translationMemories;
        protected HashSet<string> primaryTMs;

        protected List<TMGlobalInfo> importedTMs;
        #endregion

        #region ProjectMetadata
        public string ProjectName { get; protected set; }
        public  string Description { get; private set; }
        public string Domain { get; private set; }
        public string ClientID { get; private set; }
        public string ProjectID { get; private set; }
        public string Subject { get; private set; }
        #endregion

        #region LanguageInformation
        public string SourceLangCode { get; private set; }
        public HashSet<string> TargetLangCodes { get; private set; } = new HashSet<string>();
        // Mapping between language codes and the files
        public Dictionary<string, string> LanguageFiles { get { return languageFiles; } }
        #endregion

        #region TQA
        public TQA TQAInfo { get; private set; }
        #endregion

        #region TBInformation
        protected HashSet<string> termBases;
        protected List<TBGlobalInfo> importedTBs; 
        #endregion

        #region SharedConfigurations
        public DocumentConverterConfigurationBase Config { get; private set; }
        public ImportMetaData ImportMetaData { get; private set; }
        public bool ImportTM { get; set; }
        public bool ImportTBs { get; set; }
        protected readonly bool importIntoExistingProject;
        public void SetConfigAndImportMetaData(DocumentConverterConfigurationBase config, ImportMetaData importMetaData)
        {
            Config = config;
            ImportMetaData = importMetaData;
        }

        public void SetResourceFunctions(SdlLqaResourceFunctions sdlLqaFunctions, SdlTbResourceFunctions sdlTbFunctions, SdlTmResourceFunctions sdlTmFunctions)
        {
            SdlLqaResourceFunctions = sdlLqaFunctions;
            SdlTbResourceFunctions = sdlTbFunctions;
            SdlTmResourceFunctions = sdlTmFunctions;
        }
        #endregion

        /// <summary>
        /// Only allocates empty collections and a default TQA. Nothing is read from sdlppxPath
        /// until ParseZippedSdlProj or ExtractSdlppx runs.
        /// </summary>
        public SDLPackageImportController(string sdlppxPath, bool importIntoExistingProject)
        {
            this.SdlppxPath = sdlppxPath;
            languageFiles = new Dictionary<string, string>();
            translationMemories = new HashSet<string>();
            primaryTMs = new HashSet<string>();
            JobInfo.Description = Common.RentaZoResourceManager.Instance.GetString("Project.SDLStudioPackage.ImportJob");
            importedTMs = new List<TMGlobalInfo>();
            termBases = new HashSet<string>();
            importedTBs = new List<TBGlobalInfo>();
            sourceDocuments = new Dictionary<string, Guid>();
            TQAInfo = new TQA();
            this.importIntoExistingProject = importIntoExistingProject;
        }

        /// <summary>
        /// Reads the package's project file (SDLPackageParseHelper.Parse) and fills the controller's project and
        /// language data and its document, TM, termbase and TQA information from it; returns what was read.
        /// </summary>
        protected SDLPackageInfo ParseZippedSdlProj(string sdlppxPath)
        {
            // Parse failures propagate to the caller unchanged.
            SDLPackageInfo info = SDLPackageParseHelper.Parse(sdlppxPath);
            ProjectName = info.ProjectName;
            Description = info.Description;
            SourceLangCode = info.SourceLangCode;
            // Results are merged, not replaced: sets use UnionWith and dictionaries overwrite by
            // key, so a second call adds to what an earlier call stored.
            TargetLangCodes.UnionWith(info.TargetLangCodes);
            foreach (var languageFile in info.LanguageFiles)
                languageFiles[languageFile.Key] = languageFile.Value;
            foreach (var sourceDocument in info.SourceDocuments)
                sourceDocuments[sourceDocument.Key] = sourceDocument.Value;
            translationMemories.UnionWith(info.TranslationMemories);
            primaryTMs.UnionWith(info.PrimaryTMs);
            termBases.UnionWith(info.TermBases);
            // The one value swapped for the parsed object rather than merged.
            TQAInfo = info.TQAInfo;
            return info;
        }

        protected void ExtractSdlppx(string destinationFolderPath)
        {
            // Sets the process-wide SharpZipLib code page so entry names decode as UTF-8, as
            // SDLPackageParseHelper does when reading.
            ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
            ZipIOHelper.ExtractFile(SdlppxPath, destinationFolderPath);
        }
        protected abstract bool ImportDocuments(string tempFolder, LQAModel lqaModel);
        /// <summary>
        /// Any step returning false ends the job early and skips SaveChangesAfterPackageImport. The
        /// temporary folder lives only for the using block, so every read of extracted files must
        /// finish inside it.
        /// </summary>
        public override void DoJob()
        {
            PreparationBeforePackageImport();
            LQAModel lqaModel;
            using (TempPathHelper.GetTempFolderForScope(out var tempFolder))
            {
                ExtractSdlppx(tempFolder);

                // TMs run first, then termbases, each only when its flag is set. A TM failure
                // means termbases are never tried.
                if ((ImportTM && !ImportTranslationMemories(tempFolder)) || (ImportTBs && !ImportTermBases(tempFolder)))
                {
                    return;
                }

                // Starts from the default empty model. ImportTQA may replace it through ref, and
                // either way the model is passed to ImportDocuments.
                lqaModel = LQAModel.GetDefaultEmptyModel();
                if (TQAInfo.TQAFound && !ImportTQA(ref lqaModel))
                {
                    return;
                }

                if (!ImportDocuments(tempFolder, lqaModel))
                {
                    return;
                }
            }
            // Save changes only when the import finished successfully.
            SaveChangesAfterPackageImport();
        }
        /// <summary>
        /// Picks the configuration for one document in priority order. An explicit Config wins
        /// outright, and its metadata is returned as set, even if null. Next come the template's
        /// filter settings for docPath. Last is the default SDLXLIFF converter configuration with
        /// NotSpecified metadata. Example: when Config and templateData are both null, the result
        /// is the SDLXLIFF default.
        /// </summary>
        protected (DocumentConverterConfigurationBase, ImportMetaData) GetImportConfigAndImportMetaData(ProjectTemplateData templateData, string docPath)
        {
            DocumentConverterConfigurationBase config = Config;
            ImportMetaData importMetaData = ImportMetaData;
            if (config is null)
            {
                if (templateData is not null)
                {
                    var templateHelper = GetProjectTemplateFilterConfigHelper(templateData.ProjectLightResorces.FilterConfigurations);
                    // A null result means the template gives nothing for this path, so the default
                    // below applies.
                    var docImportSettings = templateHelper.GetImportSettings(docPath, null);
                    if (docImportSettings is not null)
                    {
                        config = docImportSettings.FilterConfig;
                        importMetaData = docImportSettings.MetaData;
                    }
                }
                if (config is null)
                {
                    config = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter", null).GetDefaultConfiguration(SdlppxPath, null);
                    importMetaData = new ImportMetaData(MetaDataType.NotSpecified, null);
                }
            }
            return new(config, importMetaData);
        }
        protected abstract ProjectTemplateFilterConfigHelperBase GetProjectTemplateFilterConfigHelper(List<TemplateFilterConfigResourceInfo> filterConfigurations);
        protected abstract void PreparationBeforePackageImport();
        /// <summary>
        /// Abstract method for saving the results of the import, since each child has different saving method.
        /// </summary>
        protected abstract void SaveChangesAfterPackageImport();

        /// <summary>
        /// TargetLangCodes stays empty unless ParseZippedSdlProj has run.
        /// </summary>
        protected bool ImportTranslationMemories(string tempFolder) => SdlTmResourceFunctions.ImportTranslationMemories(tempFolder, TargetLangCodes);

        protected bool ImportTermBases(string tempFolder) => SdlTbResourceFunctions.ImportTermBases(tempFolder);

        protected bool ImportTQA(ref LQAModel lqaModel) => SdlLqaResourceFunctions.ImportTQA(ref lqaModel);
    }
}
