/*
 * Carries the settings of an automatic-assignment action: three flags and one AutoAssignDeadline
 * each for the translator, first reviewer and second reviewer, on top of the Scope kept by
 * AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutoAssignSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly bool UseWeightedWordCount;
        [DataMember] public readonly bool ChangeAlreadyAssigned;
        [DataMember] public readonly bool SkipForCompletedDocuments;
        [DataMember] public readonly AutoAssignDeadline TranslatorDeadline;
        [DataMember] public readonly AutoAssignDeadline Reviewer1Deadline;
        [DataMember] public readonly AutoAssignDeadline Reviewer2Deadline;
        /// <summary>
        /// Passes scope to the base constructor, which runs before this body, then stores the
        /// remaining arguments unchanged; none of the three deadlines is checked, so a null
        /// deadline is kept as null.
        /// </summary>
        public AutoAssignSettings(AutomatedActionScope scope, bool useWeightedWordCount, bool changeAlreadyAssigned, bool skipForCompletedDocuments, AutoAssignDeadline translatorDeadline, AutoAssignDeadline reviewer1Deadline, AutoAssignDeadline reviewer2Deadline)
            : base(scope)
        {
            UseWeightedWordCount = useWeightedWordCount;
            ChangeAlreadyAssigned = changeAlreadyAssigned;
            SkipForCompletedDocuments = skipForCompletedDocuments;
            TranslatorDeadline = translatorDeadline;
            Reviewer1Deadline = reviewer1Deadline;
            Reviewer2Deadline = reviewer2Deadline;
        }
    }
}
