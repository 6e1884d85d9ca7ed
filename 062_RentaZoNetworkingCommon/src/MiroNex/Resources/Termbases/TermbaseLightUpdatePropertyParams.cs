/*
 * Carries a termbase GUID with a name, a language sequence and a read-only flag. The free-text
 * metadata is held separately by TermbaseLightUpdateMetaInfoParams.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightUpdatePropertyParams
    {
        [DataMember]
        public readonly System.Guid Guid;

        [DataMember]
        public readonly string Name;

        /// <summary>
        /// An IEnumerable&lt;string&gt; kept as passed, so a lazy query is enumerated only when
        /// something reads it.
        /// </summary>
        [DataMember]
        public readonly IEnumerable<string> Languages;

        [DataMember]
        public readonly bool IsReadonly;

        public TermbaseLightUpdatePropertyParams(
            System.Guid guid,
            string name,
            IEnumerable<string> languages,
            bool isReadonly
            )
        {
            Guid = guid;
            Name = name;
            Languages = languages;
            IsReadonly = isReadonly;
        }
    }
}
