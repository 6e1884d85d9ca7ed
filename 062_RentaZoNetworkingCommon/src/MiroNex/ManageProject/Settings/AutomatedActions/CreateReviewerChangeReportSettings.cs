/*
 * Extends the exportable report settings with a UsersToIncludeOption, an explicit user list, float
 * tag weights, and flags for documents without changes and for a separate output per document.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class CreateReviewerChangeReportSettings : ExportableReportSettingsBase
    {
        [DataMember] public readonly UsersToIncludeOption UsersToInclude;
        /// <summary>
        /// Kept as the caller's list reference; the constructor does not compare it with
        /// UsersToInclude, so it may be null or empty whichever option is chosen.
        /// </summary>
        [DataMember] public readonly List<string> Users;
        [DataMember] public readonly float CharWeightOfTag;
        [DataMember] public readonly float WordWeightOfTag;
        [DataMember] public readonly bool IncludeDocsWithoutChange;
        [DataMember] public readonly bool CreateSeperateForEachDoc;

        /// <summary>
        /// Forwards the first eleven arguments to ExportableReportSettingsBase and stores the rest.
        /// The double pair tagWordWeight and tagCharWeight goes to the base, while the float pair
        /// charWeightOfTag and wordWeightOfTag is kept here, and neither pair is copied into the
        /// other. The base pair comes word then char, this pair char then word.
        /// </summary>
        public CreateReviewerChangeReportSettings(
            AutomatedActionScope scope, double tagWordWeight, 
            double tagCharWeight, bool includeSpacesInCharCounts, 
            WordCountMode wordCountMode, string comment, 
            bool exportToFile, bool separateFiles, 
            ReportExportFormat exportFormat, string exportPathRule, 
            ReportCalculationMode reportCalculationMode, 
            UsersToIncludeOption usersToInclude, List<string> users, 
            float charWeightOfTag, float wordWeightOfTag, 
            bool includeDocsWithoutChange, bool createSeperateForEachDoc)
            : base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, 
                  wordCountMode, comment, exportToFile, separateFiles, exportFormat, 
                  exportPathRule, reportCalculationMode)
        {
            UsersToInclude = usersToInclude;
            Users = users;
            CharWeightOfTag = charWeightOfTag;
            WordWeightOfTag = wordWeightOfTag;
            IncludeDocsWithoutChange = includeDocsWithoutChange;
            CreateSeperateForEachDoc = createSeperateForEachDoc;
        }
    }
}
