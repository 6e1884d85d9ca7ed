/*
 * One person on the project overview, with identity, display name, personal progress and a
 * missed-deadline flag.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Overview {

    using System;
    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.Common;

    [DataContract]
    public class User {

        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public string Username { get; private set; }

        [DataMember]
        public string FullName { get; private set; }

        [DataMember]
        public UserProgressInfo ProgressInfo { get; private set; }

        [DataMember]
        public bool DeadlineMissed { get; private set; }

        /// <summary>
        /// Copies each argument as is. DeadlineMissed is a separate flag, not computed from
        /// ProgressInfo, so the caller must keep the two consistent.
        /// </summary>
        public User(
            Guid id,
            string username,
            string fullName,
            UserProgressInfo progressInfo,
            bool deadlineMissed) {

            Id = id;
            Username = username;
            FullName = fullName;
            ProgressInfo = progressInfo;
            DeadlineMissed = deadlineMissed;
        }
    }
}
