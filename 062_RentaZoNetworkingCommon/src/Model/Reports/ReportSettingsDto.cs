/*
 * Options shared by report generators: tag weights for character and word counts, counting and
 * distance modes, version choice, nested reviewer-change and change-track options, and output
 * flags. Three subtypes extend it with their own members.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    /// <summary>
    /// Subtype tags start at 101, clear of the base member tags 1 to 11, because both use the same
    /// field-number space in the base message.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(101, typeof(AnalysisReportSettingsDto))]
    [ProtoInclude(102, typeof(EditDistanceReportSettingsDto))]
    [ProtoInclude(103, typeof(LqaStatisticsSettingsDto))]
    
    public class ReportSettingsDto
    {
        [ProtoMember(1)]
        public double TagWeightChar { get; set; }
        [ProtoMember(2)]
        public double TagWeightWord { get; set; }
        [ProtoMember(3)]
        public bool IncludeSpacesInCharCount { get; set; }
        /// <summary>
        /// These modes are carried as raw short codes with no validation in this type.
        /// </summary>
        [ProtoMember(4)]
        public short WordCountMode { get; set; }
        [ProtoMember(5)]
        public short DistanceMeasurement { get; set; }
        [ProtoMember(6)]
        public short VersionsToUse { get; set; }
        /// <summary>
        /// Nested option objects have no initializer, so they are null unless a caller sets them.
        /// </summary>
        [ProtoMember(7)]
        public ReviewerChangeReportCreationSettingsDto ReviewerChangeReportCreationSettings { get; set; }
        [ProtoMember(8)]
        public bool RepetitionPreferenceOver100 { get; set; }
        [ProtoMember(9)]
        public ChangeTrackReportSettingsDto ChangeTrackReportSettings { get; set; }
        [ProtoMember(10)]
        public bool CalculateForSlices { get; set; }
        [ProtoMember(11)]
        public bool ShowResultsForEachFile { get; set; }
    }
}
