/*
 * Enforces the call order of a cell-based writer: Configure, then header cells, then the end of
 * the header row, then content cells and content row ends, then the end of the file. Each Check
 * method throws "Incorrect state" when called out of order and otherwise moves the state on; a
 * second Configure or any call after EndFile throws.
 */
using System;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.Legacy
{
    public class CellBasedStateManager
    {
        private WriteStates state;

        public void CheckConfigure()
        {
            if (this.state != WriteStates.UnInitialized)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.Header;
        }

        public void CheckEndContentRow()
        {
            if (this.state != WriteStates.Content)
            {
                throwIncorrectState();
            }
        }

        /// <summary>
        /// EndFile is accepted once the header row has ended, even if no content row was written.
        /// </summary>
        public void CheckEndFile()
        {
            if (this.state != WriteStates.Content)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.Done;
        }

        public void CheckEndHeaderRow()
        {
            if (this.state != WriteStates.Header)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.Content;
        }

        public void CheckWriteContentCell()
        {
            if (this.state != WriteStates.Content)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.Content;
        }

        public void CheckWriteHeaderCell()
        {
            if (this.state != WriteStates.Header)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.Header;
        }

        private void throwIncorrectState()
        {
            throw new Exception("Incorrect state");
        }
    }
}
