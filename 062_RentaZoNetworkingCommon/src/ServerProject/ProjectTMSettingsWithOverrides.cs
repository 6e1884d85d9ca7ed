using System;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Together with project TM settings, overridden TM settings of memobanks completing the project TM.
    /// </summary>
    public class ProjectTMSettingsWithOverrides
    {
        /// <summary>
        /// Entries in TMSettingsForTMs, keyed by TM GUID, override these settings for each TM.
        /// </summary>
        public TMSettings ProjectTMSettings;
        /// <summary>
        /// Readonly reference that always starts empty; callers fill it in place.
        /// </summary>
        public readonly Dictionary<Guid, TMSettings> TMSettingsForTMs = new Dictionary<Guid, TMSettings>();
    }
}
