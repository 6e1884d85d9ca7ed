/*
 * A report-settings type that adds no members of its own: its constructor hands every argument
 * unchanged to ReportSettingsBase, so all of its state lives in that base.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[System.Runtime.Serialization.DataContract]
	public class CreateProgressReportSettings : ReportSettingsBase
	{
		public CreateProgressReportSettings(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight, bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment)
			: base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, wordCountMode, comment)
		{
		}
	}
}
