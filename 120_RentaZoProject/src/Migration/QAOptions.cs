/*
 * Holds QA check settings as serializable values: a QAConfigurations object with global switches
 * and thresholds, and per-language QALanguageSpecificConfiguration entries with their own symbol
 * lists. Per-language entries live in one of two modes: a list of any number of languages while
 * languageSpecOptions is non-null, or one source and one target entry once
 * ConvertToProjectConfiguration has set that list to null. GetLanguageConfiguration and
 * SetLanguageConfiguration choose their branch by that null test alone. The static methods load
 * the global object through the config manager, and load or save the open project's copy as XML in
 * the project folder, narrowing it to the two-entry mode on load. The Clone methods copy nested
 * lists item by item, so a copy shares no mutable option objects with its source.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo;
namespace RentaZo.Project.Migration
{
	#region QAConfigurations

	/// <summary>
	/// Contains all QA configurations.
	/// </summary>
	[Serializable]
	public class QAConfigurations
	{
		/// <summary>
		/// These initial values are what a freshly constructed object carries: QA during
		/// translation and auto-resolve on, QA on open and on export off. The global loader's
		/// fallback object therefore has them too.
		/// </summary>
		private bool checkQADuringTranslation = true;
		private bool checkQAOnDocumentOpen;
		private bool checkQAOnDocumentExport;
		private bool autoResolveAfterRunQA = true;

        #region Layout, Style, and Format

        #region Segmentation and whitespace
        private System.Boolean checkConsecutiveWhitespaces = true;
        #endregion
        #region Punctuation
        private System.Boolean checkConsecutivePunctuation;
        private System.Boolean checkConsecutivePunctuationIgnoreEllipsis = true;
        private System.Boolean checkConsecutivePunctuationIgnoreMultiplePeriods = true;
        /// <summary>
        /// Integer companion of the two ignore flags above. Neither the field nor its setter checks
        /// a range, so zero or a negative value is stored as given.
        /// </summary>
        private int checkConsecutivePunctuationIgnorePeriodNum = 5;
        #endregion
        #region Capitalization
        private System.Boolean checkEmptyTargetSegments;
        private System.Boolean checkTargetSegmentEqualSource;
        private System.Boolean checkInitialCapitalization = true;
        private System.Boolean checkNumberOfCapitalizedWords;
        private System.Boolean checkEndingPunctuation;
        private System.Boolean checkIdenticalWordsCapitalization;
        /// <summary>
        /// Like the period count above, stored without a range check; Clone copies it with the
        /// capitalization flags.
        /// </summary>
        private int minConsecutiveIdenticalWordsCapitalization = 3;
        #endregion
        #region Numbers
        private System.Boolean checkForNumberFormats = true;
        /// <summary>
        /// Of the three number-format switches only the source side starts off, so a new
        /// configuration has the general and target switches on and the source switch off.
        /// </summary>
        private System.Boolean checkForNumberFormatsOnSource = false;
        private System.Boolean checkForNumberFormatsOnTarget = true;
        private System.Boolean checkForMismatchedNumbers = true;
        #endregion
        #endregion Layout, Style, and Format

        #region Consitency
        private System.Boolean checkForConsistentTerminology = true;
        /// <summary>
        /// Has no initializer, so it starts as the zero value of its enum; Clone copies it along
        /// with the other flags.
        /// </summary>
        private QATerminologyCheckDirection checkForConsistentTerminologyDirection;
        #endregion
        #region Length
        private System.Boolean checkTargetSegmentLength = false;
        private int targetSegmentLengthMinimumWords = 50;
        private int targetSegmentLengthMaximumWords = 150;
        private int targetSegmentLengthMinimumCharacters = 50;
        private int targetSegmentLengthMaximumCharacters = 150;
        /// <summary>
        /// Int16 rather than int, so these two accept only -32768 to 32767; both start at 2.
        /// </summary>
        private System.Int16 sourceSegmentMinWordsToCheck = 2;
        private System.Int16 targetSegmentMinWordsToCheck = 2;
        #endregion
        #region Consistency

        private System.Boolean checkForConsistentTranslation = true;
        private System.Boolean checkForConsistentTranslationWithFormatting;
        private System.Boolean checkForConsistentTranslationCaseSensitive;
        /// <summary>
        /// Has no initializer either and starts as its enum's zero value.
        /// </summary>
        private QATranslationConsintencyCheckDirection checkForConsistentTranslationDirection;

        #endregion Consitency
        #region QAB
        private bool checkForQAB = false;
		#endregion QAB

		#region hipeQAB

        /// <summary>
        /// Mode switch for the per-language lookups: while this list is non-null every language is
        /// looked up and stored here, and once it is null only the two fields below are used.
        /// </summary>
        private System.Collections.Generic.List<QALanguageSpecificConfiguration> languageSpecOptions;

        /// <summary>
        /// Read and written by the lookup methods only while languageSpecOptions is null. In list
        /// mode they can hold leftover values or be null, and lookups ignore them.
        /// </summary>
        private QALanguageSpecificConfiguration sourceLangOptions;
		private QALanguageSpecificConfiguration targetLangOptions;

		#endregion hipeQAB

        /// <summary>
        /// Starts every new object in list mode with an empty list, which Clone relies on when it
        /// adds copied entries.
        /// </summary>
        public QAConfigurations()
        {
            this.languageSpecOptions = new List<QALanguageSpecificConfiguration>();
        }

        public bool CheckQADuringTranslation
		{
			get
			{
				return checkQADuringTranslation;
			}
			set
			{
				checkQADuringTranslation = value;
			}
		}

		public bool AutoResolveAfterRunQA
		{
			get
			{
				return autoResolveAfterRunQA;
			}
			set
			{
				autoResolveAfterRunQA = value;
			}
		}

        public System.Boolean CheckQAOnDocumentOpen
        {
            get { return checkQAOnDocumentOpen; }
            set { checkQAOnDocumentOpen = value; }
        }

        public System.Boolean CheckQAOnDocumentExport
        {
            get { return checkQAOnDocumentExport; }
            set { checkQAOnDocumentExport = value; }
        }

        /// <summary>
        /// Assigning null here switches the object into project mode, after which the two lookup
        /// methods require SourceLangOptions and TargetLangOptions to be non-null.
        /// </summary>
        public System.Collections.Generic.List<QALanguageSpecificConfiguration> LanguageSpecOptions
        {
            get { return languageSpecOptions; }
            set { languageSpecOptions = value; }
        }

        public QALanguageSpecificConfiguration SourceLangOptions
        {
            get { return sourceLangOptions; }
            set { sourceLangOptions = value; }
        }

        public QALanguageSpecificConfiguration TargetLangOptions
        {
            get { return targetLangOptions; }
            set { targetLangOptions = value; }
        }

        public System.Boolean CheckConsecutiveWhitespaces
        {
            get { return checkConsecutiveWhitespaces; }
            set { checkConsecutiveWhitespaces = value; }
        }

        public System.Boolean CheckConsecutivePunctuation
        {
            get { return checkConsecutivePunctuation; }
            set { checkConsecutivePunctuation = value; }
        }

        public System.Boolean CheckConsecutivePunctuationIgnoreEllipsis
        {
            get { return checkConsecutivePunctuationIgnoreEllipsis; }
            set { checkConsecutivePunctuationIgnoreEllipsis = value; }
        }

        public System.Boolean CheckConsecutivePunctuationIgnoreMultiplePeriods
        {
            get { return checkConsecutivePunctuationIgnoreMultiplePeriods; }
            set { checkConsecutivePunctuationIgnoreMultiplePeriods = value; }
        }

        public int CheckConsecutivePunctuationIgnorePeriodNum
        {
            get { return checkConsecutivePunctuationIgnorePeriodNum; }
            set { checkConsecutivePunctuationIgnorePeriodNum = value; }
        }

        public System.Boolean CheckEmptyTargetSegments
        {
            get { return checkEmptyTargetSegments; }
            set { checkEmptyTargetSegments = value; }
        }

        public System.Boolean CheckTargetSegmentEqualSource
        {
            get { return checkTargetSegmentEqualSource; }
            set { checkTargetSegmentEqualSource = value; }
        }

        public System.Boolean CheckInitialCapitalization
        {
            get { return checkInitialCapitalization; }
            set { checkInitialCapitalization = value; }
        }

        public System.Boolean CheckNumberOfCapitalizedWords
        {
            get { return checkNumberOfCapitalizedWords; }
            set { checkNumberOfCapitalizedWords = value; }
        }

        public System.Boolean CheckEndingPunctuation
        {
            get { return checkEndingPunctuation; }
            set { checkEndingPunctuation = value; }
        }

        public System.Boolean CheckIdenticalWordsCapitalization
        {
            get { return checkIdenticalWordsCapitalization; }
            set { checkIdenticalWordsCapitalization = value; }
        }

        public int MinConsecutiveIdenticalWordsCapitalization
        {
            get { return minConsecutiveIdenticalWordsCapitalization; }
            set { minConsecutiveIdenticalWordsCapitalization = value; }
        }

        public System.Boolean CheckForNumberFormats
        {
            get { return checkForNumberFormats; }
            set { checkForNumberFormats = value; }
        }

        public System.Boolean CheckForNumberFormatsOnSource
        {
            get { return checkForNumberFormatsOnSource; }
            set { checkForNumberFormatsOnSource = value; }
        }

        public System.Boolean CheckForNumberFormatsOnTarget
        {
            get { return checkForNumberFormatsOnTarget; }
            set { checkForNumberFormatsOnTarget = value; }
        }

        public System.Boolean CheckForMismatchedNumbers
        {
            get { return checkForMismatchedNumbers; }
            set { checkForMismatchedNumbers = value; }
        }

        public System.Boolean CheckForConsistentTerminology
        {
            get { return checkForConsistentTerminology; }
            set { checkForConsistentTerminology = value; }
        }

        public QATerminologyCheckDirection CheckForConsistentTerminologyDirection
        {
            get { return checkForConsistentTerminologyDirection; }
            set { checkForConsistentTerminologyDirection = value; }
        }

        public System.Boolean CheckTargetSegmentLength
        {
            get { return checkTargetSegmentLength; }
            set { checkTargetSegmentLength = value; }
        }

        public int TargetSegmentLengthMinimumWords
        {
            get { return targetSegmentLengthMinimumWords; }
            set { targetSegmentLengthMinimumWords = value; }
        }

        public int TargetSegmentLengthMaximumWords
        {
            get { return targetSegmentLengthMaximumWords; }
            set { targetSegmentLengthMaximumWords = value; }
        }

        public int TargetSegmentLengthMinimumCharacters
        {
            get { return targetSegmentLengthMinimumCharacters; }
            set { targetSegmentLengthMinimumCharacters = value; }
        }

        public int TargetSegmentLengthMaximumCharacters
        {
            get { return targetSegmentLengthMaximumCharacters; }
            set { targetSegmentLengthMaximumCharacters = value; }
        }

        public System.Int16 SourceSegmentMinWordsToCheck
        {
            get { return sourceSegmentMinWordsToCheck; }
            set { sourceSegmentMinWordsToCheck = value; }
        }

        public System.Int16 TargetSegmentMinWordsToCheck
        {
            get { return targetSegmentMinWordsToCheck; }
            set { targetSegmentMinWordsToCheck = value; }
        }

        public System.Boolean CheckForConsistentTranslation
        {
            get { return checkForConsistentTranslation; }
            set { checkForConsistentTranslation = value; }
        }

        public System.Boolean CheckForConsistentTranslationWithFormatting
        {
            get { return checkForConsistentTranslationWithFormatting; }
            set { checkForConsistentTranslationWithFormatting = value; }
        }

        public System.Boolean CheckForConsistentTranslationCaseSensitive
        {
            get { return checkForConsistentTranslationCaseSensitive; }
            set { checkForConsistentTranslationCaseSensitive = value; }
        }

        public QATranslationConsintencyCheckDirection CheckForConsistentTranslationDirection
        {
            get { return checkForConsistentTranslationDirection; }
            set { checkForConsistentTranslationDirection = value; }
        }

        public System.Boolean CheckForQAB
        {
            get { return checkForQAB; }
            set { checkForQAB = value; }
        }

        #region Other Methods

        /// <summary>
        /// Finds the options for a language code by exact, case-sensitive string match. In list
        /// mode it returns the first matching entry, or a new default entry for an unknown code; in
        /// project mode it accepts only the source or target code and throws ArgumentException for
        /// any other.
        /// </summary>
        public QALanguageSpecificConfiguration GetLanguageConfiguration (string lang)
        {
            if (lang == null)
                throw new ArgumentNullException("lang");

            if (this.LanguageSpecOptions != null)
            {
                foreach (QALanguageSpecificConfiguration item in this.LanguageSpecOptions)
                {
                    if (item.Lang == lang)
                    {
                        return item;
                    }
                }

                // The new entry is not added to the list, so changes made to it are lost unless
                // the caller passes it to SetLanguageConfiguration.
                return new QALanguageSpecificConfiguration(lang);
            }
            else
            {
                // Project mode expects both SourceLangOptions and TargetLangOptions to be set;
                // ConvertToProjectConfiguration always leaves both non-null.
                if (this.SourceLangOptions.Lang == lang)
                    return this.SourceLangOptions;

                if (this.TargetLangOptions.Lang == lang)
                    return this.TargetLangOptions;

                throw new ArgumentException("Specified language information not present. Use only project languages.");
            }
        }

        /// <summary>
        /// Stores options under conf.Lang, replacing rather than adding when that code is already
        /// present. In list mode a new code is appended; in project mode only the source or target
        /// code is accepted, anything else throws ArgumentException.
        /// </summary>
        public void SetLanguageConfiguration(QALanguageSpecificConfiguration conf)
        {
            if (conf == null)
                throw new ArgumentNullException("conf");

            if (this.LanguageSpecOptions != null)
            {
                for (int i = 0; i < this.LanguageSpecOptions.Count; i++)
                {
                    QALanguageSpecificConfiguration item = this.LanguageSpecOptions[i];
                    if (item.Lang == conf.Lang)
                    {
                        // Replaces in place, keeping the entry's position, and stops at the first
                        // match, so a list without duplicate codes never gains one through this
                        // method.
                        this.LanguageSpecOptions[i] = conf;
                        return;
                    }
                }

                this.LanguageSpecOptions.Add(conf);
            }
            else
            {
                // The whole source or target object is replaced by conf, not merged with the old
                // one.
                if (this.SourceLangOptions.Lang == conf.Lang)
                {
                    this.SourceLangOptions = conf;
                    return;
                }

                if (this.TargetLangOptions.Lang == conf.Lang)
                {
                    this.TargetLangOptions = conf;
                    return;
                }

                throw new ArgumentException("Specified language information not present. Use only project languages.");
            }
        }


        /// <summary>
        /// Narrows a list-mode object to the project's two languages and leaves it in project mode.
        /// Example with source "de" and target "fr": a kept sourceLangOptions for "de" survives, a
        /// targetLangOptions for "en" is dropped, a "fr" entry in the list fills the target, and if
        /// the list has none a new default "fr" entry is made. languageSpecOptions must be non-null
        /// on entry, as the foreach reads it; DeserializeProjectSettings checks this before
        /// calling.
        /// </summary>
        public void ConvertToProjectConfiguration(string sourceLang, string targetLang)
        {
            // Existing source or target options are kept only if they already belong to the
            // requested language; otherwise they are cleared so the list search can refill them.
            if (this.sourceLangOptions != null && this.sourceLangOptions.Lang != sourceLang)
            {
                this.sourceLangOptions = null;
            }
            if (this.targetLangOptions != null && this.targetLangOptions.Lang != targetLang)
            {
                this.targetLangOptions = null;
            }
            // The null tests make the first list entry for each code win, and keep a surviving
            // source or target object from being overwritten by a list entry.
            foreach (QALanguageSpecificConfiguration item in this.languageSpecOptions)
            {
                if (item.Lang == sourceLang && this.sourceLangOptions == null)
                {
                    this.sourceLangOptions = item;
                }
                if (item.Lang == targetLang && this.targetLangOptions == null)
                {
                    this.targetLangOptions = item;
                }
            }
            // Guarantees both fields are non-null afterwards, which the project-mode lookups
            // depend on.
            if (this.sourceLangOptions == null)
            {
                this.sourceLangOptions = new QALanguageSpecificConfiguration(sourceLang);
            }
            if (this.targetLangOptions == null)
            {
                this.targetLangOptions = new QALanguageSpecificConfiguration(targetLang);
            }
            // Dropping the list is what puts the object into project mode; entries for other
            // languages are discarded.
            this.languageSpecOptions = null;
        }

        /// <summary>
        /// The global QA configuration of 222's QA module (its "QAConfiguration" config item); defaults when the file is
        /// missing or reads as null. Written from that module and its run controller.
        /// </summary>
        public static QAConfigurations DeserializeGlobalConfiguration()
        {
            QAConfigurations result = null;
            if (System.IO.File.Exists(RentaZo.ApplicationFramework.ConfigManager.ConfigItems["QAConfiguration"].GetFilePath()))
                result = (QAConfigurations)RentaZo.ApplicationFramework.ConfigManager.LoadObjectFromXMLFile("QAConfiguration", typeof(QAConfigurations));
            // No conversion runs here, so the global object stays in list mode with any number of
            // language entries.
            return result ?? new QAConfigurations();
        }

        /// <summary>
        /// The open project's QA configuration (Configuration\QAConfiguration.qax in the project folder), narrowed to the
        /// project's languages; a missing file throws FileNotFoundException, which the QA module answers by copying the
        /// global one.
        /// </summary>
        public static QAConfigurations DeserializeProjectSettings()
        {
            // The project is read from the application singleton at call time, so the result
            // belongs to whichever project is current then.
            ProjectDocument project = RentaZo.Application.RentaZoApp.Instance.CurrentProject;
            if (project == null)
                throw new InvalidOperationException("Can not deserialize project QA settings if no project is openned yet!");
            // SerializeProjectSettings builds the same path by the same concatenation, so a change
            // to the folder or file name must be made in both.
            string path = project.ProjectDirectory + @"\Configuration\QAConfiguration.qax";
            if (!System.IO.File.Exists(path))
                throw new System.IO.FileNotFoundException("QA project configuration not found in project directory");
            QAConfigurations result = (QAConfigurations)Bridarix.Utils.SerializationHelper.DeserializeXML(typeof(QAConfigurations), path);
            // Conversion runs only when a list was read; the returned object is then in project
            // mode with exactly the project's source and target entries.
            if (result.LanguageSpecOptions != null)
                result.ConvertToProjectConfiguration(project.LanguagePair.Source.LangCode, project.LanguagePair.Target.LangCode);
            return result;
        }

        /// <summary>
        /// Saves conf as the open project's QA configuration, at the path DeserializeProjectSettings reads.
        /// </summary>
        public static void SerializeProjectSettings(QAConfigurations conf)
        {
            if (conf == null)
                throw new ArgumentNullException("conf");
            // Same open-project check as the loader, so saving without a project throws
            // InvalidOperationException instead of writing anywhere.
            ProjectDocument project = RentaZo.Application.RentaZoApp.Instance.CurrentProject;
            if (project == null)
                throw new InvalidOperationException("No project is open, cannot save QA configuration");
            // Writes conf in whichever mode it is in; a list-mode object saved here is narrowed
            // again by the next DeserializeProjectSettings.
            Bridarix.Utils.SerializationHelper.SerializeXML(conf, project.ProjectDirectory + @"\Configuration\QAConfiguration.qax");
        }

        /// <summary>
        /// Does a deep clone. Caution when changing underlying implementation!!!!!
        /// </summary>
        public QAConfigurations Clone()
        {
            // The constructor supplies a fresh empty list, which the language loop below fills or
            // replaces with null.
            QAConfigurations returnMe = new QAConfigurations();
            // Value fields are copied one by one, so a field added to the class must also be added
            // here, or the clone gets its initial value instead.
            returnMe.checkQADuringTranslation = this.checkQADuringTranslation;
            returnMe.checkQAOnDocumentOpen = this.checkQAOnDocumentOpen;
            returnMe.checkQAOnDocumentExport = this.checkQAOnDocumentExport;
            returnMe.checkConsecutiveWhitespaces = this.checkConsecutiveWhitespaces;
            returnMe.checkConsecutivePunctuation = this.checkConsecutivePunctuation;
            returnMe.checkConsecutivePunctuationIgnoreEllipsis = this.checkConsecutivePunctuationIgnoreEllipsis;
            returnMe.checkConsecutivePunctuationIgnoreMultiplePeriods = this.checkConsecutivePunctuationIgnoreMultiplePeriods;
            returnMe.checkConsecutivePunctuationIgnorePeriodNum = this.checkConsecutivePunctuationIgnorePeriodNum;
            returnMe.checkEmptyTargetSegments = this.checkEmptyTargetSegments;
            returnMe.checkTargetSegmentEqualSource = this.checkTargetSegmentEqualSource;
            returnMe.checkInitialCapitalization = this.checkInitialCapitalization;
            returnMe.checkNumberOfCapitalizedWords = this.checkNumberOfCapitalizedWords;
            returnMe.checkEndingPunctuation = this.checkEndingPunctuation;
            returnMe.checkIdenticalWordsCapitalization = this.checkIdenticalWordsCapitalization;
            returnMe.minConsecutiveIdenticalWordsCapitalization = this.minConsecutiveIdenticalWordsCapitalization;
            returnMe.checkForNumberFormats = this.checkForNumberFormats;
            returnMe.checkForNumberFormatsOnSource = this.checkForNumberFormatsOnSource;
            returnMe.checkForNumberFormatsOnTarget = this.checkForNumberFormatsOnTarget;
            returnMe.checkForMismatchedNumbers = this.checkForMismatchedNumbers;
            returnMe.checkForConsistentTranslation = this.checkForConsistentTranslation;
            returnMe.checkForConsistentTranslationWithFormatting = this.checkForConsistentTranslationWithFormatting;
            returnMe.checkForConsistentTranslationCaseSensitive = this.checkForConsistentTranslationCaseSensitive;
            returnMe.checkForConsistentTranslationDirection = this.checkForConsistentTranslationDirection;
            returnMe.checkForConsistentTerminology = this.checkForConsistentTerminology;
            returnMe.checkTargetSegmentLength = this.checkTargetSegmentLength;
            returnMe.targetSegmentLengthMinimumWords = this.targetSegmentLengthMinimumWords;
            returnMe.targetSegmentLengthMaximumWords = this.targetSegmentLengthMaximumWords;
            returnMe.targetSegmentLengthMinimumCharacters = this.targetSegmentLengthMinimumCharacters;
            returnMe.targetSegmentLengthMaximumCharacters = this.targetSegmentLengthMaximumCharacters;
            returnMe.sourceSegmentMinWordsToCheck = this.sourceSegmentMinWordsToCheck;
            returnMe.targetSegmentMinWordsToCheck = this.targetSegmentMinWordsToCheck;
            returnMe.checkForConsistentTerminologyDirection = this.checkForConsistentTerminologyDirection;
            returnMe.checkForQAB = this.checkForQAB;
            returnMe.autoResolveAfterRunQA = this.autoResolveAfterRunQA;

            // Source and target options are cloned, not shared, so editing the copy leaves the
            // original's objects untouched; a null one stays null in the copy.
            if (this.sourceLangOptions != null)
            {
                returnMe.sourceLangOptions = this.sourceLangOptions.Clone();
            }

            if (this.targetLangOptions != null)
            {
                returnMe.targetLangOptions = this.targetLangOptions.Clone();
            }

            if (this.languageSpecOptions != null)
            {
                for (int i = 0; i < this.languageSpecOptions.Count; i++)
                {
                    // The constructor has already made an empty list for the copy, so the entries
                    // are added to it. If the source list is null, the clone's list is set to null
                    // too, so lookups in the clone use the source/target options.
                    returnMe.languageSpecOptions.Add(this.languageSpecOptions[i].Clone());
                }
            }
            else
            {
                returnMe.languageSpecOptions = null;
            }

            return returnMe;
        }
		#endregion
    }
    #endregion QAConfigurations

    #region QALanguageSpecificConfiguration
    /// <summary>
    /// Contains language specific QA configurations.
    /// </summary>
    [Serializable]
    public class QALanguageSpecificConfiguration
    {
        #region strucs
        /// <summary>
        /// One spacing rule: a character with four flags, each required or forbidden before or
        /// after it. Nothing here keeps the flags consistent, so required and not-allowed on the
        /// same side can both be set.
        /// </summary>
        [Serializable]
        public class QASpaceSymbol
        {
            private char symbol;
            private bool requiredBefore;
            private bool requiredAfter;
            private bool notAllowedBefore;
            private bool notAllowedAfter;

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

            /// <summary>
            /// Copies through the public properties; all five values are value types, so the copy
            /// shares nothing with the original.
            /// </summary>
            public QASpaceSymbol Clone()
            {
                QASpaceSymbol returnMe = new QASpaceSymbol();
                returnMe.NotAllowedAfter = this.NotAllowedAfter;
                returnMe.NotAllowedBefore = this.NotAllowedBefore;
                returnMe.RequiredAfter = this.RequiredAfter;
                returnMe.RequiredBefore = this.RequiredBefore;
                returnMe.Symbol = this.Symbol;
                return returnMe;
            }
        }

        [Serializable]
        public enum QANumberDigitGrouping
        {
            /// <summary>
            /// As the first member, space is the zero value, so any field of this type without an
            /// initializer starts as space.
            /// </summary>
            space,
            comma,
            period,
            nothing,
        }

        [Serializable]
        public enum QANumberDecimalDelimiter
        {
            comma,
            period
        }

        /// <summary>
        /// A character tagged by five flags for brackets, quotation marks and apostrophe. The flags
        /// are independent, so one character can carry several.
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
            public QASymbolsCategorizedQAB Clone()
            {
                QASymbolsCategorizedQAB returnMe = new QASymbolsCategorizedQAB();
                returnMe.IsApostrophe = this.IsApostrophe;
                returnMe.IsLeftBracket = this.IsLeftBracket;
                returnMe.IsLeftQuotationMark = this.IsLeftQuotationMark;
                returnMe.IsRightBracket = this.IsRightBracket;
                returnMe.IsRightQuotationMark = this.IsRightQuotationMark;
                returnMe.Symbol = this.Symbol;
                return returnMe;
            }
        }
        #endregion strucs

        /// <summary>
        /// Language code that the lookup methods in QAConfigurations match with the string ==
        /// operator, which is ordinal and case-sensitive: "en" and "EN" are different languages
        /// there.
        /// </summary>
        private string lang;
        private bool checkForSpacesAroundSymbol;
        /// <summary>
        /// Both symbol lists start empty rather than null, so the Contains helpers and Clone can
        /// iterate them; a null set through the property setter would make them throw.
        /// </summary>
        private System.Collections.Generic.List<QASpaceSymbol> spacingOption = new System.Collections.Generic.List<QASpaceSymbol>();
        private System.Collections.Generic.List<QASymbolsCategorizedQAB> qabOptions = new System.Collections.Generic.List<QASymbolsCategorizedQAB>();
        private bool checkForNonStandardNumbering = true;
        private QANumberDigitGrouping digitGroupingForLess = QANumberDigitGrouping.space;
        /// <summary>
        /// No initializer, so this starts as space, the enum's zero value, the same as
        /// digitGroupingForLess.
        /// </summary>
        private QANumberDigitGrouping digitGroupingForGrater;
        private QANumberDecimalDelimiter decimalSymbol = QANumberDecimalDelimiter.period;
        //check for corrupt character
        private bool checkForCorruptCharacter;
        /// <summary>
        /// Takes the code page of System.Text.Encoding.Default when the object is created, so the
        /// default depends on the runtime and machine; it is stored as a plain int.
        /// </summary>
        private int codePage = System.Text.Encoding.Default.CodePage;

        private bool checkForConsistentTerminologyWholeWordsOnly;
        private bool checkForConsistentTerminologyCaseSensitive;

        /// <summary>
        /// Other settings keep their field initializers; only the code is set here.
        /// </summary>
        public QALanguageSpecificConfiguration(string lang)
        {
            this.lang = lang;
        }

        public QALanguageSpecificConfiguration()
        { 
            //Used for serialization
        }

        public string Lang
        {
            get { return lang; }
            set { lang = value; }
        }

        public System.Boolean CheckForSpacesAroundSymbol
        {
            get { return checkForSpacesAroundSymbol; }
            set { checkForSpacesAroundSymbol = value; }
        }

        public System.Collections.Generic.List<QASpaceSymbol> SpacingOption
        {
            get { return spacingOption; }
            set { spacingOption = value; }
        }

        /// <summary>
        /// Linear scan comparing Symbol only, returning true on the first hit; duplicates of one
        /// character do no harm here, and an empty list gives false.
        /// </summary>
        public Boolean SpacingOptionContains(char c)
        {
            foreach (QASpaceSymbol item in this.SpacingOption)
            {
                if (item.Symbol == c)
                    return true;
            }

            return false;
        }

        public System.Collections.Generic.List<QASymbolsCategorizedQAB> QabOptions
        {
            get { return qabOptions; }
            set { qabOptions = value; }
        }

        /// <summary>
        /// Same scan over the QAB list: true on the first entry with that character, false for an
        /// empty list.
        /// </summary>
        public Boolean QABOptionContains(char c)
        {
            foreach (QASymbolsCategorizedQAB item in this.QabOptions)
            {
                if (item.Symbol == c)
                    return true;
            }

            return false;
        }

        public System.Boolean CheckForNonStandardNumbering
        {
            get { return checkForNonStandardNumbering; }
            set { checkForNonStandardNumbering = value; }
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

        public Boolean CheckForConsistentTerminologyWholeWordsOnly
        {
            get { return checkForConsistentTerminologyWholeWordsOnly; }
            set { checkForConsistentTerminologyWholeWordsOnly = value; }
        }
        public Boolean CheckForConsistentTerminologyCaseSensitive
        {
            get { return checkForConsistentTerminologyCaseSensitive; }
            set { checkForConsistentTerminologyCaseSensitive = value; }
        }

        public Boolean CheckForCorruptCharacter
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
        /// Deep copy: both symbol lists are rebuilt with cloned entries, and Lang is passed to the
        /// constructor; strings are immutable, so sharing that one is harmless.
        /// </summary>
        public QALanguageSpecificConfiguration Clone()
        {
            QALanguageSpecificConfiguration returnMe = new QALanguageSpecificConfiguration(this.Lang);
            returnMe.checkForSpacesAroundSymbol = this.checkForSpacesAroundSymbol;
            returnMe.spacingOption = new System.Collections.Generic.List<QASpaceSymbol>();
            for (int i = 0; i < this.spacingOption.Count; i++)
            {
                returnMe.spacingOption.Add(this.spacingOption[i].Clone());
            }
            returnMe.qabOptions = new System.Collections.Generic.List<QASymbolsCategorizedQAB>();
            for (int i = 0; i < this.qabOptions.Count; i++)
            {
                returnMe.qabOptions.Add(this.qabOptions[i].Clone());
            }
            returnMe.checkForNonStandardNumbering = this.checkForNonStandardNumbering;
            returnMe.digitGroupingForLess = this.digitGroupingForLess;
            returnMe.digitGroupingForGrater = this.digitGroupingForGrater;
            returnMe.decimalSymbol = this.decimalSymbol;
            returnMe.checkForCorruptCharacter = this.checkForCorruptCharacter;
            returnMe.codePage = this.codePage;
            returnMe.checkForConsistentTerminologyWholeWordsOnly = this.checkForConsistentTerminologyWholeWordsOnly;
            returnMe.checkForConsistentTerminologyCaseSensitive = this.checkForConsistentTerminologyCaseSensitive;        
            return returnMe;
        }
    }
    #endregion QALanguageSpecificConfiguration
}
