using RentaZo.CoreStructures;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// A Flags enum, so source | target (3) selects both sides. The XML names are the numeric
    /// values.
    /// </summary>
    [Serializable]
    [Flags]
    public enum SearchSideTM
    {
        [XmlEnum(Name = "1")]
        source = 1,
        [XmlEnum(Name = "2")]
        target = 2,
        // Names the NGTM direct edit handler and query window item (169) use; left out of the XML form.
        [XmlIgnore] Source = source, [XmlIgnore] Target = target, [XmlIgnore] SOURCE = source, [XmlIgnore] TARGET = target
    }

    public enum TMPropertyTypes
    {
        PlainText,
        Integer,
        Date,
        PickListSingle,
        PickListMultiple
        // Names the NGTM conversions use for the same types.
        , Text = PlainText, SinglePickList = PickListSingle, MultiPickList = PickListMultiple,
        StringType = PlainText, String = PlainText, NumberType = Integer, Int = Integer, DateType = Date, DateTime = Date,
        PickListType = PickListSingle, MultiPickListType = PickListMultiple,
        // Engine meta types with no core property type of their own.
        Bool = 5, Long = 6,
        // Names the TMX exporter uses.
        Number = Integer, List = PickListMultiple, OpaqueRentaZo = 7,
        // Names the custom property values control (136) uses.
        FreeString = PlainText, Select = PickListSingle, MultiSelect = PickListMultiple, FixedString = 8,
        // Names the NGTM engine's property check uses: a value from the set, a list of values from it.
        Predefined = PickListSingle, Dependent = PickListMultiple,
        // Names the duplicate merger (136) uses.
        SetValue = PickListMultiple, UnconstrainedString = PlainText,
        // Names the scheme editor (169's TMSchemeEditorControl) uses for the two value-list types.
        DropDown = PickListSingle, Enumeration = PickListMultiple,
        // The NGTM engine's fixed-choice field (no value list of its own here).
        FinalChoice = 9
    }

    /// <summary>
    /// Hybrid is -1, so code must not treat the values as a 0-based index.
    /// </summary>
    public enum TMEngineType
    {
        OldTMEngine = 0,
        NGTMEngine = 1,
        HybridTMEngine = -1,
        // Names the engine collection uses.
        ClassicTM = OldTMEngine, Classic = OldTMEngine, NGTM = NGTMEngine, NgtmTMEngine = NGTMEngine,
        // A TM of no known engine (150's restore skips it).
        Invalid = -2,
        // Names the TM GUI (136) uses; new values, since the type is written by name.
        TMEngine = 2, LocalOldTMEngine = 3, LocalNGTMEngine = 4,
        // Name the NGTM direct edit handler (169) uses for the NGTM engine.
        NGTM1 = NGTMEngine,
        // Names 169's hybrid engine uses.
        OldTM = OldTMEngine, HybridTM = HybridTMEngine,
        // 136's TMResourceControl: the old engine, which it calls the legacy one.
        Legacy = OldTMEngine,
        // 136's NGTM conversion and migration jobs: the old engine, and the new (NGTM) engine.
        OldEngine = OldTMEngine,
        NewGoogle = NGTMEngine,
        // 136's BatchImportWizardTmHelper: the engine of a new memory when the new (NGTM) engine is chosen.
        AutoML = NGTMEngine,
        // 136's TM direct-edit screen: the engine whose memories take the flag commands, by its two versions' names.
        TMDatabase1H2 = NGTMEngine, Local = NGTMEngine,
        // 136's TM row meta control: the engine whose rows show the flag button (its default), and the one whose rows never do.
        CMEngine = NGTMEngine, TMEngineExt = OldTMEngine,
    }

    [DataContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public enum TMBatchLookupReason
    {
        [EnumMember]
        Statistics,
        [EnumMember]
        Pretranslation,
        [EnumMember]
        ProjectFuzzyLookup,
    };

    [DataContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public enum TMBatchAddReason
    {
        [EnumMember]
        BatchConfirmSession,
        [EnumMember]
        Other,
        // 120's project TM conversion (StatisticsProjectTM): entries of a project TM imported into a server TM.
        [EnumMember]
        Import,
    };

    public enum QueryWindowSortDimension
    {
        Internal = 0,
        Source = 1,
        Target = 2,
        Modified = 3,
        // Names the NGTM engine code uses: entry ID is the internal order, date the modification date.
        EntryId = Internal, Date = Modified, Default = Internal,
        Relevance = 4,
        CreationDate = 5
    }

    public enum QueryWindowSortOrder
    {
        Ascending = 0,
        Descending = 1,
        Default = Ascending
    }

    public enum TMStorageModes
    {
        Confirm = 0,
        Import = 1,
        // Stores the entry even where it duplicates one (the NGTM build and maintenance sessions).
        DupesAllowed = 2, Unconditional = DupesAllowed
    }

    public enum TMStorageChanges
    {
        NewEntry = 0,
        ExistingChanged = 1,
        ExistingKept = 2,
        // Names the NGTM conversions use for the same changes.
        Add = NewEntry, Modify = ExistingChanged, None = ExistingKept,
        // Names 169's TMImporterFromZip uses.
        NewEntryAdded = NewEntry, ExistingEntryChanged = ExistingChanged, ExistingEntryKept = ExistingKept
    }

    /// <summary>
    /// The values skip 3, so they are not contiguous.
    /// </summary>
    public enum TMType
    {
        Local = 0,
        Remote = 1,
        Offline = 2,
        LanguageTerminal = 4,
        // A memory put together from others for a project (120 leaves it out of the saved project file).
        Aggregate = 5,
        // A TMX file used as a memory: 120's QA scope dialog leaves it out of the check. No memory of this version has it.
        Tmx = 6,
        // 136's TMResourceControl's name for a Language Terminal memory.
        LangTerm = LanguageTerminal,
        // 136's NGTM conversion: the same Language Terminal memory (ResourceType.ExternalTerminology, 4).
        ExternalTerminology = LanguageTerminal,
        // 136's TMImportExecuter: the Language Terminal memory, which takes no file import.
        MultilingualMergingMemory = LanguageTerminal,
        // 136's BatchImportWizardTmHelper: a new local memory made by the batch import.
        TM = Local,
        // 120's Worldserver package import: the older names of a local and a server memory.
        eTypeLocalTM = Local,
        eTypeServerTM = Remote,
    }

    public enum TMNewPickListValueBehavior
    {
        Expand = 0,
        Ignore = 1,
        Fail = 2,
        // Name the TMX batch import settings (136) use: an entry with a new pick-list value is not stored.
        Skip = Fail,
        // Names of 169's CSV and SDLTM parsers (report the value and store nothing / add it as it is) and of 136's
        // TMXImportLanguageSelector (add the value / drop it / skip the entry).
        ShowErrorCreateNothing = Fail, AddAsItIs = Expand,
        ExpandDefinition = Expand, IgnoreProperty = Ignore, SkipTU = Fail,
        // 120's project TM conversion: the value is added; 214's SDL package import: the entry is refused.
        AddIfNecessary = Expand,
        Reject = Fail
    }

    public enum TMNewPropertyBehavior
    {
        Expand = 0,
        Ignore = 1,
        Fail = 2,
        // Name the TMX batch import settings (136) use: an entry with a new property is not stored.
        Skip = Fail,
        // Names of 169's CSV and SDLTM parsers (report the property and store nothing / add it as it is) and of 136's
        // TMXImportLanguageSelector (define the field / drop the property / skip the entry).
        ShowErrorCreateNothing = Fail, AddAsItIs = Expand,
        ExpandDefinition = Expand, IgnoreProperty = Ignore, SkipTU = Fail,
        // 120's project TM conversion: the property is created; 120's Transit reference import (which counts the
        // failing entries as skipped) and 214's SDL package import: the entry is refused.
        CreatePropertiesIfNecessary = Expand,
        Return = Fail,
        Reject = Fail
    }

    public enum TMBadPropertyTypeBehavior
    {
        Ignore = 0,
        Fail = 1,
        // Name the TMX batch import settings (136) use: an entry with a badly typed property is not stored.
        Skip = Fail,
        // Names of 169's CSV and SDLTM parsers (report the property / drop it and keep the entry) and of 136's
        // TMXImportLanguageSelector (drop the property / skip the entry).
        ShowError = Fail, Discard = Ignore,
        IgnoreProperty = Ignore, SkipTU = Fail,
        // 120's project TM conversion and 214's SDL package import keep the entry (as the TMX import's Ignore does);
        // 120's Transit reference import refuses it (counted as skipped).
        ConvertToText = Ignore,
        AsMultiline = Ignore,
        Return = Fail
    }

    public enum TMDumpStatus
    {
        Working = 0,
        FinishedWithSuccess = 1,
        FinishedWithError = 2,
        // 136's TMRepairDump: the dump is still being written.
        InProgress = Working
    }

    public enum TMFilterTypes
    {
        Soft = 0,
        Strict = 1
        // Names the NGTM conversions use.
        , SoftFilter = Soft, HardFilter = Strict
    }

    public enum TMFilterOperators
    {
        Equals = 0,
        DoesNotEqual = 1,
        LessThan = 2,
        LessThanOrEqualTo = 3,
        GreaterThan = 4,
        GreaterThanOrEqualTo = 5,
        BetweenInclusive = 6,
        ContainsAny = 7,
        ContainsAll = 8,
        DoesNotContainAny = 9,
        DoesNotContainAll = 10,
        AnyOf = 11,
        NoneOf = 12,
        Contains = 13,
        DoesNotContain = 14,
        SameAsInProject = 15,
        /// <summary>
        /// The numeric values are explicit, so reordering the members would not change them.
        /// </summary>
        DifferentThanInProject = 16,
        // Names the NGTM conversions use: the same operators, and the two text operators they add.
        StartsWith = 17,
        EndsWith = 18,
        Equal = Equals, NotEqual = DoesNotEqual, Less = LessThan, LessOrEqual = LessThanOrEqualTo,
        Greater = GreaterThan, GreaterOrEqual = GreaterThanOrEqualTo, Between = BetweenInclusive,
        Is = AnyOf, IsNot = NoneOf, IncludesAll = ContainsAll, IncludesAny = ContainsAny,
        IncludesNone = DoesNotContainAny, DoesNotInclude = DoesNotContainAll,
    }

    [Serializable]
    public enum TMITagStrictness
    {
        Exact,
        DifferentAttrvals,
        DifferentNames
        // Names the NGTM conversions use for the same three levels.
        , StrictAll = Exact, StrictInlineOnly = DifferentAttrvals, StrictNone = DifferentNames,
        PlaceholderIf = DifferentAttrvals, Loose = DifferentNames, DefaultStrict = Exact,
        // Names the duplicate filter (136) and the temporary TM use.
        Strict = Exact, Medium = DifferentAttrvals, Permissive = DifferentNames, AllowMissingSourceTags = DifferentNames,
        // The strictness the NGTM converter (136) creates the new TM with.
        Thorough = 3
    }
}
