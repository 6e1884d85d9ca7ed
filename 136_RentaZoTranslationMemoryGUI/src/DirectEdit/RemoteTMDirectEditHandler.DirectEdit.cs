using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    /// <summary>
    /// Written from the current ITMDirectEditHandler (083) for the older remote direct-edit handler
    /// (src/DirectEdit/RemoteTMDirectEditHandler.cs): the members that interface asks for and the
    /// older file lacks.
    /// </summary>
    public partial class RemoteTMDirectEditHandler
    {
        /// <summary>
        /// The memory this session edits; set by the constructor.
        /// </summary>
        public Guid TMGuid { get; private set; }

        /// <summary>
        /// A remote session has no local query window: items come one at a time through
        /// GetCurrentQueryWindowItem, so this is null.
        /// </summary>
        public IQueryWindow QueryWindow
        {
            get { return null; }
        }
    }
}
