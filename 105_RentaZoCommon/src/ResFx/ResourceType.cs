using System;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// resource type definitions
    /// </summary>
    [Serializable]
    public enum ResourceType
    {
        Local,

        Remote,

        Offline,

        Plugin,

        /// <summary>
        /// Kept at the explicit value 4 so stored values of the other members still read back
        /// correctly.
        /// </summary>
        [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
        LanguageTerminal = 4
    }
}
