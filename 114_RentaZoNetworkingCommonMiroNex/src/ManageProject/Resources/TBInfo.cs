/*
 * Flat, fully settable description of one TB as it is serialized: its identity, descriptive text
 * fields, state flags and the languages it covers.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class TBInfo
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
        public bool IsModerated { get; set; }
        /// <summary>
        /// TBInfo states publication positively, whereas TMInfo carries IsNotPublished, so one of
        /// the two must be inverted when mapping both types to a shared view.
        /// </summary>
        [DataMember]
        public bool IsPublished { get; set; }
        [DataMember]
        public string[] Languages { get; set; }
        [DataMember]
        public bool IsReadOnly { get; set; }
        [DataMember]
        public bool IsQTerm { get; set; }
    }
}
