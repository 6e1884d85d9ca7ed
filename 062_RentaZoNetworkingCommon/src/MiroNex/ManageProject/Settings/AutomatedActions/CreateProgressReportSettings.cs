/*
 * Uses only the common report settings: the constructor forwards all six arguments unchanged to
 * ReportSettingsBase and adds no members, so there are no export or file options.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class CreateProgressReportSettings : ReportSettingsBase
    {
        public CreateProgressReportSettings(
            AutomatedActionScope scope, double tagWordWeight, 
            double tagCharWeight, bool includeSpacesInCharCounts, 
            WordCountMode wordCountMode, string comment)
            : base(scope, tagWordWeight, tagCharWeight, 
                  includeSpacesInCharCounts, wordCountMode, comment)
        {
        }
    }
}
