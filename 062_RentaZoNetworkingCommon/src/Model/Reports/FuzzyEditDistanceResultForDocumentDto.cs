/*
 * Fuzzy edit distance figures for one document: its identity, two averages, a Total and one
 * FuzzyEditDistanceResultDto per category. Every field is init-only, so the object is built
 * complete in a single initializer.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class FuzzyEditDistanceResultForDocumentDto
    {
        [ProtoMember(1)]
        public Guid DocumentGuid { get; init; }

        [ProtoMember(2)]
        public string DocumentName { get; init; }

        /// <summary>
        /// AverageMatchRate and AverageFuzzyDistance are doubles delivered as sent. Nothing here
        /// derives them from the counts.
        /// </summary>
        [ProtoMember(3)]
        public double AverageMatchRate { get; init; }

        [ProtoMember(4)]
        public double AverageFuzzyDistance { get; init; }

        [ProtoMember(5)]
        public FuzzyEditDistanceResultDto Total { get; init; }

        /// <summary>
        /// Each category slot has the same count type as Total. Nothing gives these slots a
        /// default, so any slot left unset stays null.
        /// </summary>
        [ProtoMember(6)]
        public FuzzyEditDistanceResultDto XTranslatedStats { get; init; }

        [ProtoMember(7)]
        public FuzzyEditDistanceResultDto Rate101Stats { get; init; }

        [ProtoMember(8)]
        public FuzzyEditDistanceResultDto Rate100Stats { get; init; }

        [ProtoMember(9)]
        public FuzzyEditDistanceResultDto Rate95_99Stats { get; init; }

        [ProtoMember(10)]
        public FuzzyEditDistanceResultDto Rate85_94Stats { get; init; }

        [ProtoMember(11)]
        public FuzzyEditDistanceResultDto Rate75_84Stats { get; init; }

        [ProtoMember(12)]
        public FuzzyEditDistanceResultDto Rate50_74Stats { get; init; }

        [ProtoMember(13)]
        public FuzzyEditDistanceResultDto MachineTranslatedStats { get; init; }

        [ProtoMember(14)]
        public FuzzyEditDistanceResultDto NoMatchInsertedStats { get; init; }
    }
}
