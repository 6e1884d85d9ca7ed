using System;
using RentaZo.Common.Interfaces;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model, as 120's built importer interface (177's older TranslationDocInfo is out, see 022's csproj)

namespace RentaZo.Translation.Legacy
{
    /// <summary>
    /// An importer that can update an already existing document as well as create a new one.
    /// </summary>
    public interface IBilingualImporterSupportsUpdate : IDisposable
    {
        bool HasMoreFiles
        {
            get;
        }

        TranslationDocInfo TranslationDocInfo
        {
            get;
        }

        bool PreferUpdateDocumentSegmentBySegment
        {
            get;
        }

		/// <summary>
		/// Going by the implementation shown, BeginImport comes before one of the FinishImport
		/// calls, and which one depends on whether the document was new or updated.
		/// </summary>
		void PrepareImport();
		void FoundMatchingDocument(IDocumentInfo tdi);
        void BeginImport();
        void FinishImportAfterUpdatedDoc();
        void FinishImportAfterNewDoc();

        bool StrictUpdate
        {
            get;
        }

        bool SilentUpdate
        {
            get;
        }

    }
}
