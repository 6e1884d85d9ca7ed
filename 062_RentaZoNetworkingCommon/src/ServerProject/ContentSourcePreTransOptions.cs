using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// How documents coming from a content source are pre-translated.
    /// </summary>
    [Serializable]
    public class ContentSourcePreTransOptions
    {
        protected PreTranslateAcceptance acceptance;
        protected bool onlyUnambiguousMatches;
        protected bool useMachineTranslation;
        protected bool fragmentSearch;
        protected bool autoSplitJoin;
        protected bool joinThird;
        protected int maxNumberOfSegmentsToJoin;
        protected int minMatchImprovement;
        protected int minSegmentLength;

        public PreTranslateAcceptance Acceptance { get => acceptance; set => acceptance = value; }
        public bool OnlyUnambiguousMatches { get => onlyUnambiguousMatches; set => onlyUnambiguousMatches = value; }
        public bool UseMachineTranslation { get => useMachineTranslation; set => useMachineTranslation = value; }
        public bool FragmentSearch { get => fragmentSearch; set => fragmentSearch = value; }
        public bool AutoSplitJoin { get => autoSplitJoin; set => autoSplitJoin = value; }
        public int MaxNumberOfSegmentsToJoin { get => maxNumberOfSegmentsToJoin; set => maxNumberOfSegmentsToJoin = value; }
        public int MinMatchImprovement { get => minMatchImprovement; set => minMatchImprovement = value; }
        public int MinSegmentLength { get => minSegmentLength; set => minSegmentLength = value; }
    }
}
