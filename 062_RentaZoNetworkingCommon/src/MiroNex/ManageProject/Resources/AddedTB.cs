/*
 * Per-project TB entry holding the TB's Id, whether it takes part in QA, and an optional QTerm
 * filter id that is null when the caller omits it.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddedTB
    {
        [DataMember] public readonly Guid Id;
        [DataMember] public bool UseInQA;
        [DataMember] public readonly Guid? QtermFilterId;

        public AddedTB(Guid id, bool useInQA, Guid? qtermFilterId = null)
        {
            Id = id;
            UseInQA = useInQA;
            QtermFilterId = qtermFilterId;
        }
    }
}
