using System;
using System.Linq;

using RentaZo.Controls.WPF;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// Common model of one row in the batch import list. File rows start reading in their
    /// constructor and signal completion through ReadingFinishedChange.
    /// </summary>
    public abstract class ImportTMFilesListItemModelBase
    {
        #region Delegates

        public delegate void ReadingFinishedChangeOccurred();
        #endregion

        #region Fields

        /// <summary>
        /// Represents the name of the list item data. The item could be a file within a folder in the hierarchy, or the folder itself.
        /// </summary>
        public string Name;
        
        /// <summary>
        /// The name part of the list item data which is used for sorting the list.
        /// </summary>
        public string SortableName;
        
        /// <summary>
        /// The list item data's file extension. It could be set to empty string, therefore the item is a folder representing
        /// item.
        /// </summary>
        public string Extension;

        /// <summary>
        /// Indicates with NodeTypeEnum that the item represents either a file (TmxNode) or a folder (Folder)
        /// </summary>
        public NodeTypeEnum Type;

        /// <summary>
        /// ITMParser is the translation memory file's content parser instance which is represented by the list.
        /// </summary>
        public ITMParser Parser;

        /// <summary>
        /// This instance is shared with the helper. The TMX and SDLTM models change its
        /// LanguagePair and metadata in the separate-new import mode.
        /// </summary>
        public readonly TMGlobalInfo TmInfo;

        /// <summary>
        /// It indicates the status of the reading progress, after the file is selected in the wizard or added to the batch.
        /// </summary>
        public bool ReadingFinished;

        /// <summary>
        /// Raised from the background reading thread. Subscribers must marshal to the UI thread
        /// themselves.
        /// </summary>
        public ReadingFinishedChangeOccurred ReadingFinishedChange;
        #endregion

        #region Properties

        /// <summary>
        /// The source language display name which value is implemented in inherited classes.
        /// </summary>
        public abstract string SourceLang
        {
            get; 
        }

        /// <summary>
        /// The target language display name which value is implemented in inherited classes.
        /// </summary>
        public abstract string TargetLang
        {
            get; 
        }

        /// <summary>
        /// The text value (in the current UI culture) of the link, on which the supposed modal form could be opened (for import setting checking).
        /// It is set or not in the inherited class, but surely not used in ImportTMFilesListItemFileTypeModel instance.
        /// </summary>
        public abstract string ImportSettingsLinkText
        {
            get; 
        }
        #endregion

        #region Methods

        /// <summary>
        /// Shows the import settings form, depending of the type of the translation memory file type. TMX and CSV style file formats can implement the
        /// supposed modal form. Other types of file will do nothing.
        /// </summary>
        /// <param name="warningAndErrorHandler">The ImportTMFilesWarningAndErrorHandler instance of the selcted list items</param>
        /// <returns>True if the OK button is clicked on the modal window, False other way</returns>
        public abstract bool ShowImportSettingsForm(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler);

        /// <summary>
        /// Checks for all errors and warnings within the implemented classes. The selectable list item are checked for all of the posible error and warning types,
        /// and according to the found errors and warnings, the warningAndErrorHandler is notified with an AddError/AddWarning method call.
        /// </summary>
        /// <param name="warningAndErrorHandler">The ImportTMFilesWarningAndErrorHandler instance of the selcted list item</param>
        public abstract void CheckForErrorsAndWarnings(ImportTMFilesWarningAndErrorHandler warningAndErrorHandler);
        #endregion

        protected void onReadingFinishedChangeOccurred()
        {
            // The flag is set before the notification, so a subscriber that reads ReadingFinished
            // already sees true.
            ReadingFinished = true;

            // Notifying the subscriber via delegate, if there is one registered.
            ReadingFinishedChange?.Invoke();      
        }

        #region Constructors

        /// <summary>
        /// Empty constructor for ImportTMFilesListItemfileTypeModel descendant class
        /// </summary>
        public ImportTMFilesListItemModelBase() { }

        /// <summary>
        /// The constructor takes the name of the translation memory file, sets the Name, SortableName and Extension fields,
        /// and gets the translation memory info from the helper.
        /// </summary>
        /// <param name="nameValue">The string value which could be captured in the public Name field</param>
        public ImportTMFilesListItemModelBase(string nameValue, BatchImportWizardTmHelper tmHelper)
        {          
            // Files sort by their full name. Only folder rows use a shortened sort key.
            Name = SortableName = nameValue;
            // The extension is lower-cased with the invariant culture, so ".TMX" and ".tmx" select
            // the same TM info and model.
            Extension = System.IO.Path.GetExtension(nameValue).ToLowerInvariant();
            Type = NodeTypeEnum.TmxNode;
            // Runs before any derived constructor body, so TmInfo is already set when derived
            // classes read it.
            TmInfo = tmHelper.GetTmInfo(Name, Extension);
        }

        /// <summary>
        /// The static factory method for the ListItemModelBase type instances.
        /// It depends on the string nameValue file name extension if the TMX, CSV, TXT, SDLTM or File type model class is going to be used,
        /// and not to be forgotted about the isDocument boolean parameter for the file type model.
        /// </summary>
        /// <param name="nameValue">The string value which could be captured in the public Name field.</param>
        /// <param name="isDocument">True, if the function is used for TMX, CSV or SDLTM type file model. False, if the function is used for File type model.</param>
        /// <returns>The ImportTMFilesListItemModelBase type instance which is either a Tmx, Csv or Sdltm item type depending on the file extension of the nameValue,
        ///          or the File type item model if the instance is created with the optional 3rd parameter value false.</returns>
        /// <exception cref="System.Exception"> The file name extension is not one of .tmx, .csv, .tsv, .txt or .sdltm.</exception>
        #endregion
        public static ImportTMFilesListItemModelBase CreateModel(string nameValue, BatchImportWizardTmHelper tmHelper, bool isDocument = true)
        {
            // When isDocument is false, the extension is not checked and a folder row is always
            // returned.
            if(isDocument)
            {
                switch (System.IO.Path.GetExtension(nameValue).ToLowerInvariant())
                {
                    case ".tmx":
                        return new ImportTMFilesListItemTmxModel(nameValue, tmHelper);

                    case ".csv":
                    case ".tsv":
                    case ".txt":
                        return new ImportTMFilesListItemCsvModel(nameValue, tmHelper);

                    case ".sdltm":
                        return new ImportTMFilesListItemSdltmModel(nameValue, tmHelper);

                    // Any other extension, including an empty one, throws here instead of
                    // producing an item.
                    default: throw new Exception("Unhandled translation memory file extension.");
                }
            }
            return new ImportTMFilesListItemFileTypeModel(nameValue);
        }
    }
}
