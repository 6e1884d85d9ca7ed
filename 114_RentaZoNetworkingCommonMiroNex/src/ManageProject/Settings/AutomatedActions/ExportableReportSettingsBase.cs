/*
 * Abstract middle layer between ReportSettingsBase and concrete report settings such as
 * CreateReviewerChangeReportSettings, adding file-export options and a calculation mode. Its
 * protected constructor forwards the first six arguments to ReportSettingsBase and stores the
 * remaining five here, so subclasses must pass all eleven in this order.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public abstract class ExportableReportSettingsBase : ReportSettingsBase
	{
		[DataMember]
		public bool ExportToFile { get; private set; }

		[DataMember]
		public bool SeparateFiles { get; private set; }

		[DataMember]
		public ReportExportFormat ExportFormat { get; private set; }

		[DataMember]
		public string ExportPathRule { get; private set; }

		[DataMember]
		public ReportCalculationMode ReportCalculationMode { get; private set; }

		protected ExportableReportSettingsBase(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight, bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment, bool exportToFile, bool separateFiles, ReportExportFormat exportFormat, string exportPathRule, ReportCalculationMode reportCalculationMode)
			: base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, wordCountMode, comment)
		{
			// ExportToFile, SeparateFiles, ExportFormat and ExportPathRule are stored
			// independently; the path rule and format are kept even when ExportToFile is false.
			ExportToFile = exportToFile;
			SeparateFiles = separateFiles;
			ExportFormat = exportFormat;
			ExportPathRule = exportPathRule;
			ReportCalculationMode = reportCalculationMode;
		}
	}
}
