using System;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
    /// <summary>
    /// Constains methods to handle reference document editing needs.
    /// </summary>
    public interface IDocumentEditHandler : IDisposable
    {
        /// <summary>
        /// Begins edit mode, thereby instantiating the reference document, so that it can be edited.
        /// </summary>
        /// <returns>True if BEM succeeded, false if the reference document had been modified since it
        /// was loaded last.</returns>
        [Obsolete] //replaced by BeginDocumentEdit, EndDocumentEdit
        bool BeginEditMode(DateTime docLastModifiedUTC);

        /// <summary>
        /// Ends edit mode, and releases the reference document from memory.
        /// </summary>
        [Obsolete] //replaced by BeginDocumentEdit, EndDocumentEdit
        void EndEditMode();

        /// <summary>
        /// Replaces the obsolete edit-mode pair; row edits arrive as serialized parameter bytes.
        /// </summary>
        RowTagBase SharpUpdateRow(byte[] sharUpdateRowParamsBytes);
        RowTagBase[][] ReplaceRows(byte[] replaceRowsParamsBytes);

        /// <summary>
        /// Keeps the current edit session alive; disposing the handler is the cleanup path.
        /// </summary>
        void ExtendEditSession();
    }
}
