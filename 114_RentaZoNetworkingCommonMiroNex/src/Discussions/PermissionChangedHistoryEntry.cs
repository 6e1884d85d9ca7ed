/*
 * Records in a topic's history that a permission changed for a named user or group. One
 * constructor takes the two values directly. The other decodes them from a stored byte blob, so
 * both paths fill the same two fields.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Common.Enums;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class PermissionChangedHistoryEntry : HistoryEntry
    {
        [DataMember]
        public string UserOrGroupName { get; private set; }

        [DataMember]
        public UserOrGroup UserOrGroup { get; private set; }

        public PermissionChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, string userOrGroupName, UserOrGroup userOrGroup)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
            this.UserOrGroupName = userOrGroupName;
            this.UserOrGroup = userOrGroup;
        }

        /// <summary>
        /// The blob must hold a length-prefixed string followed by a four-byte little-endian Int32,
        /// in that order, which is how BinaryReader reads them. A blob that ends early throws
        /// EndOfStreamException. The integer is cast to UserOrGroup without a range check.
        /// </summary>
        public PermissionChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
            using (MemoryStream ms = new MemoryStream(historyData))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    this.UserOrGroupName = br.ReadString();
                    this.UserOrGroup = (UserOrGroup)br.ReadInt32();
                }
            }
        }
    }
}
