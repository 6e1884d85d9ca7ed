/*
 * Guards the order of calls for writing a cell-based file by checking each call against the
 * current state and throwing "Incorrect state" on a wrong order. The allowed order is Configure,
 * then header cells, then EndHeaderRow, then content cells and row ends, then EndFile.
 */
using System;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.Export
{
    public class CellBasedStateManager
    {

        private WriteStates state;

        /// <summary>
        /// Allowed only once, from UnInitialized; it opens the header phase.
        /// </summary>
        public void CheckConfigure()
        {
            if (state != WriteStates.UnInitialized)
                ThrowIncorrectState();
            state = WriteStates.Header;
        }

        public void CheckEndContentRow()
        {
            if (state != WriteStates.Content)
                ThrowIncorrectState();
        }

        /// <summary>
        /// Allowed only in the content phase, so EndHeaderRow must come first even when no rows
        /// follow; after it, every check fails.
        /// </summary>
        public void CheckEndFile()
        {
            if (state != WriteStates.Content)
                ThrowIncorrectState();
            state = WriteStates.Done;
        }

        public void CheckEndHeaderRow()
        {
            if (state != WriteStates.Header)
                ThrowIncorrectState();
            state = WriteStates.Content;
        }

        public void CheckWriteContentCell()
        {
            if (state != WriteStates.Content)
                ThrowIncorrectState();
            state = WriteStates.Content;
        }

        public void CheckWriteHeaderCell()
        {
            if (state != WriteStates.Header)
                ThrowIncorrectState();
            state = WriteStates.Header;
        }

        private void ThrowIncorrectState()
        {
            throw new Exception(@"Incorrect state");
        }
    }
}
