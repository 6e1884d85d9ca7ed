/*
 * Snapshot of a project's overview for the client. It holds row-level progress in ProjectProgress,
 * counts of documents not started, in progress and finished, a missed-deadline count, and one User
 * entry per person with their own progress.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Overview {

    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.Common;

    [DataContract]
    public class OverviewClientData {

        [DataMember]
        public ProjectProgress Progress { get; private set; }

        [DataMember]
        public int DocumentNotStartedCount { get; private set; }

        [DataMember]
        public int DocumentInProgressCount { get; private set; }

        [DataMember]
        public int DocumentFinishedCount { get; private set; }

        /// <summary>
        ///     Active and at least once missed deadline.
        /// </summary>
        [DataMember]
        public int DeadlineMissedCount { get; private set; }

        [DataMember]
        public User[] Users { get; private set; }

        /// <summary>
        /// Assigns each argument unchanged, with no validation. The three document counts need not
        /// add up to any total, and Users may be null. The setters are private, so only this
        /// constructor and deserialization write the values.
        /// </summary>
        public OverviewClientData(
            ProjectProgress progress,
            int documentNotStartedCount,
            int documentInProgressCount,
            int documentFinishedCount,
            int deadlineMissedCount,
            User[] users) {

            Progress = progress;
            DocumentNotStartedCount = documentNotStartedCount;
            DocumentInProgressCount = documentInProgressCount;
            DocumentFinishedCount = documentFinishedCount;
            DeadlineMissedCount = deadlineMissedCount;
            Users = users;
        }
    }
}
