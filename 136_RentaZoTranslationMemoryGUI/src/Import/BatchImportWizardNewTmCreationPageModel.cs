/*
 * Holds the editable settings for a translation memory created during batch import and fills them
 * with defaults when it is constructed. The constructor rejects the use-selected-TM mode. It then
 * picks a default name and folder from the import mode and from whether the import is local or on
 * a server. Languages and metadata come from the active project when one is given, and the other
 * options get fixed defaults. All state is public fields that the wizard page reads and changes
 * after construction.
 */
namespace RentaZo.TranslationMemory.GUI.Import
{
    using RentaZo.Common;
    using RentaZo.Controls;
    using RentaZo.Controls.Application.GlobalSettings;
    using RentaZo.Languages;
    using System;
    using System.IO;
    using System.Windows.Forms;

    public class BatchImportWizardNewTmCreationPageModel
    {
        public string TmName;
        public string TmPath;
        public LanguageModel SourceLanguageModel;
        public LanguageModel TargetLanguageModel;

        public bool CreateNGTM;
        public ContextOption ContextOption;
        public bool AllowMultipleTranslations;
        public bool AllowReverseLookup;

        public bool StoreDocumentName;
        public bool StoreFullPath;

        public string MetaProject;
        public string MetaClient;
        public string MetaDomain;
        public string MetaSubject;
        public string MetaDescription;
        public string MetaCreatedBy;

        public LocationOfImport LocationOfImport;
        public ImportMode ImportMode;

        public BatchImportWizardNewTmCreationPageModel(
            LocationOfImport locationOfImport, 
            ImportMode importMode, 
            string serverUrl, 
            ProjectSettingInfos activeProjectInfos)
        {
            // A model for creating a TM has no use when the import targets an existing TM, so this
            // mode fails at once, before any field is set.
            if (importMode == ImportMode.UseSelectedTm)
            {
                throw new Exception("Tm cannot be created when using selected one for import!");
            }

            this.LocationOfImport = locationOfImport;
            this.ImportMode = importMode;

            if (ImportMode == ImportMode.ImportIntoNew)
            {
                this.TmName = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMCreateForm.DefaultName");

                // Only a local folder is checked for name clashes; for a server the URL becomes
                // the path and no uniqueness check is made here.
                if (this.LocationOfImport == LocationOfImport.Local)
                {
                    // change default name until unique dir found
                    TmPath = AppPreferences.Instance.TMPath;
                    // Appends the first free counter to the default name: if TMPath/Name and
                    // TMPath/Name1 both exist, the loop stops at 2 and the name becomes Name2.
                    // Only directories are checked, and a default that does not clash keeps no
                    // suffix.
                    if (Directory.Exists(Path.Combine(TmPath, TmName)))
                    {
                        int i = 1;
                        while (Directory.Exists(Path.Combine(TmPath, TmName + i)))
                        {
                            i++;
                        }
                        TmName = TmName + i;
                    }
                }
                else
                {
                    // remote path is dealt with when selecting location when importing
                    TmPath = serverUrl;
                }
            }
            else
            {
                // In this branch the text is a placeholder shown to the user, not a real TM name;
                // the path still follows the local or server location.
                TmName = "Based on the imported file names";

                if (this.LocationOfImport == LocationOfImport.Local)
                {
                    TmPath = AppPreferences.Instance.TMPath;
                }
                else
                {
                    TmPath = serverUrl;
                }
            }

            this.SourceLanguageModel = new LanguageModel(LanguageData.SourceLanguages);
            this.TargetLanguageModel = new LanguageModel(LanguageData.TargetLanguages);

            // Without an active project no language is selected here, and the metadata fields
            // below fall back to empty strings.
            if (activeProjectInfos != null)
            {
                this.SourceLanguageModel.SetSelectedLanguage(activeProjectInfos.SourceLangCode);
                this.TargetLanguageModel.SetSelectedLanguage(activeProjectInfos.CurrentTargetLangCode);
            }

            this.CreateNGTM = true;
            this.ContextOption = ContextOption.SimpleContext;
            this.AllowMultipleTranslations = false;
            this.AllowReverseLookup = true;
            
            this.StoreDocumentName = true;
            this.StoreFullPath = false;

            this.MetaProject = activeProjectInfos != null ? activeProjectInfos.DefProjectID : string.Empty;
            this.MetaClient = activeProjectInfos != null ? activeProjectInfos.DefClientID : string.Empty;
            this.MetaDomain = activeProjectInfos != null ? activeProjectInfos.DefDomain : string.Empty;
            this.MetaSubject = activeProjectInfos != null ? activeProjectInfos.DefSubject : string.Empty;
            // The description always starts empty, and the creator defaults to the current Windows
            // user name.
            this.MetaDescription = string.Empty;
            this.MetaCreatedBy = SystemInformation.UserName;
        }
    }
}
