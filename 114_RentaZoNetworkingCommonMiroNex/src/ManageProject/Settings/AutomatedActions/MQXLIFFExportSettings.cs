/*
 * Settings for an MQXLIFF export: the scope goes to AutomatedActionSettingsBase, and three content
 * or packaging flags plus an ExportPathRule are stored here as passed.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class MQXLIFFExportSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public bool IncludeSkeletonAndPreview { get; private set; }

		[DataMember]
		public bool IncludeMajorVersionHistory { get; private set; }

		[DataMember]
		public bool ExportAsCompressed { get; private set; }

		/// <summary>
		/// Declared here rather than inherited from DocumentExportSettingsBase, so this type cannot
		/// be handled through that base.
		/// </summary>
		[DataMember]
		public string ExportPathRule { get; private set; }

		public MQXLIFFExportSettings(AutomatedActionScope scope, bool includeSkeletonAndPreview, bool includeMajorVersionHistory, bool exportAsCompressed, string exportPathRule)
			: base(scope)
		{
			IncludeSkeletonAndPreview = includeSkeletonAndPreview;
			IncludeMajorVersionHistory = includeMajorVersionHistory;
			ExportAsCompressed = exportAsCompressed;
			ExportPathRule = exportPathRule;
		}
	}
}
