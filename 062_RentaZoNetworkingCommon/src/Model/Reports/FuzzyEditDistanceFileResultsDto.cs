/*
 * Per-document fuzzy edit distance result, sent as subtype tag 13 of
 * EditDistanceFileResultsBaseDto. It holds int stat lists per category, lists of long totals, two
 * single double figures, a match rate list and the two compared versions. Its user and version
 * fields mirror EditDistanceFileResultsDto under different tag numbers.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class FuzzyEditDistanceFileResultsDto : EditDistanceFileResultsBaseDto
    {
        /// <summary>
        /// None of these lists is initialized, so each is null when the sender left it unset. The
        /// code that reads a list decides what each position means.
        /// </summary>
        [ProtoMember(1)]
        public List<int> TotalStats { get; set; }

        [ProtoMember(2)]
        public List<int> XTransStats { get; set; }

        [ProtoMember(3)]
        public List<int> Rate101Stats { get; set; }

        [ProtoMember(4)]
        public List<int> Rate100Stats { get; set; }

        [ProtoMember(5)]
        public List<int> Rate99_95Stats { get; set; }

        [ProtoMember(6)]
        public List<int> Rate94_85Stats { get; set; }

        [ProtoMember(7)]
        public List<int> Rate84_75Stats { get; set; }

        [ProtoMember(8)]
        public List<int> Rate74_50Stats { get; set; }

        [ProtoMember(9)]
        public List<int> RateMtStats { get; set; }

        [ProtoMember(10)]
        public List<int> RateNoInsStats { get; set; }

        [ProtoMember(11)]
        public string Language { get; set; }

        [ProtoMember(12)]
        public string DocumentFilePath { get; set; }

        [ProtoMember(13)]
        public string UserName1 { get; set; }

        [ProtoMember(14)]
        public string UserName2 { get; set; }

        [ProtoMember(15)]
        public string Version1 { get; set; }

        [ProtoMember(16)]
        public string Version2 { get; set; }

        /// <summary>
        /// The totals are lists of long while the stat lists are int, so these sums can go past
        /// int.MaxValue without overflowing.
        /// </summary>
        [ProtoMember(17)]
        public List<long> CharacterTotals { get; set; }

        [ProtoMember(18)]
        public List<long> AsianCharacterTotals { get; set; }

        [ProtoMember(19)]
        public List<long> TagTotals { get; set; }

        [ProtoMember(20)]
        public List<long> WordTotals { get; set; }

        [ProtoMember(21)]
        public List<long> SegmentTotals { get; set; }

        /// <summary>
        /// Unlike the lists, these are single values for the whole document.
        /// </summary>
        [ProtoMember(22)]
        public double AvgFuzzyDistanceCustomMinors { get; set; }

        [ProtoMember(23)]
        public double FuzzyScoreDotNrOfWords { get; set; }

        /// <summary>
        /// MatchRateList uses tag 24 here but tag 1 in EditDistanceFileResultsDto, because each
        /// subtype numbers its own members.
        /// </summary>
        [ProtoMember(24)]
        public List<int> MatchRateList { get; set; }

        /// <summary>
        /// This has the same two-version shape as EditDistanceFileResultsDto, nested as plain
        /// EditDistanceDiffFileResultsDto messages.
        /// </summary>
        [ProtoMember(25)]
        public EditDistanceDiffFileResultsDto FirstVersion { get; set; }

        [ProtoMember(26)]
        public EditDistanceDiffFileResultsDto SecondVersion { get; set; }
    }
}
