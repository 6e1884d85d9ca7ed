using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
namespace RentaZo.Translation
{
    using RentaZo.Common.Interfaces;
    using RentaZo.Project.Dialogs.BiLingImportExport;
    using System;

    /// <summary>
    /// Represents a class which imports bilingual documents into a Translation Environment.
    /// </summary>
    public interface IBilingualImporterSupportsUpdate : IDisposable
    {
        /// <summary>
        /// Called before any import step; the shown contract gives no return value, so failures
        /// must surface as exceptions.
        /// </summary>
        void Prepare();

        void FoundMatchingDocument(IDocumentInfo tdi, RentaZo.Common.LanguagePair currentLanguagePair);

        void Import();

        void ImportAsReferenceDocument(out string previewFilesBaseDirectory);

        /// <summary>
        /// Returns whether the existing document was updated; the caller decides how to finish
        /// based on this.
        /// </summary>
        bool UpdateDocument(TranslationDocument documentToUpdate);

        void FinishImportAfterUpdatedDoc();

        void FinishImportAfterNewDoc();

        RentaZo.Activator.Common.RentaZoVersion CreatorToolVersion { get; }

        bool HasMoreFiles { get; }

        TranslationDocInfo TranslationDocInfo { get; }

        /// <summary>
        /// When true, the caller updates a matching document segment by segment rather than
        /// replacing it whole.
        /// </summary>
        bool PreferUpdateDocumentSegmentBySegment { get; }

        BilingualImportUpdateReportItem CreateReport();

        string ImportLang { get; set; }

        Guid DocumentGuid { set; }

        /// <summary>
        /// When true, the current file is passed over instead of imported.
        /// </summary>
        bool SkipCurrentDoc { get; }
    }
}
