using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Updates the termbase properties
    /// </summary>
    [DataContract]
    public class TermbaseLightUpdatePropertyParams
    {
        /// <summary>
        /// This tells which termbase do we need to modify
        /// </summary>
        [DataMember]
        public Guid Guid { get; private set; }
        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// List of termbase language ISO codes
        /// </summary>
        [DataMember]
        public IEnumerable<string> Languages { get; private set; }
        [DataMember]
        public bool IsReadonly { get; private set; }

        /// <summary>
        /// Languages is stored as passed and may be null or empty; nothing checks it here.
        /// </summary>
        public TermbaseLightUpdatePropertyParams(Guid guid, string name, IEnumerable<string> languages, bool isReadonly)
        {
            Guid = guid;
            Name = name;
            Languages = languages;
            IsReadonly = isReadonly;
        }
    }
}
