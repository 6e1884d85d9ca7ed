/*
 * Immutable description of one QTerm filter: its id, display name, description, and whether it is
 * the default. QTermFiltersData groups these filters in lists under Guid keys, and all four values
 * are fixed at construction.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class QTermFilter
    {
        [DataMember] public readonly Guid Id;
        [DataMember] public readonly string Name;
        [DataMember] public readonly string Description;
        [DataMember] public readonly bool IsDefault;

        public QTermFilter(Guid id, string name, string description, bool isDefault)
        {
            Id = id;
            Name = name;
            Description = description;
            IsDefault = isDefault;
        }
    }
}
