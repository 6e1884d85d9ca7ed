/*
 * Flat, fully settable description of one TM: its identity and descriptive text, the context and
 * multiple-translation flags, its language pair, and its publication and read-only flags. Unlike
 * TBInfo, it holds a single LanguagePair rather than an array of languages.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class TMInfo
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Project { get; set; }
        [DataMember]
        public string Client { get; set; }
        [DataMember]
        public string Domain { get; set; }
        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public bool UseContext { get; set; }
        [DataMember]
        public bool AllowMultipleTranslations { get; set; }
        [DataMember]
        public LanguagePair LanguagePair { get; set; }
        /// <summary>
        /// True means not published, the inverse of TBInfo.IsPublished.
        /// </summary>
        [DataMember]
        public bool IsNotPublished { get; set; }
        [DataMember]
        public bool IsReadOnly { get; set; }
    }
}
