/*
 * Bundles the options for the automatic assignment action on top of the scope kept by
 * AutomatedActionSettingsBase: three flags plus one AutoAssignDeadline each for the translator and
 * the two reviewers. The constructor sets everything once, and the object is serialized as a data
 * contract.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutoAssignSettings : AutomatedActionSettingsBase
    {
        [DataMember]
        public bool UseWeightedWordCount { get; private set; }

        [DataMember]
        public bool ChangeAlreadyAssigned { get; private set; }

        [DataMember]
        public bool SkipForCompletedDocuments { get; private set; }

        [DataMember]
        public AutoAssignDeadline TranslatorDeadline { get; private set; }

        [DataMember]
        public AutoAssignDeadline Reviewer1Deadline { get; private set; }

        [DataMember]
        public AutoAssignDeadline Reviewer2Deadline { get; private set; }

        /// <summary>
        /// Passes scope to the base constructor and stores the other values unchanged. The deadline
        /// objects are kept by reference, not copied, and any of them may be null.
        /// </summary>
        public AutoAssignSettings(AutomatedActionScope scope, bool useWeightedWordCount, bool changeAlreadyAssigned,
            bool skipForCompletedDocuments, AutoAssignDeadline translatorDeadline, AutoAssignDeadline reviewer1Deadline,
            AutoAssignDeadline reviewer2Deadline) : base(scope)
        {
            this.UseWeightedWordCount = useWeightedWordCount;
            this.ChangeAlreadyAssigned = changeAlreadyAssigned;
            this.SkipForCompletedDocuments = skipForCompletedDocuments;
            this.TranslatorDeadline = translatorDeadline;
            this.Reviewer1Deadline = reviewer1Deadline;
            this.Reviewer2Deadline = reviewer2Deadline;
        }
    }
}
