/*
 * Provides memory settings: the project default, the settings for a given memory by GUID, and a
 * notice when a memory is removed from the project.
 */
using System;

namespace RentaZo.TranslationMemory.Common
{
    public interface ITMSettingsManager
    {
        TMSettings ProjectTMDefaultSettings { get; }

        /// <summary>
        /// The name states a fallback to the default, while the indexer below takes the same GUID.
        /// </summary>
        TMSettings GetTMSettingsForTMOrDefault(Guid tmGuid);

        TMSettings this[Guid tmGuid] { get; }

        void OnTMRemovedFromProject(Guid tmGuid);
    }
}
