/*
 * Levenshtein figures for one document. It matches FuzzyEditDistanceResultForDocumentDto name for
 * name and tag for tag, except that tag 4 holds NormalizedEditDistance instead of an average fuzzy
 * distance. The per-category types also differ.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class LevenshteinEditDistanceResultForDocumentDto
    {
        /// <summary>
        /// The GUID and name identify the document. Both are init-only and are set once when the
        /// object is built.
        /// </summary>
        [ProtoMember(1)]
        public Guid DocumentGuid { get; init; }

        [ProtoMember(2)]
        public string DocumentName { get; init; }

        [ProtoMember(3)]
        public double AverageMatchRate { get; init; }

        [ProtoMember(4)]
        public double NormalizedEditDistance { get; init; }

        /// <summary>
        /// Total and every per-category slot share LevenshteinEditDistanceResultDto. Any slot left
        /// unset stays null, because none has a default.
        /// </summary>
        [ProtoMember(5)]
        public LevenshteinEditDistanceResultDto Total { get; init; }

        [ProtoMember(6)]
        public LevenshteinEditDistanceResultDto XTranslatedStats { get; init; }

        [ProtoMember(7)]
        public LevenshteinEditDistanceResultDto Rate101Stats { get; init; }

        [ProtoMember(8)]
        public LevenshteinEditDistanceResultDto Rate100Stats { get; init; }

        [ProtoMember(9)]
        public LevenshteinEditDistanceResultDto Rate95_99Stats { get; init; }

        [ProtoMember(10)]
        public LevenshteinEditDistanceResultDto Rate85_94Stats { get; init; }

        [ProtoMember(11)]
        public LevenshteinEditDistanceResultDto Rate75_84Stats { get; init; }

        [ProtoMember(12)]
        public LevenshteinEditDistanceResultDto Rate50_74Stats { get; init; }

        [ProtoMember(13)]
        public LevenshteinEditDistanceResultDto MachineTranslatedStats { get; init; }

        [ProtoMember(14)]
        public LevenshteinEditDistanceResultDto NoMatchInsertedStats { get; init; }
    }
}
