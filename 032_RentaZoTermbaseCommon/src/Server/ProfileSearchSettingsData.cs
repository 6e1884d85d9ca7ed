// Missing from the first commit (no part holds it): the base of the QTerm and discussion page parameters that
// carry the user's saved search settings; the protobuf registration (167) names these members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class ProfileSearchSettingsData
    {
        public Guid DocumentGuid;
        public int ProfileDBKey;
        public Guid ServerProjectGuid;
        public string UserSid;
    }
}
