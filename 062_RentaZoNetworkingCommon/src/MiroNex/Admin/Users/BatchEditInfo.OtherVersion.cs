/*
 * Extends UserPropertyEditInfo with the ids of the users a batch edit applies to.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class BatchEditInfo : UserPropertyEditInfo
    {
        [DataMember]
        public Guid[] UserIds;
    }
}
