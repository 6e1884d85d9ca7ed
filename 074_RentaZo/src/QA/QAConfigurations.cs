using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.QA;
using System.Linq;

// LibClass to save QA settings in Configurations

namespace RentaZo.QA
{
    /// <summary>
    /// The configuration for the project wide QA.
    /// </summary>
    [Serializable]
    public class QAConfigurations : IDataWithTimestamp, ISegmentInfoProviderConfig
    {
        public class XmlSerializableLangClass
        {
            public string ShortName;
        }

        /// <summary>
        /// For future compatibility!
        /// We need somewhere to preserve our unknown XML elements instead of throwing an exception.
        /// This will make newer configs in the future readable.
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlAnyElement]
        [System.Runtime.Serialization.OptionalField]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// Binary deserialization doesn't run field initializers. A stream written before this
        /// field existed therefore leaves it null, and the SeverityConfig getter makes up for that.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private QASeverityConfiguration severityConfig = QASeverityConfiguration.Default();

        /// <summary>
        /// This also decides CheckForConsistentNonTrans as long as that one has never been set.
        /// </summary>
        private bool checkForConsistentTerminology = true;
        /// <summary>
        /// There is no initializer, so this starts at the zero value of CheckDirection. It also
        /// supplies CheckForConsistentNonTransDirection while that is unset.
        /// </summary>
        private CheckDirection checkForConsistentTerminologyDirection;
        private bool checkForForbiddenTerms = true;
        /// <summary>
        /// The true initializer only applies when the object is constructed. Reading a binary
        /// stream that lacks this field leaves it false.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool checkForForbiddenTermsWithoutSource = true;

        public QASeverityConfiguration SeverityConfig
        {
            get
            {
                // This also covers an explicit null passed to the setter. The next read swaps in a
                // fresh default and keeps it.
                if (severityConfig == null)
                {
                    severityConfig = QASeverityConfiguration.Default();
                }
                return severityConfig;
            }
            set { severityConfig = value; }
        }

        /// <summary>
        /// Whether we should check for consistent terminology or not.
        /// </summary>
        public bool CheckForConsistentTerminology
        {
            get { return checkForConsistentTerminology; }
            set { checkForConsistentTerminology = value; }
        }

        /// <summary>
        /// The direction of checking consistent terminology.
        /// </summary>
        public CheckDirection CheckForConsistentTerminologyDirection
        {
            get { return checkForConsistentTerminologyDirection; }
            set { checkForConsistentTerminologyDirection = value; }
        }

        /// <summary>
        /// Whether we should check for forbidden terms.
        /// </summary>
        public bool CheckForForbiddenTerms
        {
            get { return checkForForbiddenTerms; }
            set { checkForForbiddenTerms = value; }
        }

        public bool CheckForForbiddenTermsWithoutSource
        {
            get { return checkForForbiddenTermsWithoutSource; }
            set { checkForForbiddenTermsWithoutSource = value; }
        }

        /// <summary>
        /// For optional fields whose default is false, a new object and an older binary stream
        /// without the field give the same value.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool checkForForbiddenTermsInSource;
        public bool CheckForForbiddenTermsInSource
        {
            get
            {
                return checkForForbiddenTermsInSource;
            }
            set
            {
                checkForForbiddenTermsInSource = value;
            }
        }

        /// <summary>
        /// Null means the value was never set, and the getter then follows
        /// CheckForConsistentTerminology. Data saved before this field existed keeps the
        /// terminology setting for non-translatables as well. The bool setter can't bring back the
        /// null state. An XML save writes the resolved value, so after an XML round trip the two
        /// settings no longer move together.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool? checkForConsistentNonTrans = null;
        public bool CheckForConsistentNonTrans
        {
            get { return checkForConsistentNonTrans ?? checkForConsistentTerminology; }
            set { checkForConsistentNonTrans = value; }
        }

        /// <summary>
        /// The direction of checking consistent non-trans.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private CheckDirection? checkForConsistentNonTransDirection = null;
        /// <summary>
        /// While the backing field is null, this reports the terminology direction. Setting it once
        /// separates the two for good.
        /// </summary>
        public CheckDirection CheckForConsistentNonTransDirection
        {
            get { return checkForConsistentNonTransDirection ?? checkForConsistentTerminologyDirection; }
            set { checkForConsistentNonTransDirection = value; }
        }

        /// <summary>
        /// Should we search candidates with exact matching? (might be separate configuration in the future)
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool? useExactMatchingNonTrans = null;
        /// <summary>
        /// An unset value reads as false, and an XML save writes that false out explicitly.
        /// </summary>
        public bool UseExactMatchingNonTrans
        {
            get { return useExactMatchingNonTrans ?? false; }
            set { useExactMatchingNonTrans = value; }
        }

        /// <summary>
        /// Whether to check for consequtive whitespaces.
        /// </summary>
        private bool checkConsecutiveWhitespaces = true;
        public bool CheckConsecutiveWhitespaces
        {
            get { return checkConsecutiveWhitespaces; }
            set { checkConsecutiveWhitespaces = value; }
        }

        /// <summary>
        /// Whether to check for whitespace at the end of segments.
        /// </summary>
        private bool checkWhitespaceAtEnd = true;
        public bool CheckWhitespaceAtEnd
        {
            get { return checkWhitespaceAtEnd; }
            set { checkWhitespaceAtEnd = value; }
        }

        /// <summary>
        /// Whether to check for inital capitalization.
        /// </summary>
        private bool checkInitialCapitalization = true;
        public bool CheckInitialCapitalization
        {
            get { return checkInitialCapitalization; }
            set { checkInitialCapitalization = value; }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool considerTagsAsWhiteSpace = false;
        /// <summary>
        /// Whether to check whether tags are being whitespace.
        /// </summary>
        public bool ConsiderTagsAsWhiteSpace
        {
            get { return considerTagsAsWhiteSpace; }
            set { considerTagsAsWhiteSpace = value; }
        }

        /// <summary>
        /// There is no null replacement here. After a binary load from a stream without this field,
        /// the TagsWhiteSpace getter returns null as it stands.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private List<string> tagsWhiteSpace = new List<string>();

        /// <summary>
        /// List of tags considered whitespace.
        /// </summary>
        public List<string> TagsWhiteSpace
        {
            get { return tagsWhiteSpace; }
            set { tagsWhiteSpace = value; }
        }

        /// <summary>
        /// Whether to check for spaces around tags.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool checkSpacesAroundTags = true;
        /// <summary>
        /// Its backing field starts true only on construction. Loading a binary stream that lacks
        /// the field leaves this check off.
        /// </summary>
        public bool CheckSpacesAroundTags
        {
            get { return checkSpacesAroundTags; }
            set { checkSpacesAroundTags = value; }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool checkSpaceOpenCloseTagIntelligently = false;
        public bool CheckSpaceOpenCloseTagIntelligently
        {
            get { return checkSpaceOpenCloseTagIntelligently; }
            set { checkSpaceOpenCloseTagIntelligently = value; }
        }

        /// <summary>
        /// Holds workers for the punctuation rules.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public Dictionary<string, object> PunctuationWorkers = new Dictionary<string, object>();

        /// <summary>
        /// PunctuationWorkers above is runtime-only. Neither serializer saves it, and after a
        /// binary load it is null because initializers don't run.
        /// </summary>
        private List<PunctuationOptions> punctuationOverrides = new List<PunctuationOptions>();

        /// <summary>
        /// This is derived from the list, so it is kept out of XML. It reads the count without
        /// copying the list.
        /// </summary>
        [XmlIgnore]
        public int PunctuationOverridesCount
        {
            get { return punctuationOverrides.Count; }
        }


        /// <summary>
        /// The getter builds a new array on every call, so edits to that array don't reach the
        /// stored list; changes must go through the setter. A null value throws from the List
        /// constructor.
        /// </summary>
        public PunctuationOptions[] PunctuationOverrides
        {
            get { return punctuationOverrides.ToArray(); }
            set { punctuationOverrides = new List<PunctuationOptions>(value); }
        }

        /// <summary>
        /// Checks for spaces around punctuation.
        /// </summary>
        private bool checkForSpacesAroundSymbol = true;
        public bool CheckForSpacesAroundSymbol
        {
            get { return checkForSpacesAroundSymbol; }
            set { checkForSpacesAroundSymbol = value; }
        }

        /// <summary>
        /// Holds number formats for checking.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public Dictionary<string, object> NumberFormatWorkers = new Dictionary<string, object>();


        /// <summary>
        /// This is a public field and is saved as it stands. The default applies on construction
        /// only, so an older binary stream without it leaves it null.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public string MeasurementList = RentaZo.TranslationEnvironment.Common.Numbers.NumberLookupPatternConstants.DefaultMeasurementList;

        /// <summary>
        /// Whether to check for number formats.
        /// </summary>
        private bool checkForNumberFormats = true;
        /// <summary>
        /// This also supplies CheckEntities while that has never been set.
        /// </summary>
        public bool CheckForNumberFormats
        {
            get { return checkForNumberFormats; }
            set { checkForNumberFormats = value; }
        }

        /// <summary>
        /// Whether to check for numbers that appear in the source but not in the target.
        /// </summary>
        private bool checkForMismatchedNumbers = true;
        public bool CheckForMismatchedNumbers
        {
            get { return checkForMismatchedNumbers; }
            set { checkForMismatchedNumbers = value; }
        }


        /// <summary>
        /// An older binary stream without this field yields false, not the initializer's true.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool strictNumbers = true;
        /// <summary>
        /// Control if checking number format is strict or not.
        /// Main backing variable for new Strict Numbers configuration.
        /// </summary>
        public bool StrictNumbers
        {
            get { return strictNumbers; }
            set { strictNumbers = value; }
        }

        /// <summary>
        /// Null means the value was never set, and CheckEntities then mirrors
        /// CheckForNumberFormats. An XML save stores whatever that resolves to at the time, so the
        /// link ends after an XML round trip.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool? checkEntities;
        public bool CheckEntities
        {
            get { return checkEntities ?? checkForNumberFormats; }
            set { checkEntities = value; }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool checkMeasurements = false;
        public bool CheckMeasurements
        {
            get { return checkMeasurements; }
            set { checkMeasurements = value; }
        }
        /// <summary>
        /// Control if checking in source is strict or not.
        /// </summary>
        private bool strictNumbersSource = true;
        public bool StrictNumbersSource
        {
            get { return strictNumbersSource; }
            set { strictNumbersSource = value; }
        }

        /// <summary>
        /// Control if checking in target is strict or not.
        /// </summary>
        private bool strictNumbersTarget = true;
        public bool StrictNumbersTarget
        {
            get { return strictNumbersTarget; }
            set { strictNumbersTarget = value; }
        }

        /// <summary>
        /// List of all number format overrides for all languages (including checksum/known false positive flags)
        /// </summary>
        private List<NumberFormatOptions> numberFormatOverrides = new List<NumberFormatOptions>();
        /// <summary>
        /// This has the same copy-in, copy-out behavior as PunctuationOverrides, including the
        /// throw on a null array.
        /// </summary>
        public NumberFormatOptions[] NumberFormatOverrides
        {
            get { return numberFormatOverrides.ToArray(); }
            set { numberFormatOverrides = new List<NumberFormatOptions>(value); }
        }

        /// <summary>
        /// Whether to check for consecutive punctuation.
        /// </summary>
        private bool checkConsecutivePunctuation = false;
        public bool CheckConsecutivePunctuation
        {
            get { return checkConsecutivePunctuation; }
            set { checkConsecutivePunctuation = value; }
        }

        /// <summary>
        /// Whether to ignore ellipsis.
        /// </summary>
        private bool checkConsecutivePunctuationIgnoreEllipsis = true;
        public bool CheckConsecutivePunctuationIgnoreEllipsis
        {
            get { return checkConsecutivePunctuationIgnoreEllipsis; }
            set { checkConsecutivePunctuationIgnoreEllipsis = value; }
        }

        /// <summary>
        /// Whether to ignore several consecutive periods.
        /// </summary>
        private bool checkConsecutivePunctuationIgnoreMultiplePeriods = true;
        public bool CheckConsecutivePunctuationIgnoreMultiplePeriods
        {
            get { return checkConsecutivePunctuationIgnoreMultiplePeriods; }
            set { checkConsecutivePunctuationIgnoreMultiplePeriods = value; }
        }

        /// <summary>
        /// How many consecutive periods to ignore.
        /// </summary>
        private int checkConsecutivePunctuationIgnorePeriodNum = 5;
        /// <summary>
        /// There is no range check, so zero or negative values are stored as given.
        /// </summary>
        public int CheckConsecutivePunctuationIgnorePeriodNum
        {
            get { return checkConsecutivePunctuationIgnorePeriodNum; }
            set { checkConsecutivePunctuationIgnorePeriodNum = value; }
        }

        /// <summary>
        /// Whether to check for empty target segments.
        /// </summary>
        private bool checkEmptyTargetSegments = false;
        private bool checkTargetSegmentEqualSource = false;

        public bool CheckEmptyTargetSegments
        {
            get { return checkEmptyTargetSegments; }
            set { checkEmptyTargetSegments = value; }
        }

        public bool CheckTargetSegmentEqualSource
        {
            get { return checkTargetSegmentEqualSource; }
            set { checkTargetSegmentEqualSource = value; }
        }

        /// <summary>
        /// Whether to check for bold, italic and underlined segments.
        /// </summary>
        private bool checkBoldItalicUnderline = false;
        public bool CheckBoldItalicUnderline
        {
            get { return checkBoldItalicUnderline; }
            set { checkBoldItalicUnderline = value; }
        }

        /// <summary>
        /// Whether to check for characters that are not auto-translatable.
        /// </summary>
        private bool checkVeldeViklatables = true;
        public bool CheckVeldeViklatables
        {
            get { return checkVeldeViklatables; }
            set { checkVeldeViklatables = value; }
        }

        /// <summary>
        /// Whether to check for forbidden characters.
        /// </summary>
        private bool checkForbiddenCharacters = false;
        public bool CheckForbiddenCharacters
        {
            get { return checkForbiddenCharacters; }
            set { checkForbiddenCharacters = value; }
        }

        /// <summary>
        /// This field isn't marked optional, yet the getter still treats null as an empty list.
        /// </summary>
        private List<char> forbiddenCharacters = new List<char>();
        /// <summary>
        /// The list of forbidden characters.
        /// </summary>
        public char[] ForbiddenCharacters
        {
            get
            {
                if (forbiddenCharacters == null)
                    return new char[0];

                return forbiddenCharacters.ToArray();
            }
            // The setter stores a copy of the array, and a null array throws.
            set { forbiddenCharacters = new List<char>(value); }
        }

        /// <summary>
        /// Whether to check for the consistent translation of identical segments.
        /// </summary>
        private bool checkForConsistentTranslation = true;
        /// <summary>
        /// Whether to check for the notKnown_Tag count matching.
        /// </summary>
        private bool checkForConsistentTranslationWithFormatting = false;
        /// <summary>
        /// Whether to check for the consistent translation by case sensitive.
        /// </summary>
        private bool checkForConsistentTranslationCaseSensitive = false;
        /// <summary>
        /// The direction of checking consistent translation of identical segments.
        /// </summary>
        private CheckDirection checkForConsistentTranslationDirection;

        /// <summary>
        /// Whether to check the number of capitalized words (in L1 and in L2).
        /// </summary>
        private bool checkNumberOfCapitalizedWords = false;
        public bool CheckNumberOfCapitalizedWords
        {
            get { return checkNumberOfCapitalizedWords; }
            set { checkNumberOfCapitalizedWords = value; }
        }

        /// <summary>
        /// Whether to check for punctuations at the end.
        /// </summary>
        private bool checkEndingPunctuation = false;
        public bool CheckEndingPunctuation
        {
            get { return checkEndingPunctuation; }
            set { checkEndingPunctuation = value; }
        }

        /// <summary>
        /// Whether to check for language specific punctation.
        /// </summary>
        private bool checkForLangSpecificPunctuation = false;
        public bool CheckForLangSpecificPunctuation
        {
            get { return checkForLangSpecificPunctuation; }
            set { checkForLangSpecificPunctuation = value; }
        }

        private bool checkIdenticalWordsCapitalization = false;
        /// <summary>
        /// Whether to check if identical words are capitalized in the same way.
        /// </summary>
        public bool CheckIdenticalWordsCapitalization
        {
            get { return checkIdenticalWordsCapitalization; }
            set { checkIdenticalWordsCapitalization = value; }
        }

        /// <summary>
        /// There is no range check here either; the value is stored as given.
        /// </summary>
        private int minConsecutiveIdenticalWordsCapitalization = 3;
        /// <summary>
        /// Minimum number of consecutive segments that should be there before declaring that the capitalization was inconsistent.
        /// (If the words are capitalized 10x10 times in a way and then 1x the other way then don't complain).
        /// </summary>
        public int MinConsecutiveIdenticalWordsCapitalization
        {
            get { return minConsecutiveIdenticalWordsCapitalization; }
            set { minConsecutiveIdenticalWordsCapitalization = value; }
        }

        private bool checkTargetSegmentLengthProportional = false;
        /// <summary>
        /// Whether to check target segment length proportional.
        /// </summary>
        public bool CheckTargetSegmentLengthProportional
        {
            get { return checkTargetSegmentLengthProportional; }
            set { checkTargetSegmentLengthProportional = value; }
        }

        private bool checkTargetSegmentLengthAbsolute = false;
        /// <summary>
        /// Whether to check target segment length absolute.
        /// </summary>
        public bool CheckTargetSegmentLengthAbsolute
        {
            get { return checkTargetSegmentLengthAbsolute; }
            set { checkTargetSegmentLengthAbsolute = value; }
        }

        private decimal targetSegmentLengthExpectedWords = 1.00m;
        /// <summary>
        /// The expected target segment length in words.
        /// </summary>
        public decimal TargetSegmentLengthExpectedWords
        {
            get { return targetSegmentLengthExpectedWords; }
            set { targetSegmentLengthExpectedWords = value; }
        }

        private decimal targetSegmentLengthExpectedChars = 1.00m;
        /// <summary>
        /// The expected target segment length in characters.
        /// </summary>
        public decimal TargetSegmentLengthExpectedChars
        {
            get { return targetSegmentLengthExpectedChars; }
            set { targetSegmentLengthExpectedChars = value; }
        }

        /// <summary>
        /// Nothing keeps the minimum at or below TargetSegmentLengthMaximumWords. Both are stored
        /// as given.
        /// </summary>
        private decimal targetSegmentLengthMinimumWords = 50m;
        /// <summary>
        /// The minimum target length in words.
        /// </summary>
        public decimal TargetSegmentLengthMinimumWords
        {
            get { return targetSegmentLengthMinimumWords; }
            set { targetSegmentLengthMinimumWords = value; }
        }

        private decimal targetSegmentLengthMaximumWords = 150m;
        /// <summary>
        /// The maximum target length in words.
        /// </summary>
        public decimal TargetSegmentLengthMaximumWords
        {
            get { return targetSegmentLengthMaximumWords; }
            set { targetSegmentLengthMaximumWords = value; }
        }

        /// <summary>
        /// Nothing keeps the minimum at or below TargetSegmentLengthMaximumCharacters.
        /// </summary>
        private decimal targetSegmentLengthMinimumCharacters = 50m;
        /// <summary>
        /// The minimum target length in characters.
        /// </summary>
        public decimal TargetSegmentLengthMinimumCharacters
        {
            get { return targetSegmentLengthMinimumCharacters; }
            set { targetSegmentLengthMinimumCharacters = value; }
        }

        private decimal targetSegmentLengthMaximumCharacters = 150m;
        /// <summary>
        /// The maximum target length in characters.
        /// </summary>
        public decimal TargetSegmentLengthMaximumCharacters
        {
            get { return targetSegmentLengthMaximumCharacters; }
            set { targetSegmentLengthMaximumCharacters = value; }
        }

        /// <summary>
        /// Binary serialization stores the underlying number and XML stores the member name.
        /// Reordering members changes the meaning of old binary data, and renaming them breaks old
        /// XML.
        /// </summary>
        public enum CheckLengthMode
        {
            Characters,
            Words,
            CharactersWords,
            // Names the newer checker and settings tab use for the same modes.
            CharactersAndWords = CharactersWords,
            CheckCharacters = Characters,
            CheckWords = Words,
            CheckCharactersWords = CharactersWords
        }

        private CheckLengthMode targetSegmentLengthCheckMode = CheckLengthMode.Characters;
        /// <summary>
        /// Target segment length check mode.
        /// </summary>
        public CheckLengthMode TargetSegmentLengthCheckMode
        {
            get { return targetSegmentLengthCheckMode; }
            set { targetSegmentLengthCheckMode = value; }
        }

        private bool checkTargetSegmentLengthAbsUser = false;
        /// <summary>
        /// Whether to check target segment length absolute "potential" (as if CJK were 1 unit char count instead of 2).
        /// </summary>
        public bool CheckTargetSegmentLengthAbsUser
        {
            get { return checkTargetSegmentLengthAbsUser; }
            set { checkTargetSegmentLengthAbsUser = value; }
        }

        private bool fullWidthAsTwo = false;
        /// <summary>
        /// Whether to use "potential" length measurements
        /// </summary>
        public bool FullWidthAsTwo
        {
            get { return fullWidthAsTwo; }
            set { fullWidthAsTwo = value; }
        }

        /// <summary>
        /// There is no initializer, so this limit starts at 0.
        /// </summary>
        private decimal targetSegmentLengthMaxCharsAbsUser;
        /// <summary>
        /// The maximum target length in characters (as if CJK were 1).
        /// </summary>
        public decimal TargetSegmentLengthMaxCharsAbsUser
        {
            get { return targetSegmentLengthMaxCharsAbsUser; }
            set { targetSegmentLengthMaxCharsAbsUser = value; }
        }

        /// <summary>
        /// Whether we should check for consistent translation or not.
        /// </summary>
        public bool CheckForConsistentTranslation
        {
            get { return checkForConsistentTranslation; }
            set { checkForConsistentTranslation = value; }
        }

        /// <summary>
        /// Whether we should check for consistent translation or not.
        /// </summary>
        public bool CheckForConsistentTranslationWithFormatting
        {
            get { return checkForConsistentTranslationWithFormatting; }
            set { checkForConsistentTranslationWithFormatting = value; }
        }

        /// <summary>
        /// Whether we should check for consistent translation or not.
        /// </summary>
        public bool CheckForConsistentTranslationCaseSensitive
        {
            get { return checkForConsistentTranslationCaseSensitive; }
            set { checkForConsistentTranslationCaseSensitive = value; }
        }

        /// <summary>
        /// The direction of checking consistent translation of identical segments.
        /// </summary>
        public CheckDirection CheckForConsistentTranslationDirection
        {
            get { return checkForConsistentTranslationDirection; }
            set { checkForConsistentTranslationDirection = value; }
        }

        /// <summary>
        /// Whether to check for duplicate words in a segment (very simple approximation, does not understand that prepositions for instance can be justifiably duplicated).
        /// </summary>
        private bool checkDuplicateWords = true;
        public bool CheckDuplicateWords
        {
            get { return checkDuplicateWords; }
            set { checkDuplicateWords = value; }
        }

        private bool checkForQAB = false;
        /// <summary>
        /// Whether to check for QAB.
        /// </summary>
        public bool CheckForQAB
        {
            get { return checkForQAB; }
            set { checkForQAB = value; }
        }

        private bool checkForBestMatch = false;
        /// <summary>
        /// Whether to check for QAB of best match too.
        /// </summary>
        public bool CheckForBestMatch
        {
            get { return checkForBestMatch; }
            set { checkForBestMatch = value; }
        }

        private bool checkForMultipleMatches = false;
        /// <summary>
        /// Whether to check for multiple matches.
        /// </summary>
        public bool CheckForMultipleMatches
        {
            get { return checkForMultipleMatches; }
            set { checkForMultipleMatches = value; }
        }

        private bool checkForMostRecentMatch = false;
        /// <summary>
        /// Whether to check for most recent match.
        /// </summary>
        public bool CheckForMostRecentMatch
        {
            get { return checkForMostRecentMatch; }
            set { checkForMostRecentMatch = value; }
        }



        //XML-related checks

        /// <summary>
        /// Whether to check for well-formedness.
        /// </summary>
        private bool xml02002 = true;
        public bool Xml02002
        {
            get { return xml02002; }
            set { xml02002 = value; }
        }

        private bool xml02003 = true;
        public bool Xml02003
        {
            get { return xml02003; }
            set { xml02003 = value; }
        }

        private bool xml02005 = true;
        public bool Xml02005
        {
            get { return xml02005; }
            set { xml02005 = value; }
        }

        private bool xml02006 = true;
        public bool Xml02006
        {
            get { return xml02006; }
            set { xml02006 = value; }
        }

        private bool xml02011 = true;
        public bool Xml02011
        {
            get { return xml02011; }
            set { xml02011 = value; }
        }

        private bool xml02012 = true;
        public bool Xml02012
        {
            get { return xml02012; }
            set { xml02012 = value; }
        }

        /// <summary>
        /// Whether to check for spelling.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool checkSpelling = false;
        public bool CheckSpelling
        {
            get { return checkSpelling; }
            set { checkSpelling = value; }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool spellingSkipSuggestions = false;
        public bool SpellingSkipSuggestions
        {
            get { return spellingSkipSuggestions; }
            set { spellingSkipSuggestions = value; }
        }

        /// <summary>
        /// Whether to check for grammar.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool checkGrammar = false;
        public bool CheckGrammar
        {
            get { return checkGrammar; }
            set { checkGrammar = value; }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool spellingIgnoreNonTranslatables = false;
        public bool SpellingIgnoreNonTranslatables
        {
            get { return spellingIgnoreNonTranslatables; }
            set { spellingIgnoreNonTranslatables = value; }
        }

        /// <summary>
        /// This is true on construction but false when an older binary stream lacks the field.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool pixelLengthChecker_WarningsCannotBeIgnored_Enabled = true;
        public bool PixelLengthChecker_WarningsCannotBeIgnored_Enabled
        {
            get { return pixelLengthChecker_WarningsCannotBeIgnored_Enabled; }
            set { pixelLengthChecker_WarningsCannotBeIgnored_Enabled = value; }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool pixelLengthChecker_GenSizeInfoNotFoundWarning_Enabled = false;
        public bool PixelLengthChecker_GenSizeInfoNotFoundWarning_Enabled
        {
            get { return pixelLengthChecker_GenSizeInfoNotFoundWarning_Enabled; }
            set { pixelLengthChecker_GenSizeInfoNotFoundWarning_Enabled = value; }
        }

        /// <summary>
        /// This follows the same rule: true when constructed, false when missing from an older
        /// binary stream.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool pixelLengthChecker_GenFailToMeasureWarning_Enabled = true;
        public bool PixelLengthChecker_GenFailToMeasureWarning_Enabled
        {
            get { return pixelLengthChecker_GenFailToMeasureWarning_Enabled; }
            set { pixelLengthChecker_GenFailToMeasureWarning_Enabled = value; }
        }

        /// <summary>
        /// An older binary stream leaves this null. The PixelLengthChecker_Rules getter recreates
        /// an empty list on first read.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private List<PixelLengthRuleOptions> pixelLengthChecker_Rules = new List<PixelLengthRuleOptions>();

        /// <summary>
        /// The getter returns a copy each time, so editing the array doesn't change the stored
        /// rules. The setter copies too and throws on a null array.
        /// </summary>
        public PixelLengthRuleOptions[] PixelLengthChecker_Rules
        {
            get
            {
                if (pixelLengthChecker_Rules == null)
                {
                    pixelLengthChecker_Rules = new List<PixelLengthRuleOptions>();
                }
                return pixelLengthChecker_Rules.ToArray();
            }
            set { pixelLengthChecker_Rules = new List<PixelLengthRuleOptions>(value); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsPixelLengthCheckEnabled
        {
            // Having any rule at all turns this on, whatever the warning switches above say. Each
            // call copies the rule list just to count it.
            get { return PixelLengthChecker_Rules.Count() > 0; }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool useRegexBasedCheck = false;

        public bool UseRegexBasedCheck
        {
            get { return useRegexBasedCheck; }
            set { useRegexBasedCheck = value; }
        }

        /// <summary>
        /// The RegexMatchRules getter repairs a null list in the same way as the pixel rules.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private List<RegexMatchRuleOptions> regexMatchRules = new List<RegexMatchRuleOptions>();

        public RegexMatchRuleOptions[] RegexMatchRules
        {
            get
            {
                if (regexMatchRules == null)
                {
                    regexMatchRules = new List<RegexMatchRuleOptions>();
                }
                return regexMatchRules.ToArray();
            }
            set { regexMatchRules = new List<RegexMatchRuleOptions>(value); }
        }

        [System.Runtime.Serialization.OptionalField]
        private bool checkInsertionAndDeletionConsistency = false;

        public bool CheckInsertionAndDeletionConsistency
        {
            get { return checkInsertionAndDeletionConsistency; }
            set { checkInsertionAndDeletionConsistency = value; }
        }

        /// <summary>
        /// This is never assigned in this class, so it starts at DateTime.MinValue.
        /// </summary>
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// This returns this same instance, not a copy, so changes made through Data affect the
        /// configuration.
        /// </summary>
        public object Data { get { return this; } }

        /// <summary>
        /// The per-language settings (corrupt characters and code page, spacing, quotes and brackets, number
        /// grouping), one entry a language, as the QA option tabs of 222 edit them.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private List<QALanguageSpecificConfiguration> languageSpecOptions = new List<QALanguageSpecificConfiguration>();
        public List<QALanguageSpecificConfiguration> LanguageSpecOptions
        {
            get { return languageSpecOptions ?? (languageSpecOptions = new List<QALanguageSpecificConfiguration>()); }
            set { languageSpecOptions = value; }
        }

        /// <summary>
        /// The stored entry of the language; an unknown language gets a new default entry, which is kept
        /// only when it is handed back through SetLanguageConfiguration.
        /// </summary>
        public QALanguageSpecificConfiguration GetLanguageConfiguration(string lang)
        {
            if (lang == null)
                throw new ArgumentNullException("lang");
            return LanguageSpecOptions.FirstOrDefault(item => item.Lang == lang) ?? new QALanguageSpecificConfiguration(lang);
        }

        /// <summary>
        /// Replaces the entry of the same language, or adds it.
        /// </summary>
        public void SetLanguageConfiguration(QALanguageSpecificConfiguration conf)
        {
            if (conf == null)
                throw new ArgumentNullException("conf");
            int i = LanguageSpecOptions.FindIndex(item => item.Lang == conf.Lang);
            if (i >= 0)
                LanguageSpecOptions[i] = conf;
            else
                LanguageSpecOptions.Add(conf);
        }
    }

    /// <summary>
    /// The lanaguage specific configuration for the project wide QA.
    /// </summary>
    [Serializable]
    public class QALanguageSpecificConfiguration
    {
        private string lang;
        private bool checkForSpacesAroundSymbol = false;
        private List<QASpaceSymbol> spacingOption = new List<QASpaceSymbol>();
        private List<QASymbolsCategorizedQAB> qabOptions = new List<QASymbolsCategorizedQAB>();
        private bool checkForNonStandardNumbering = true;
        /// <summary>
        /// There is no initializer, so both grouping settings start at space, the first enum
        /// member.
        /// </summary>
        private QANumberDigitGrouping digitGroupingForLess;
        private QANumberDigitGrouping digitGroupingForGrater;
        /// <summary>
        /// Unlike the grouping fields, the decimal symbol gets an explicit default.
        /// </summary>
        private QANumberDecimalDelimiter decimalSymbol = QANumberDecimalDelimiter.period;
        private bool checkForCorruptCharacter;
        /// <summary>
        /// The value is taken when the object is created. Encoding.Default is UTF-8 on .NET Core
        /// but the system ANSI code page on .NET Framework, so the default depends on the runtime
        /// that hosts this library.
        /// </summary>
        private int codePage = Encoding.Default.CodePage;
        private bool checkForConsistentTerminologyWholeWordsOnly;
        private bool checkForConsistentTerminologyCaseSensitive;

        public string Lang
        {
            get { return lang; }
            set { lang = value; }
        }

        public bool CheckForSpacesAroundSymbol
        {
            get { return checkForSpacesAroundSymbol; }
            set { checkForSpacesAroundSymbol = value; }
        }

        /// <summary>
        /// The four flags are independent. Nothing here stops a symbol from being both required and
        /// not allowed on the same side.
        /// </summary>
        [Serializable]
        public class QASpaceSymbol
        {
            private char symbol;
            private bool requiredBefore;
            private bool requiredAfter;

            private bool notAllowedBefore;
            private bool notAllowedAfter;

            /// <summary>
            /// XmlSerializer writes a char as its numeric code, not as the character itself.
            /// </summary>
            public char Symbol
            {
                get { return symbol; }
                set { symbol = value; }
            }
            public bool RequiredBefore
            {
                get { return requiredBefore; }
                set { requiredBefore = value; }
            }
            public bool RequiredAfter
            {
                get { return requiredAfter; }
                set { requiredAfter = value; }
            }

            public bool NotAllowedBefore
            {
                get { return notAllowedBefore; }
                set { notAllowedBefore = value; }
            }

            public bool NotAllowedAfter
            {
                get { return notAllowedAfter; }
                set { notAllowedAfter = value; }
            }

            #region ICloneable Members

            /// <summary>
            /// Every member is a value type, so this copy is complete. Any new member has to be
            /// added here as well.
            /// </summary>
            public QASpaceSymbol Clone()
            {
                QASpaceSymbol clone = new QASpaceSymbol();
                clone.NotAllowedAfter = this.NotAllowedAfter;
                clone.NotAllowedBefore = this.NotAllowedBefore;
                clone.RequiredAfter = this.RequiredAfter;
                clone.RequiredBefore = this.RequiredBefore;
                clone.Symbol = this.Symbol;
                return clone;
            }

            #endregion
        }

        /// <summary>
        /// Contains the symbol checked for QAB and determines whether this symbol to QAB is leftbracket, rightbracket, leftquotation or rightquotation.
        /// </summary>
        [Serializable]
        public class QASymbolsCategorizedQAB
        {
            private char symbol;
            private bool isLeftBracket;
            private bool isRightBracket;
            private bool isLeftQuotationMark;
            private bool isRightQuotationMark;
            private bool isApostrophe;

            public char Symbol
            {
                get { return symbol; }
                set { symbol = value; }
            }

            public bool IsLeftBracket
            {
                get { return isLeftBracket; }
                set { isLeftBracket = value; }
            }

            public bool IsRightBracket
            {
                get { return isRightBracket; }
                set { isRightBracket = value; }
            }

            public bool IsLeftQuotationMark
            {
                get { return isLeftQuotationMark; }
                set { isLeftQuotationMark = value; }
            }

            public bool IsRightQuotationMark
            {
                get { return isRightQuotationMark; }
                set { isRightQuotationMark = value; }
            }

            public bool IsApostrophe
            {
                get { return isApostrophe; }
                set { isApostrophe = value; }
            }

            #region ICloneable Members

            /// <summary>
            /// All members are value types, so this copy is complete. New members must be copied
            /// here too.
            /// </summary>
            public QASymbolsCategorizedQAB Clone()
            {
                QASymbolsCategorizedQAB clone = new QASymbolsCategorizedQAB();
                clone.IsApostrophe = this.IsApostrophe;
                clone.IsLeftBracket = this.IsLeftBracket;
                clone.IsLeftQuotationMark = this.IsLeftQuotationMark;
                clone.IsRightBracket = this.IsRightBracket;
                clone.IsRightQuotationMark = this.IsRightQuotationMark;
                clone.Symbol = this.Symbol;
                return clone;
            }

            #endregion
        }

        public List<QASpaceSymbol> SpacingOption
        {
            get { return spacingOption; }
            set { spacingOption = value; }
        }

        /// <summary>
        /// This is a linear scan that stops at the first match, and duplicate symbols are allowed.
        /// It throws if SpacingOption has been set to null.
        /// </summary>
        public bool SpacingOptionContains(char c)
        {
            foreach (QASpaceSymbol qaSpaceSymbol in this.SpacingOption)
            {
                if (qaSpaceSymbol.Symbol == c)
                {
                    return true;

                }
            }
            return false;
        }

        public List<QASymbolsCategorizedQAB> QabOptions
        {
            get { return qabOptions; }
            set { qabOptions = value; }
        }

        /// <summary>
        /// This works the same as SpacingOptionContains, over QabOptions. It throws if that list
        /// has been set to null.
        /// </summary>
        public bool QABOptionContains(char c)
        {
            foreach (QASymbolsCategorizedQAB qaSpaceSymbol in this.QabOptions)
            {
                if (qaSpaceSymbol.Symbol == c)
                {
                    return true;

                }
            }
            return false;
        }

        public bool CheckForNonStandardNumbering
        {
            get { return checkForNonStandardNumbering; }
            set { checkForNonStandardNumbering = value; }
        }

        /// <summary>
        /// The same storage rules apply as for CheckLengthMode. Member order matters to binary data
        /// and member names matter to XML.
        /// </summary>
        [Serializable]
        public enum QANumberDigitGrouping
        {
            space,
            comma,
            period,
            nothing
        }

        [Serializable]
        public enum QANumberDecimalDelimiter
        {
            comma, period
        }

        public QANumberDigitGrouping DigitGroupingForLess
        {
            get { return digitGroupingForLess; }
            set { digitGroupingForLess = value; }
        }
        public QANumberDigitGrouping DigitGroupingForGrater
        {
            get { return digitGroupingForGrater; }
            set { digitGroupingForGrater = value; }
        }

        public QANumberDecimalDelimiter DecimalSymbol
        {
            get { return decimalSymbol; }
            set { decimalSymbol = value; }
        }

        public bool CheckForConsistentTerminologyWholeWordsOnly
        {
            get { return checkForConsistentTerminologyWholeWordsOnly; }
            set { checkForConsistentTerminologyWholeWordsOnly = value; }
        }

        public bool CheckForConsistentTerminologyCaseSensitive
        {
            get { return checkForConsistentTerminologyCaseSensitive; }
            set { checkForConsistentTerminologyCaseSensitive = value; }
        }

        public bool CheckForCorruptCharacter
        {
            get { return checkForCorruptCharacter; }
            set { checkForCorruptCharacter = value; }
        }

        public int CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        /// <summary>
        /// Initialize the configuration of lang.
        /// </summary>
        /// <param name="lang"></param>
        public QALanguageSpecificConfiguration(string lang)
        {
            this.lang = lang;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor. With this one, Lang stays null until
        /// the Lang element is read.
        /// </summary>
        public QALanguageSpecificConfiguration()
        { }

        #region ICloneable Members

        /// <summary>
        /// The lists are rebuilt item by item so that the clone and the original can be edited
        /// separately. Lang is shared, which is harmless for an immutable string. Any field added
        /// to this class must also be copied here.
        /// </summary>
        public QALanguageSpecificConfiguration Clone()
        {
            QALanguageSpecificConfiguration clone = new QALanguageSpecificConfiguration(this.Lang);
            clone.checkForSpacesAroundSymbol = this.checkForSpacesAroundSymbol;

            // This throws if spacingOption was set to null, and the same holds for qabOptions
            // below.
            clone.spacingOption = new List<QASpaceSymbol>();
            for (int i = 0; i < this.spacingOption.Count; i++)
                clone.spacingOption.Add(this.spacingOption[i].Clone());

            clone.qabOptions = new List<QASymbolsCategorizedQAB>();
            for (int i = 0; i < this.qabOptions.Count; i++)
                clone.qabOptions.Add(this.qabOptions[i].Clone());

            clone.checkForNonStandardNumbering = this.checkForNonStandardNumbering;
            clone.digitGroupingForLess = this.digitGroupingForLess;
            clone.digitGroupingForGrater = this.digitGroupingForGrater;
            clone.decimalSymbol = this.decimalSymbol;

            clone.checkForCorruptCharacter = this.checkForCorruptCharacter;
            // This copies the stored value, so the clone keeps the original's code page rather
            // than taking the current Encoding.Default.
            clone.codePage = this.codePage;
            clone.checkForConsistentTerminologyWholeWordsOnly = this.checkForConsistentTerminologyWholeWordsOnly;
            clone.checkForConsistentTerminologyCaseSensitive = this.checkForConsistentTerminologyCaseSensitive;
            return clone;
        }

        #endregion
    }
}
