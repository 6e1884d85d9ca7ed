/*
 * Abstract base for automated report settings. It adds tag word and char weights, the
 * spaces-in-char-count rule, the word count mode and a comment to the scope held by
 * AutomatedActionSettingsBase.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public abstract class ReportSettingsBase : AutomatedActionSettingsBase
    {
        [DataMember]
        public double TagWordWeight { get; private set; }
        [DataMember]
        public double TagCharWeight { get; private set; }
        [DataMember]
        public bool IncludeSpacesInCharCounts { get; private set; }
        [DataMember]
        public WordCountMode WordCountMode { get; private set; }
        [DataMember]
        public string Comment { get; private set; }

        /// <summary>
        /// The constructor is protected, so only subclasses build this type. Word weight comes
        /// before char weight, the reverse of AnalysisReportSettings, and two adjacent doubles
        /// passed by position swap silently.
        /// </summary>
        protected ReportSettingsBase(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight, bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment)
            : base(scope)
        {
            TagWordWeight = tagWordWeight;
            TagCharWeight = tagCharWeight;
            IncludeSpacesInCharCounts = includeSpacesInCharCounts;
            WordCountMode = wordCountMode;
            Comment = comment;
        }
    }
}
