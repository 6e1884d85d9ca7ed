using System.IO.Compression;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.ApplicationFramework;
using RentaZo.Common;

namespace RentaZo.Translation
{
    /// <summary>
    /// Implements a full copying of the target document for undo and redo.
    /// The document is stored in serialized form before and after the modification,
    /// and undo and redo restore the document from these bytes.
    /// </summary>
    /// <remarks>This should be used when the changes are so many that the normal undo would become
    /// too expensive. This happens usually in the cases of importing whole documents not merged into
    /// the present document or translating a whole document with automatically inserted translations</remarks>
    internal partial class URFullCopy: UndoRedoItem
    {
        /// <summary>
        /// The message to display in the undo-redo menu
        /// </summary>
        string displayText;

        /// <summary>
        /// The data before the modification
        /// </summary>
        byte[] before;

        /// <summary>
        /// The data after the modification
        /// </summary>
        byte[] after;

        /// <summary>
        /// True if the row count changed with this undo item
        /// </summary>
        bool rowCountChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        internal URFullCopy(string displayText, byte[] before, byte[] after, bool rowCountChanged)
        {
            this.displayText = displayText;
            this.before = before;
            this.after = after;
            this.rowCountChanged = rowCountChanged;
        }

        /// <summary>
        /// Get the message to display in the undo-redo menu
        /// </summary>
        public override string DisplayText
        {
            get
            {
                // The caption is the multi-row prefix, a space, and the given text.
                string msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MultiRow");
                msg = msg + " " + this.displayText;
                return msg;
            }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.BigChange"/>
        /// </summary>
        public override bool BigChange
        {
            get { return true; }
        }

        /// <summary>
        /// True if the row count changed with this undo item
        /// </summary>
        public bool RowCountChanged
        {
            get { return this.rowCountChanged; }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.ProvidersToRun"/>
        /// </summary>
        public override InfoProvisionType ProvidersToRun
        {
            get { return InfoProvisionType.OnlyFast; }
        }

        #region Undo, Redo

        internal override void FullUndo(TranslationDocumentCore docData)
        {
            // The whole document is rebuilt from the stored bytes; only FullUndo and FullRedo are
            // overridden, so the row-level Undo and Redo still return -1.
            docData.RestoreForUndoRedo(new ByteBuffer(this.before, this.before.Length));
        }

        internal override void FullRedo(TranslationDocumentCore docData)
        {
            docData.RestoreForUndoRedo(new ByteBuffer(this.after, this.after.Length));
        }

        #endregion

    }
}
