using System;
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Together with project corpus settings, overridden corpus settings of project corpuses.
    /// </summary>
    public class ProjectCorpusSettingsWithOverrides
    {
        /// <summary>
        /// Corpus settings for the project itself. Lookup and query settings are irrelevant for reference documents, so those are not
        /// included in these settings.
        /// </summary>
        public CorpusSettings ProjectCorpusSettings;
        /// <summary>
        /// Settings for project's referenced corpuses by corpus GUID.
        /// </summary>
        public readonly Dictionary<Guid, CorpusSettings> SettingsForCorpuses = new Dictionary<Guid, CorpusSettings>();
    }
}
