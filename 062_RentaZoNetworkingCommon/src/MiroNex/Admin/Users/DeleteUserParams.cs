/*
 * Carries the user ids for a delete request; the constructor copies any sequence into a new array
 * with ToArray, so a null sequence throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class DeleteUserParams
    {
        [DataMember]
        public Guid[] UserSids;

        public DeleteUserParams(IEnumerable<Guid> userSids)
        {
            UserSids = userSids.ToArray();
        }
    }
}
