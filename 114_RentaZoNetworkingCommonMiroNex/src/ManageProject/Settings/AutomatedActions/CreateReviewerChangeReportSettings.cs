/*
 * Settings for a reviewer-change report, layered on ExportableReportSettingsBase: the constructor
 * forwards its first eleven arguments (report and export options) up the chain and keeps the last
 * six here. It carries two sets of tag weights, the double tagWordWeight and tagCharWeight passed
 * to the base and the float CharWeightOfTag and WordWeightOfTag stored on this class, and nothing
 * links them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class CreateReviewerChangeReportSettings : ExportableReportSettingsBase
	{
		[DataMember]
		public UsersToIncludeOption UsersToInclude { get; private set; }

		[DataMember]
		public List<string> Users { get; private set; }

		[DataMember]
		public float CharWeightOfTag { get; private set; }

		[DataMember]
		public float WordWeightOfTag { get; private set; }

		[DataMember]
		public bool IncludeDocsWithoutChange { get; private set; }

		[DataMember]
		public bool CreateSeperateForEachDoc { get; private set; }

		public CreateReviewerChangeReportSettings(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight, bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment, bool exportToFile, bool separateFiles, ReportExportFormat exportFormat, string exportPathRule, ReportCalculationMode reportCalculationMode, UsersToIncludeOption usersToInclude, List<string> users, float charWeightOfTag, float wordWeightOfTag, bool includeDocsWithoutChange, bool createSeperateForEachDoc)
			: base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, wordCountMode, comment, exportToFile, separateFiles, exportFormat, exportPathRule, reportCalculationMode)
		{
			UsersToInclude = usersToInclude;
			// The list reference is stored as given, not copied, so later changes to the caller's
			// list show up here; null is accepted.
			Users = users;
			CharWeightOfTag = charWeightOfTag;
			WordWeightOfTag = wordWeightOfTag;
			IncludeDocsWithoutChange = includeDocsWithoutChange;
			CreateSeperateForEachDoc = createSeperateForEachDoc;
		}
	}
}
