/*
 * Settings for exporting LQA error lists: the scope goes to AutomatedActionSettingsBase, and the
 * single-file flag, the export mode and the path rule are stored here exactly as passed, with no
 * check that the path rule is non-null or non-empty.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class LQAErrorListExportSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public bool AllReportsToOneFile { get; private set; }

		[DataMember]
		public LQAErrorListExportMode ExportMode { get; private set; }

		[DataMember]
		public string ExportPathRule { get; private set; }

		public LQAErrorListExportSettings(AutomatedActionScope scope, bool allReportsToOneFile, LQAErrorListExportMode exportMode, string exportPathRule)
			: base(scope)
		{
			AllReportsToOneFile = allReportsToOneFile;
			ExportMode = exportMode;
			ExportPathRule = exportPathRule;
		}
	}
}
