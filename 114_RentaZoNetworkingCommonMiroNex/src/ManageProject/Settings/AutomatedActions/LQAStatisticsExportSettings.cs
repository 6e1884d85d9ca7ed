/*
 * Settings for an LQA statistics export: besides the scope held by AutomatedActionSettingsBase it
 * stores a grouping mode, a word-count mode, an export mode, a separator character and a path
 * rule, all fixed at construction.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class LQAStatisticsExportSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public LQAStatisticsGroupMode GroupMode { get; private set; }

		[DataMember]
		public WordCountMode WordCountMode { get; private set; }

		[DataMember]
		public LQAStatisticsExportMode ExportMode { get; private set; }

		/// <summary>
		/// A single char with no validation; default(char), '\0', is accepted like any other value.
		/// </summary>
		[DataMember]
		public char CSVSeparator { get; private set; }

		[DataMember]
		public string ExportPathRule { get; private set; }

		public LQAStatisticsExportSettings(AutomatedActionScope scope, LQAStatisticsGroupMode groupMode, WordCountMode wordCountMode, LQAStatisticsExportMode exportMode, char cSVSeparator, string exportPathRule)
			: base(scope)
		{
			GroupMode = groupMode;
			WordCountMode = wordCountMode;
			ExportMode = exportMode;
			CSVSeparator = cSVSeparator;
			ExportPathRule = exportPathRule;
		}
	}
}
