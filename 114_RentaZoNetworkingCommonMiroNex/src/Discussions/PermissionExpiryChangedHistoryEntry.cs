/*
 * Records in a topic's history that the expiry date of a user's or group's permission changed,
 * keeping the old and the new date. Both dates are nullable, so either side of the change can be
 * stored without a date. The values arrive only through the constructor.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Common.Enums;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class PermissionExpiryChangedHistoryEntry : HistoryEntry
    {
        [DataMember]
        public string UserOrGroupName { get; private set; }

        [DataMember]
        public UserOrGroup UserOrGroup { get; private set; }

        [DataMember]
        public DateTime? FromValue { get; private set; }

        [DataMember]
        public DateTime? ToValue { get; private set; }

        /// <summary>
        /// The four shared fields go to HistoryEntry before the user or group name, its kind and
        /// the two dates are set.
        /// </summary>
        public PermissionExpiryChangedHistoryEntry(
            Guid topicGuid,
            HistoryEvent @event,
            DateTime createdDateUtc,
            UserInfo createdByUserInfo,
            string userOrGroupName,
            UserOrGroup userOrGroup,
            DateTime? fromValue,
            DateTime? toValue)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
            UserOrGroupName = userOrGroupName;
            UserOrGroup = userOrGroup;
            FromValue = fromValue;
            ToValue = toValue;
        }
    }
}
