/*
 * Holds row counts for a project: the total and how many rows each confirmation stage or locking
 * has reached.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Overview {
    using System.Runtime.Serialization;

    [DataContract]
    public class ProjectProgress {

        [DataMember]
        public int All { get; private set; }

        [DataMember]
        public int TranslatorConfirmed { get; private set; }

        [DataMember]
        public int Reviewer1Confirmed { get; private set; }

        [DataMember]
        public int Reviewer2Confirmed { get; private set; }

        [DataMember]
        public int Locked { get; private set; }

        /// <summary>
        /// Stores the five counts as given. It does not check that they are non-negative or at most
        /// All; for example, all 100 with translatorConfirmed 120 is accepted unchanged.
        /// </summary>
        public ProjectProgress(
            int all,
            int translatorConfirmed,
            int reviewer1Confirmed,
            int reviewer2Confirmed,
            int locked) {

            All = all;
            TranslatorConfirmed = translatorConfirmed;
            Reviewer1Confirmed = reviewer1Confirmed;
            Reviewer2Confirmed = reviewer2Confirmed;
            Locked = locked;
        }
    }
}
