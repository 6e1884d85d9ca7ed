using System;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased
{
    /// <summary>
    /// Enforces the write order Configure, header cells, EndHeaderRow, then content cells and row
    /// ends, then EndFile. Any call made out of that order throws.
    /// </summary>
    public class CellBasedStateManager
    {
        private WriteStates state;

        public void CheckConfigure()
        {
            if (this.state != WriteStates.INIT)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.CONFIGURED;
        }

        public void CheckEndContentRow()
        {
            if (this.state != WriteStates.CONTENT_ROW)
            {
                throwIncorrectState();
            }
        }

        public void CheckEndFile()
        {
            // EndFile is allowed only after EndHeaderRow, so a file must have its header row ended
            // even when it has no rows.
            if (this.state != WriteStates.CONTENT_ROW)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.END;
        }

        public void CheckEndHeaderRow()
        {
            if (this.state != WriteStates.CONFIGURED)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.CONTENT_ROW;
        }

        public void CheckWriteContentCell()
        {
            if (this.state != WriteStates.CONTENT_ROW)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.CONTENT_ROW;
        }

        public void CheckWriteHeaderCell()
        {
            if (this.state != WriteStates.CONFIGURED)
            {
                throwIncorrectState();
            }

            this.state = WriteStates.CONFIGURED;
        }

        private void throwIncorrectState()
        {
            throw new Exception("Incorrect state");
        }
    }
}
