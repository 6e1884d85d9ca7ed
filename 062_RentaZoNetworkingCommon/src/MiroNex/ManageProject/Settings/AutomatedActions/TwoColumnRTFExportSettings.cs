/*
 * Immutable settings for an automated two-column RTF export, made of eight bool switches and an
 * export path rule. The switches control whether all documents go into one file, which extra data
 * is exported (comments, segment status, locked segments), how tags are shown, and whether a
 * second target column is added and left empty.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class TwoColumnRTFExportSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly bool ExportAllDocToSingleRTF;
		[DataMember] public readonly bool ExportComment;
		[DataMember] public readonly bool ExportSegStatus;
		[DataMember] public readonly bool ExportLockedSegments;
		[DataMember] public readonly bool FormatTagsWithStyle;
		[DataMember] public readonly bool ExportITagsFullText;
		/// <summary>
		/// SecondTargetColumnEmpty is stored regardless of ExportTwoTargetColumn, because the
		/// constructor does not relate the two values.
		/// </summary>
		[DataMember] public readonly bool ExportTwoTargetColumn;
		[DataMember] public readonly bool SecondTargetColumnEmpty;
		[DataMember] public readonly string ExportPathRule;

		public TwoColumnRTFExportSettings(AutomatedActionScope scope, bool exportAllDocToSingleRTF, bool exportComment, bool exportSegStatus, bool exportLockedSegments, bool formatTagsWithStyle, bool exportITagsFullText, bool exportTwoTargetColumn, bool secondTargetColumnEmpty, string exportPathRule) : base(scope) {
			this.ExportAllDocToSingleRTF = exportAllDocToSingleRTF;
			this.ExportComment = exportComment;
			this.ExportSegStatus = exportSegStatus;
			this.ExportLockedSegments = exportLockedSegments;
			this.FormatTagsWithStyle = formatTagsWithStyle;
			this.ExportITagsFullText = exportITagsFullText;
			this.ExportTwoTargetColumn = exportTwoTargetColumn;
			this.SecondTargetColumnEmpty = secondTargetColumnEmpty;
			this.ExportPathRule = exportPathRule;
		}
	}
}
