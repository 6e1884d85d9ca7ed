using System;
using RentaZo.Common.Interfaces;
using RentaZo.Activator.Common;

using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
namespace RentaZo.Translation
{
    /// <summary>
    /// Base class with do-nothing defaults; an importer overrides only the steps it supports.
    /// </summary>
    public class BilingualImporterSupportsUpdateBase : IBilingualImporterSupportsUpdate, IDisposable
	{
        public virtual bool HasMoreFiles { get { return false; } }

        public virtual TranslationDocInfo TranslationDocInfo { get { return null; } }

        public virtual void Prepare()
        {
        }

        public virtual void FoundMatchingDocument(IDocumentInfo tdi, RentaZo.Common.LanguagePair currentLanguagePair)
        {
        }

        ///<summary>
        ///  Override this to make importer import the actual document content into the specified storage.
        ///</summary>
        public virtual void Import()
        {
        }

        ///<summary>
        /// Use this to import as a reference document.
        ///</summary>
        public virtual void ImportAsReferenceDocument(out string previewFilesBaseDirectory)
        {
            previewFilesBaseDirectory = null;
        }

        ///<summary>
        ///  Override this to make importer update the document content instead of <see cref="Import"/>.
        ///</summary>
        public virtual bool UpdateDocument(TranslationDocument documentToUpdate)
        {
            // Returning false reports that the document was not updated.
            return false;
        }

        ///<summary>
        /// Called after an existing document was updated, or after a new document was imported.
        ///</summary>
        public virtual void FinishImportAfterUpdatedDoc()
        {
        }
        public virtual void FinishImportAfterNewDoc()
        {
        }

        public virtual Project.Dialogs.BiLingImportExport.BilingualImportUpdateReportItem CreateReport()
        {
            return null;
        }

        /// <summary>
        /// Segment-by-segment update is preferred unless a subclass says otherwise.
        /// </summary>
        public virtual bool PreferUpdateDocumentSegmentBySegment { get { return true; } }

        public virtual bool StrictUpdate { get { return false; } }

        public virtual string ImportLang { get; set; }

        public virtual Guid DocumentGuid { get; set; }

        /// <summary>
        /// By default no document is skipped.
        /// </summary>
        public virtual bool SkipCurrentDoc { get { return false; } }

        protected RentaZoVersion creatorToolVersion;
        /// <summary>
        /// Holds null until a subclass sets the field.
        /// </summary>
        public virtual RentaZoVersion CreatorToolVersion { get { return creatorToolVersion; } }

        #region IDisposable Members

        public virtual void Dispose()
        {
            
        }

        #endregion
    }
}
