/*
 * Holds the read-only options a report is calculated with: tag weights, character and word
 * counting choices, distance and version settings, and optional reviewer-change or change-track
 * settings. The full constructor sets the counting options. Each one-argument constructor sets
 * only its settings object and leaves the other fields at their initializers or defaults.
 * CompactSave and the ByteBuffer constructor carry, in the same order, flags 1–3, the two weights,
 * three short settings and, when flag 3 is set, the reviewer-change settings.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Runtime.Serialization;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.POVReports
{
    /// <summary>
    /// KnownType lets a data-contract serializer accept these derived types where a ReportSettings
    /// is declared.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AnalysisReportSettings))]
    [KnownType(typeof(RentaZo.Project.Reports.LqaStatisticsReportSettings))]
    [KnownType(typeof(EditDistanceReportSettings))]
    public class ReportSettings : ICompactSerializable
    {
        public readonly double TagWeightChar, TagWeightWord;
        [OptionalField]
        public readonly bool IncludeSpacesInCharCount;
        /// <summary>
        /// The initializers of 1 and true still hold after the one-argument constructors; binary
        /// deserialization runs no constructor, so an older stream lacking these fields leaves 0
        /// and false.
        /// </summary>
        [OptionalField]
        public readonly short WordCountMode = (short)1;
        [OptionalField]
        public readonly bool RepetitionPreferenceOver100 = true;
        [OptionalField]
        public readonly short DistanceMeasurement;
        [OptionalField]
        public readonly short VersionsToUse;
        [OptionalField]
        public readonly ReviewerChangeReportCreationSettings ReviewerChangeReportCreationSettings;
        [OptionalField]
        public readonly ChangeTrackReportSettings ChangeTrackReportSettings;
        [OptionalField]
        public readonly bool CalculateForSlices;
        [OptionalField]
        public readonly bool ShowResultsForEachFile;

        public ReportSettings(double tagWeightChar, double tagWeightWord, bool includeSpacesInCharCount, short wordCountMode, bool repetitionPreferenceOver100, short distMeasurement, short versionsToUse, bool calculateForSlices = false, bool showResultsForEachFile = false)
        {
            this.IncludeSpacesInCharCount = includeSpacesInCharCount;
            this.RepetitionPreferenceOver100 = repetitionPreferenceOver100;
            this.TagWeightWord = tagWeightWord;
            this.TagWeightChar = tagWeightChar;
            this.WordCountMode = wordCountMode;
            this.DistanceMeasurement = distMeasurement;
            this.VersionsToUse = versionsToUse;
            this.CalculateForSlices = calculateForSlices;
            this.ShowResultsForEachFile = showResultsForEachFile;
        }

        public ReportSettings(ReviewerChangeReportCreationSettings reviewerChangeReportSettings)
        {
            this.ReviewerChangeReportCreationSettings = reviewerChangeReportSettings;
        }

        public ReportSettings(ChangeTrackReportSettings changeTrackReportSettings)
        {
            this.ChangeTrackReportSettings = changeTrackReportSettings;
        }

        /// <summary>
        /// Virtual so derived settings types can extend the compact form;
        /// ChangeTrackReportSettings, CalculateForSlices and ShowResultsForEachFile are not written
        /// here, so reading back leaves them null and false.
        /// </summary>
        public virtual void CompactSave(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf, false, false);	//No series save

            if (this.IncludeSpacesInCharCount) helper.SetFlag(1);
            if (this.RepetitionPreferenceOver100) helper.SetFlag(2);
            // Casting to object makes this a plain reference check, bypassing any == operator the
            // settings type may define.
            if ((object)ReviewerChangeReportCreationSettings != null) helper.SetFlag(3);

            helper.SaveFlags();

            buf.WriteDouble(TagWeightChar);
            buf.WriteDouble(TagWeightWord);
            buf.WriteCompactNumber(WordCountMode);
            buf.WriteCompactNumber(DistanceMeasurement);
            buf.WriteCompactNumber(VersionsToUse);
            
            // Written after all fixed fields, so the reader finds it at the same position whenever
            // flag 3 is set.
            if ((object)ReviewerChangeReportCreationSettings != null)
            {
                ReviewerChangeReportCreationSettings.CompactSave(buf);
            }
        }

        /// <summary>
        /// Reads in the exact order CompactSave writes; the three numbers are cast back to short.
        /// </summary>
        public ReportSettings(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf); ;
            this.IncludeSpacesInCharCount = helper.IsFlagSet(1);
            this.RepetitionPreferenceOver100 = helper.IsFlagSet(2);
            this.TagWeightChar = buf.ReadDouble();
            this.TagWeightWord = buf.ReadDouble();
            this.WordCountMode = (short)buf.ReadCompactNumber();
            this.DistanceMeasurement = (short)buf.ReadCompactNumber();
            this.VersionsToUse = (short)buf.ReadCompactNumber();
            
            if (helper.IsFlagSet(3))
            {
                this.ReviewerChangeReportCreationSettings = new ReviewerChangeReportCreationSettings(buf);
            }

            if (helper.GetSkipBytes()) //preliminary deserialization for future new data structures
                helper.SkipToEndOfSkipRegion();
        }
    }
}
