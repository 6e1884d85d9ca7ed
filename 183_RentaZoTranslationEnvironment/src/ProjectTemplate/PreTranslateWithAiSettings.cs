/*
 * Holds the options of the AI pre-translate action: fuzzy lookup and overwrite thresholds, how
 * many fuzzy hits to send, how term base hits are handled, when to skip or overwrite segments, and
 * the formality. The scope constructor sets the defaults, and the parameterless constructor uses
 * the Documents scope. Clone and IsTheSame each cover all eight option fields.
 */
using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class PreTranslateWithAiSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// The constructor sets 60 as the default. Together with OverwriteSegmentMatchRateThreshold
        /// it is compared as an exact int in IsTheSame.
        /// </summary>
        public int FuzzyLookupThreshold;
        public int MaxFuzzyHitCountToSend;
        /// <summary>
        /// The constructor sets 80 as the default. ShouldOverwriteSegmentBelowMatchRate is a
        /// separate switch that starts as true.
        /// </summary>
        public int OverwriteSegmentMatchRateThreshold;
        public bool PreferTBHits;
        public bool OmitShorterTBHits;
        public bool ShouldSkipSegmentsWithoutLookupResults;
        public bool ShouldOverwriteSegmentBelowMatchRate;
        public PreTranslateWithAGTFormality Formality;

        public PreTranslateWithAiSettings()
            : this(AutomatedActionScopes.Documents)
        {
        }

        public PreTranslateWithAiSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            Formality = PreTranslateWithAGTFormality.Default;
            FuzzyLookupThreshold = 60;
            MaxFuzzyHitCountToSend = 5;
            OverwriteSegmentMatchRateThreshold = 80;
            PreferTBHits = false;
            OmitShorterTBHits = true;
            ShouldSkipSegmentsWithoutLookupResults = false;
            ShouldOverwriteSegmentBelowMatchRate = true;
        }

        /// <summary>
        /// The action always counts as having settings, so it is never treated as empty.
        /// </summary>
        public override bool IsEmpty => false;

        /// <summary>
        /// The fields are listed in a different order from their declarations, but all eight are
        /// copied, and the scope is kept through the constructor.
        /// </summary>
        public override AutomatedActionSettingsBase Clone()
        {
            return new PreTranslateWithAiSettings(Scope)
            {
                Formality = Formality,
                MaxFuzzyHitCountToSend = MaxFuzzyHitCountToSend,
                ShouldSkipSegmentsWithoutLookupResults =
                    ShouldSkipSegmentsWithoutLookupResults,
                PreferTBHits = PreferTBHits,
                OverwriteSegmentMatchRateThreshold =
                    OverwriteSegmentMatchRateThreshold,
                FuzzyLookupThreshold = FuzzyLookupThreshold,
                OmitShorterTBHits = OmitShorterTBHits,
                ShouldOverwriteSegmentBelowMatchRate = ShouldOverwriteSegmentBelowMatchRate
            };
        }

        /// <summary>
        /// This returns false for a null argument or one of another type, then needs the base check
        /// and all eight fields to match.
        /// </summary>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            var original = originalData as PreTranslateWithAiSettings;
            return original != null
                   && base.IsTheSame(originalData)
                   && this.Formality == original.Formality
                   && this.MaxFuzzyHitCountToSend == original.MaxFuzzyHitCountToSend
                   && this.ShouldSkipSegmentsWithoutLookupResults ==
                   original.ShouldSkipSegmentsWithoutLookupResults
                   && this.PreferTBHits == original.PreferTBHits
                   && this.OverwriteSegmentMatchRateThreshold ==
                   original.OverwriteSegmentMatchRateThreshold
                   && this.FuzzyLookupThreshold == original.FuzzyLookupThreshold
                   && this.OmitShorterTBHits == original.OmitShorterTBHits
                   && this.ShouldOverwriteSegmentBelowMatchRate == original.ShouldOverwriteSegmentBelowMatchRate;
        }
    }
}
