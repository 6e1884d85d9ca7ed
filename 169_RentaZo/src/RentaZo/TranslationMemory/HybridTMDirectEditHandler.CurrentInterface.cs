using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// The members of the current ITMDirectEditHandler that the hybrid handler's file (of an older
    /// interface) lacks: like the rest of it, they are served by the old engine's handler.
    /// </summary>
    public partial class HybridTMDirectEditHandler
    {
        public void CreateQuerySession(ulong roleMaskNPenalties)
        {
            this.oldTMEditHandler.CreateQuerySession(roleMaskNPenalties);
        }

        public void SwitchToQuerySession(ulong roleMaskNPenalties)
        {
            this.oldTMEditHandler.SwitchToQuerySession(roleMaskNPenalties);
        }

        public IQueryWindow QueryWindow
        {
            get { return this.oldTMEditHandler.QueryWindow; }
        }

        public Guid TMGuid
        {
            get { return this.oldTMEditHandler.TMGuid; }
        }

        public void Touch()
        {
            this.oldTMEditHandler.Touch();
        }
    }
}
