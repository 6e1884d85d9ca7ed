/*
 * Holds the selectable values for the user, document name and target language fields of
 * LoadHistoryFilter.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System.Runtime.Serialization;

    [DataContract]
    public class LoadHistoryFilterOptions {
        [DataMember]
        public string[] ModifierUsers { get; private set; }

        [DataMember]
        public string[] DocumentNames { get; private set; }

        [DataMember]
        public string[] TargetLanguageCodes { get; private set; }

        /// <summary>
        /// Stores the arrays as passed, with no copying or null checks. Because the setters are
        /// private, only this constructor and the serializer can assign them.
        /// </summary>
        public LoadHistoryFilterOptions(
            string[] modifierUsers,
            string[] documentNames,
            string[] targetLanguageCodes) {

            this.ModifierUsers = modifierUsers;
            this.DocumentNames = documentNames;
            this.TargetLanguageCodes = targetLanguageCodes;
        }
    }
}
