/*
 * Describes one QTerm filter: its id, name, description and whether it is the default. All four
 * values come from the constructor, and the private setters leave only the serializer able to
 * change them afterwards.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class QTermFilter
    {
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public bool IsDefault { get;  private set; }

        public QTermFilter(Guid id, string name, string description, bool isDefault)
        {
            Id = id;
            Name = name;
            Description = description;
            IsDefault = isDefault;
        }
    }
}
