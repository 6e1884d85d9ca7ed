/*
 * Immutable settings for an automated MQXLIFF export. They hold whether the skeleton and preview
 * and the major version history are included, whether the output is compressed, and the export
 * path rule. The scope is passed to AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class MQXLIFFExportSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly bool IncludeSkeletonAndPreview;
		[DataMember] public readonly bool IncludeMajorVersionHistory;
		[DataMember] public readonly bool ExportAsCompressed;
		[DataMember] public readonly string ExportPathRule;

		public MQXLIFFExportSettings(AutomatedActionScope scope, bool includeSkeletonAndPreview, bool includeMajorVersionHistory, bool exportAsCompressed, string exportPathRule) : base(scope) {
			this.IncludeSkeletonAndPreview = includeSkeletonAndPreview;
			this.IncludeMajorVersionHistory = includeMajorVersionHistory;
			this.ExportAsCompressed = exportAsCompressed;
			this.ExportPathRule = exportPathRule;
		}
	}
}
