/*
 * Options for an automated two-column RTF export: whether all documents go into a single RTF,
 * which extras are written (comments, segment status, locked segments, styled tags, full tag
 * text), whether a second target column is added and left empty, and the export path rule.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class TwoColumnRTFExportSettings : AutomatedActionSettingsBase
    {
        [DataMember]
        public bool ExportAllDocToSingleRTF { get; private set; }
        [DataMember]
        public bool ExportComment { get; private set; }
        [DataMember]
        public bool ExportSegStatus { get; private set; }
        [DataMember]
        public bool ExportLockedSegments { get; private set; }
        [DataMember]
        public bool FormatTagsWithStyle { get; private set; }
        [DataMember]
        public bool ExportITagsFullText { get; private set; }
        [DataMember]
        public bool ExportTwoTargetColumn { get; private set; }
        [DataMember]
        public bool SecondTargetColumnEmpty { get; private set; }
        [DataMember]
        public string ExportPathRule { get; private set; }

        /// <summary>
        /// Eight booleans come in a row in property order, so a swapped argument still compiles;
        /// named arguments help. SecondTargetColumnEmpty is stored even when ExportTwoTargetColumn
        /// is false, because the constructor does not check the pair.
        /// </summary>
        public TwoColumnRTFExportSettings(AutomatedActionScope scope, bool exportAllDocToSingleRTF, bool exportComment, bool exportSegStatus, 
            bool exportLockedSegments, bool formatTagsWithStyle, bool exportITagsFullText, bool exportTwoTargetColumn, bool secondTargetColumnEmpty, 
            string exportPathRule) : base(scope)
        {
            ExportAllDocToSingleRTF = exportAllDocToSingleRTF;
            ExportComment = exportComment;
            ExportSegStatus = exportSegStatus;
            ExportLockedSegments = exportLockedSegments;
            FormatTagsWithStyle = formatTagsWithStyle;
            ExportITagsFullText = exportITagsFullText;
            ExportTwoTargetColumn = exportTwoTargetColumn;
            SecondTargetColumnEmpty = secondTargetColumnEmpty;
            ExportPathRule = exportPathRule;
        }
    }
}
