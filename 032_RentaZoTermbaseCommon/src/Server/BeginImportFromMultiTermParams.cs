// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. Members from 167's protobuf registration (Files, Underscorize, AutoExpandMultiplePicklist,
// RemoveEntryAndTermLevelTopics; nested MappedField) and from 044's MultiTermImporter / 209's import job.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class BeginImportFromMultiTermParams
    {
        /// <summary>
        /// Uploaded file id -> file name.
        /// </summary>
        public Dictionary<Guid, string> Files { get; set; }
        public bool Underscorize { get; set; }
        public bool AutoExpandMultiplePicklist { get; set; }
        public bool RemoveEntryAndTermLevelTopics { get; set; }
        public Dictionary<TBMetaScope, List<MappedField>> MappedFields { get; set; }

        public BeginImportFromMultiTermParams()
        {
        }

        public BeginImportFromMultiTermParams(Dictionary<Guid, string> files, bool underscorize, bool autoExpandMultiplePicklist,
            bool removeEntryAndTermLevelTopics, Dictionary<TBMetaScope, List<MappedField>> mappedFields)
        {
            Files = files;
            Underscorize = underscorize;
            AutoExpandMultiplePicklist = autoExpandMultiplePicklist;
            RemoveEntryAndTermLevelTopics = removeEntryAndTermLevelTopics;
            MappedFields = mappedFields;
        }

        /// <summary>
        /// A MultiTerm field imported under another name (or the forbidden status field, with its values).
        /// </summary>
        [Serializable]
        public class MappedField
        {
            public string FieldName { get; set; }
            public string MappedFieldName { get; set; }
            public List<string> MappedValues { get; set; }
        }
    }
}
