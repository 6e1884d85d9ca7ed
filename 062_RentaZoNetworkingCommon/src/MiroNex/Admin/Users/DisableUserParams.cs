/*
 * Carries the user ids for a disable request; any sequence is copied into a new array at
 * construction, and a null one throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class DisableUserParams
    {
        [DataMember]
        public Guid[] UserSids;

        public DisableUserParams(IEnumerable<Guid> userSids)
        {
            UserSids = userSids.ToArray();
        }
    }
}
