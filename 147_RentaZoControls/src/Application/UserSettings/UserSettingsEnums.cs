namespace RentaZo.Controls.Application.UserSettings
{
    /// <summary>
    /// Controls where the active row may sit in the grid view.
    /// </summary>
    public enum ActiveRowBehaviors
    {
        Anywhere,
        MiddleLeftRight,
        MiddleHorizontal,
        // The names the grid (022 TranslationGridEx) uses (its three ribbon commands are ActiveRowAnywhere,
        // ActiveRowMiddleLeftRight, ActiveRowHorizontal).
        Stretching = Anywhere,
        Centered = MiddleLeftRight,
        Pinned = MiddleHorizontal
    }

    public enum HitOrderEnum
    {
        TM,
        TB,
        ForbiddenTerm,
        VeldeViklation,
        FragAssMT,
        LSC
    }

    /// <summary>
    /// Values are spaced by 100, which leaves room to insert new kinds between existing ones
    /// without renumbering stored values.
    /// </summary>
    public enum HitOrderEnumEx
    {
        TM = 100,
        TB = 200,
        NonTranslatable = 300,
        VeldeViklation = 400,
        FragAss = 500,
        LSC = 600,
        MT = 700,
        ManualMT = 800,
        // 158's local and remote corpus handlers: corpus (LiveDocs) hits, and the remote handler's kind for them.
        LiveDocs = 900,
        PenaltyHigh = 1000,
        // 022's TranslationResultsControl (fragment assembler hits) and 210's ProjectMTManager
        // (machine translations fetched ahead): kinds of their own that the user can disable.
        FragmentAssembler = 1100,
        MTPrecomputed = 1200,
        // 209's LocalHandler and RemoteHandler: the termbase hit kind.
        Terminology = TB,
        SubTermbaseRule = TB
    }

    public enum PreferredLanguagesMode
    {
        RecentlyUsed,
        UserDefined,
        // 136's LanguageModel (batch TM import): the recently used languages.
        RecentLanguage = RecentlyUsed
    }

    /// <summary>
    /// Selects whether progress counts segments, words or characters.
    /// </summary>
    public enum ProgressCalculationMode
    {
        BaseOnSegments,
        BasedOnWords,
        BasedOnChars,
        // The names most callers use for the same settings.
        Segments = BaseOnSegments,
        Words = BasedOnWords,
        Characters = BasedOnChars,
        // 120's translations lists' names for the same settings.
        Segment = BaseOnSegments,
        Word = BasedOnWords,
        Character = BasedOnChars,
        // 120's local translations rows' names for the same settings.
        BySegmentCount = BaseOnSegments,
        ByWordCount = BasedOnWords,
        SegmentNumber = BaseOnSegments,
        WordNumber = BasedOnWords,
        // 120's server translations rows' names.
        PerSegment = BaseOnSegments,
        PerWord = BasedOnWords,
        // The Translations list's progress tooltip names.
        SegmentCounts = BaseOnSegments,
        WordCounts = BasedOnWords,
        CharCounts = BasedOnChars
    }

    public enum TrackChangesExportType
    {
        Accept,
        Reject,
        Export
    }

    public enum UIColorScheme
    {
        Default,
        Inverted,
        // 022's TranslationControl: the inverted scheme in high contrast.
        InvertedHighContrast
    }
}
