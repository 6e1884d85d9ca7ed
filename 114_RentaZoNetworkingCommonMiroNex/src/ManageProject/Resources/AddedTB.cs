/*
 * Describes one TB added to a project. Its id and optional filter id are fixed at construction,
 * while UseInQA stays publicly settable; leaving out the last argument stores null as the filter
 * id.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddedTB
    {
        [DataMember]
        public Guid Id { get; private set; }
        [DataMember]
        public bool UseInQA { get; set; }
        [DataMember]
        public Guid? QtermFilterId { get; private set; }

        public AddedTB(Guid id, bool useInQA, Guid? qtermFilterId = default(Guid?))
        {
            Id = id;
            UseInQA = useInQA;
            QtermFilterId = qtermFilterId;
        }
    }
}
