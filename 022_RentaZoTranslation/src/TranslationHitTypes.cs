namespace RentaZo.Translation
{
    /// <summary>
    /// The kind of hit a TranslationHitData was extracted from (one value per hit class it accepts).
    /// </summary>
    public enum TranslationHitTypes
    {
        TMHit,
        TBHitWithTopics,
        TBHit,
        TerminologyHit,
        VeldeViklatableHit,
        FragmentAssemblerHit,
        MachineTranslatableHit,
        NonTranslatableHit,
        UnitedHit,
        EmbeddedMTHit,
        EmbeddedSegmentMatch,
        CorpusHit,
        LSCHit,
        NumberHit,
        AcronymHit,
        URLHit,
        TagHit,
        MuseHit,
        TMPluginHit,
        EmbeddedFuzzyHit,
        IFuzzyHit,
        EmbeddedTerminologyHit
    }
}
