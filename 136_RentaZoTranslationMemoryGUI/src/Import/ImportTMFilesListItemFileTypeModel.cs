using System;

using RentaZo.Controls.WPF;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// Folder node of the list. It has no languages, no parser and no settings, so every override
    /// is a no-op or an empty value.
    /// </summary>
    public class ImportTMFilesListItemFileTypeModel : ImportTMFilesListItemModelBase
    {
        #region Properties

        // Shared properties

        public override string SourceLang
        {
            get { return ""; }
        }

        public override string TargetLang
        {
            get { return ""; }
        }

        public override string ImportSettingsLinkText
        {
            get { return ""; }
        }

        #endregion

        #region Constructor
        public ImportTMFilesListItemFileTypeModel(string nameValue)
        {
            this.Name = nameValue;
            // The name must contain at least one space. For example, "3 Folder" sorts as "Folder",
            // while a name without a space throws IndexOutOfRangeException. The part up to and including
            // the first space is dropped; everything after it is kept.
            SortableName = nameValue.Split(new char[] { ' ' }, 2)[1]; //Extracting the value behind the first space character
            Extension = "";
            Type = NodeTypeEnum.Folder;
        }
        #endregion

        #region Methods

        // The class's virtual methods overriding
        public override bool ShowImportSettingsForm(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
            return false;
        }

        public override void CheckForErrorsAndWarnings(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler)
        {
        }
        #endregion
    }
}
