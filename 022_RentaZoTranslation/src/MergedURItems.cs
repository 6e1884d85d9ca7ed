using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Common;

namespace RentaZo.Translation
{
    internal class MergedURItems : UndoRedoItem
    {
        private string displayText;
        private List<UndoRedoItem> items;
        private InfoProvisionType providersToRun;

        internal MergedURItems(string displayText, List<UndoRedoItem> items)
        {
            // Only single-row items may be merged. The merged item runs the highest ProvidersToRun
            // among them, starting from the enum's default value.
            foreach (UndoRedoItem uri in items)
            {
                if (!(uri is OneRowItem))
                    throw new InvalidOperationException("Only OneRowItems can be merged");
                if (uri.ProvidersToRun > this.providersToRun)
                    this.providersToRun = uri.ProvidersToRun;
            }
            
            this.items = items;
            this.displayText = displayText;
        }

        public override string DisplayText
        {
            get
            {
                string msgRowN = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                // The caption uses the first item's row, so an empty list throws here.
                msgRowN = string.Format(msgRowN, (this.items[0] as OneRowItem).RowIX + 1);
                msgRowN = msgRowN + " " + this.displayText;
                return msgRowN;
            }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.BigChange"/>
        /// </summary>
        public override bool BigChange
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.ProvidersToRun"/>
        /// </summary>
        public override InfoProvisionType ProvidersToRun
        {
            get { return this.providersToRun; }
        }

        internal override int Undo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            int retval = -1;
            //Starting with the last one
            for (int i = this.items.Count - 1; i >= 0; --i)
            {
                int rowIX = this.items[i].Undo(docData, needsUpdateOnView, ref rowsInNeedOfUpdate);
                //Save the first one as a return value - this will be the location where
                //the cursor will be positioned when all this is undone
                if (i == 0)
                    retval = rowIX;
            }
            return retval;
        }

        internal override int Redo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            int retval = -1;
            //Starting with the first one
            for (int i = 0; i < this.items.Count; ++i)
            {
                int rowIX = this.items[i].Redo(docData, needsUpdateOnView, ref rowsInNeedOfUpdate);
                //Save the first one as a return value - this will be the location where
                //the cursor will be positioned when all this is redone
                if (i == 0)
                    retval = rowIX;
            }
            return retval;
        }
    }
}
