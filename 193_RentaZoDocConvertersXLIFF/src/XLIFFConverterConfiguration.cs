/*
 * Holds the settings an XLIFF converter reads: language matching, segmentation and whitespace
 * handling, inline tag and native code treatment, comment handling, match-rate and status
 * overrides, and lists that map XLIFF state strings to TranslationStatusWrapper values and back.
 * The constructor fills six of the eight mapping lists; the two lists of
 * WorldServerStateRentaZoStateMapping entries start empty. Settings persist through runtime
 * serialization, after which OnDeserialized replaces null members, and through XML that
 * SaveDataContent writes and LoadDataContent reads by scanning forward, so both must keep one
 * element order. CopyData clones another instance, and the tag members delegate to an embedded
 * XmlFilterConfiguration_v2.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.CoreStructures;
using System.Xml;
using Bridarix.Utils;
using System.Text;

namespace RentaZo.DocConverters.XLIFF
{
    /// <summary>
    /// Marked [Serializable] so the runtime formatters can store the fields directly. When an
    /// instance is rebuilt that way, neither the constructor nor any field initializer runs, so
    /// fields missing from the stored data arrive as CLR defaults (false, zero or null);
    /// OnDeserialized further down repairs the members for which null would break later code.
    /// </summary>
    [Serializable]
    public class XLIFFConverterConfiguration : DocumentConverterConfigurationBase
    {
        /// <summary>
        /// Default language matching. In the XML form only the three names Val_AnyLanguage,
        /// Val_ExactLanguageMatch and Val_MainLanguageMatch are accepted for this setting; any
        /// other text makes LoadDataContent throw InvalidDataException rather than fall back to a
        /// default.
        /// </summary>
        private LanguageImportOptions langio = LanguageImportOptions.MainLanguageMatch;
        /// <summary>
        /// When CompleteLanguageSpecification is saved it becomes "yes" or "no"; on load only the
        /// exact text "yes" gives true.
        /// </summary>
        private bool completeLanguageSpecification = true;
        private bool prefixInlineTags = false;
        /// <summary>
        /// Default native code handling is Mask. LoadDataContent accepts only "Interpret" or "Mask"
        /// here and throws on any other value.
        /// </summary>
        private NativeCodeImportOptions nativeio = NativeCodeImportOptions.Mask;
        /// <summary>
        /// Segmentation choice; SaveDataContent writes it with the enum's ToString, and
        /// LoadDataContent accepts the three names Default, SegmentSourceIfNoSegsource and
        /// ImportSegmentedContentInsideMrk.
        /// </summary>
        private SegmentationOptions segmentationo = SegmentationOptions.Default;
        /// <summary>
        /// CopyData copies zipped, but SaveDataContent never writes it and LoadDataContent never
        /// reads it, so it keeps its current value across an XML save and load;
        /// importNotesAsComment, originalFileNameInArchive, oeName and outputEncodingKey behave the
        /// same way.
        /// </summary>
        private bool zipped = false;
        private bool normalizeWSes = false;
        /// <summary>
        /// [OptionalField] lets the formatter accept stored data that lacks this field; in that
        /// case the field is false because initializers do not run, which here happens to equal the
        /// initializer value.
        /// </summary>
        [OptionalField]
        private bool dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport = false;
        /// <summary>
        /// Saved in the XML as Att_BreakSegmentAfterNL; LoadDataContent writes the field directly
        /// rather than going through the property.
        /// </summary>
        private bool breakSegmentAfterNL = false;
        /// <summary>
        /// Typed as the base class, but the constructor stores an XmlFilterConfiguration_v2 and
        /// this class never assigns the field again; CopyData copies into the existing object
        /// instead. XmlConfiguration casts it back, and the tag-handling members at the end of the
        /// class depend on that cast succeeding.
        /// </summary>
        private DocumentConverterConfigurationBase xmlconfig;
        /// <summary>
        /// Not part of the XML form; it travels only through runtime serialization and CopyData.
        /// </summary>
        private string originalFileNameInArchive;
        /// <summary>
        /// Body name of the output encoding, kept in step with outputEncodingKey by the
        /// OutputEncodingKey setter. OnDeserialized uses it to rebuild the numeric key when the key
        /// itself is missing from the stored data, so the two fields must describe the same
        /// encoding.
        /// </summary>
        private string oeName;

        /// <summary>
        /// Builds a fresh configuration with default settings. Field initializers run before this
        /// body, so every mapping list already exists as an empty BindingList when the Add calls
        /// below run; the order of entries in each list is the order written here, and
        /// SaveDataContent later writes them in that same order.
        /// </summary>
        public XLIFFConverterConfiguration()
            : base(true, false, false)
        {
            // The embedded XML configuration is created here and only ever copied into afterwards,
            // so PruneAfterImport and the forwarding members can rely on it.
            xmlconfig = new XmlFilterConfiguration_v2();
            // contexto has no initializer, so without this assignment a new instance would start
            // with the enum's zero value rather than ResnameAsContext.
            contexto = ContextOptions.ResnameAsContext;

            // map XLIFF state to rentaZo state (import)
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "final", RentaZoState = TranslationStatusWrapper.Proofread });
            // Import table, continuing from the "final" entry above: each XLIFF state string
            // appears once, and several strings share a status. For example both "final" and
            // "signed-off" become Proofread, the four review and adaptation strings become
            // ManuallyConfirmed together with "translated", and "new", "needs-translation",
            // "needs-l10n" and "other" all become NotStarted.
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "signed-off", RentaZoState = TranslationStatusWrapper.Proofread });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "translated", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-review-translation", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-review-adaptation", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-review-l10n", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-adaptation", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-translation", RentaZoState = TranslationStatusWrapper.NotStarted });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "new", RentaZoState = TranslationStatusWrapper.NotStarted });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-l10n", RentaZoState = TranslationStatusWrapper.NotStarted });
            xliffRentaZoStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "other", RentaZoState = TranslationStatusWrapper.NotStarted });

            // map rentaZo state to XLIFF state (export)
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "signed-off", RentaZoState = TranslationStatusWrapper.Proofread });
            // Export table, the reverse direction, where several internal statuses share one XLIFF
            // string. Traced through both tables: a segment imported with "final" becomes
            // Proofread, and exporting Proofread writes "signed-off", so the original string is
            // not restored.
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "translated", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-translation", RentaZoState = TranslationStatusWrapper.NotStarted });
            // The entries from here down to Rejected all export as "needs-translation". Since the
            // import table maps "needs-translation" to NotStarted, a PreTranslated or
            // MachineTranslated segment that is exported and imported again with both tables in
            // force comes back as NotStarted. Reviewer1Confirmed alone exports as
            // "needs-review-translation", which imports as ManuallyConfirmed.
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-translation", RentaZoState = TranslationStatusWrapper.PartiallyEdited });
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-translation", RentaZoState = TranslationStatusWrapper.PreTranslated });
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-translation", RentaZoState = TranslationStatusWrapper.AssembledFromFragments });
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-translation", RentaZoState = TranslationStatusWrapper.MachineTranslated });
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-translation", RentaZoState = TranslationStatusWrapper.Rejected });
            rentaZoXliffStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "needs-review-translation", RentaZoState = TranslationStatusWrapper.Reviewer1Confirmed });


            // map XLIFF state to rentaZo state (worldserver import)
            xliffRentaZoWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "pending", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            // Import table for the second state vocabulary, kept in
            // xliffRentaZoWorldServerStateMapping. The text "(not specified)" is stored as an
            // ordinary key string exactly like the other entries; this class gives it no special
            // treatment.
            xliffRentaZoWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "finished", RentaZoState = TranslationStatusWrapper.Proofread });
            xliffRentaZoWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "question", RentaZoState = TranslationStatusWrapper.PartiallyEdited });
            xliffRentaZoWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "rejected", RentaZoState = TranslationStatusWrapper.PartiallyEdited });
            xliffRentaZoWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.PartiallyEdited });

            // map rentaZo state to XLIFF state (export)
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "finished", RentaZoState = TranslationStatusWrapper.Proofread });
            // Export table for the same vocabulary. ManuallyConfirmed and Reviewer1Confirmed both
            // write "pending", which the import table above turns back into ManuallyConfirmed; the
            // remaining six statuses, from NotStarted to Rejected, all write "(not specified)",
            // which imports as PartiallyEdited.
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "pending", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "pending", RentaZoState = TranslationStatusWrapper.Reviewer1Confirmed });
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.NotStarted });
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.PartiallyEdited });
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.PreTranslated });
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.AssembledFromFragments });
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.MachineTranslated });
            rentaZoXliffWorldServerStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.Rejected });


            // map XLIFF state to rentaZo state (SDL import)
            xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "RejectedTranslation", RentaZoState = TranslationStatusWrapper.PartiallyEdited });
            // Import table stored in xliffMemoQSDLStateMapping; it has only four entries, so any
            // other state string finds no entry in this list.
            xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "ApprovedTranslation", RentaZoState = TranslationStatusWrapper.Proofread });
            xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "RejectedSignOff", RentaZoState = TranslationStatusWrapper.PartiallyEdited });
            xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "ApprovedSignOff", RentaZoState = TranslationStatusWrapper.Proofread });

            // map rentaZo state to XLIFF state (export)
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "ApprovedTranslation", RentaZoState = TranslationStatusWrapper.Proofread });
            // Export table stored in rentaZoXliffSDLStateMapping. Four statuses share "Draft", and
            // both ManuallyConfirmed and Reviewer1Confirmed write "Translated"; Rejected writes
            // "RejectedTranslation", which the import table above maps to PartiallyEdited rather
            // than Rejected.
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Translated", RentaZoState = TranslationStatusWrapper.ManuallyConfirmed });
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", RentaZoState = TranslationStatusWrapper.NotStarted });
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", RentaZoState = TranslationStatusWrapper.PartiallyEdited });
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", RentaZoState = TranslationStatusWrapper.PreTranslated });
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", RentaZoState = TranslationStatusWrapper.AssembledFromFragments });
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", RentaZoState = TranslationStatusWrapper.MachineTranslated });
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "RejectedTranslation", RentaZoState = TranslationStatusWrapper.Rejected });
            rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Translated", RentaZoState = TranslationStatusWrapper.Reviewer1Confirmed });
        }

        /// <summary>
        /// Runs after the formatter has filled the fields. Because the constructor was skipped, any
        /// member absent from the stored data is null here, and each is replaced with an empty
        /// object. These are empty lists, not the constructor's default tables, so a list missing
        /// from stored data ends up with no mappings at all.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            if (sdlxliffOptions == null)
                sdlxliffOptions = new SDLXliffConfigOptions();
            if (xliffRentaZoStateMapping == null)
                xliffRentaZoStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
            if (rentaZoXliffStateMapping == null)
                rentaZoXliffStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
            if (xliffMemoQSDLStateMapping == null)
                xliffMemoQSDLStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
            if (rentaZoXliffSDLStateMapping == null)
                rentaZoXliffSDLStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
            if (xliffRentaZoWorldServerStateMapping == null)
                xliffRentaZoWorldServerStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
            if (rentaZoXliffWorldServerStateMapping == null)
                rentaZoXliffWorldServerStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
            if (xliffRentaZoWorldServerStateMapping2 == null)
                xliffRentaZoWorldServerStateMapping2 = new BindingList<WorldServerStateRentaZoStateMapping>();
            if (rentaZoXliffWorldServerStateMapping2 == null)
                rentaZoXliffWorldServerStateMapping2 = new BindingList<WorldServerStateRentaZoStateMapping>();

            // outputEncodingKey is nullable only so that its absence can be detected here.
            // Example: oeName "utf-8" gives Encoding.GetEncoding("utf-8").CodePage, which is
            // 65001; a null oeName gives NotSpecifiedEncodingKey (-1). A name the runtime does not
            // know makes GetEncoding throw, which aborts deserialization.
            if (outputEncodingKey == null)
                outputEncodingKey = oeName != null ? Encoding.GetEncoding(oeName).CodePage : NotSpecifiedEncodingKey;
        }

        public LanguageImportOptions LanguageImportOption
        {
            get { return langio; }
            set { langio = value; }
        }

        /// <summary>
        /// Stored in the XML under Att_CompleteLanguageSpecification; a missing attribute leaves
        /// the current value untouched.
        /// </summary>
        public bool CompleteLanguageSpecification
        {
            get { return completeLanguageSpecification; }
            set { completeLanguageSpecification = value; }
        }

        public bool PrefixInlineTags
        {
            get { return prefixInlineTags; }
            set { prefixInlineTags = value; }
        }

        public NativeCodeImportOptions NativeCodeImportOption
        {
            get { return nativeio; }
            set { nativeio = value; }
        }

        public SegmentationOptions SegmentationOption
        {
            get { return segmentationo; }
            set { segmentationo = value; }
        }

        /// <summary>
        /// Not part of the XML form written by SaveDataContent; see the zipped field above.
        /// </summary>
        public bool Zipped
        {
            get { return zipped; }
            set { zipped = value; }
        }

        public bool NormalizeWSes
        {
            get { return normalizeWSes; }
            set { normalizeWSes = value; }
        }

        /// <summary>
        /// [OptionalField] with an initializer of true: a new instance starts at true, but stored
        /// data lacking the field yields false, because initializers are skipped during
        /// deserialization and OnDeserialized does not set it.
        /// </summary>
        [OptionalField]
        private bool preserveUninterpretedMrkTags = true;

        /// <summary>
        /// In the XML this is Att_PreserveUninterpretedMrkTags, again written as "yes" or "no".
        /// </summary>
        public bool PreserveUninterpretedMrkTags
        {
            get { return preserveUninterpretedMrkTags; }
            set { preserveUninterpretedMrkTags = value; }
        }

        /// <summary>
        /// Attribute called DropAllTagsFromSegWithNotCorrectTagsAtExport. It was called this because it could only drop tags at export before, but 
        /// now it can choose at import time; it was easier to just reuse the old attribute name for backward compatibility and just change it's functionality.
        /// </summary>
        public bool DropNonEmptyTagsFromSegWithNotCorrectTagsAtExport
        {
            get { return dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport; }
            set { dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport = value; }
        }

        /// <summary>
        /// In the XML form this is read and written through the breakSegmentAfterNL field rather
        /// than the property.
        /// </summary>
        public bool BreakSegmentAfterNL
        {
            get { return breakSegmentAfterNL; }
            set { breakSegmentAfterNL = value; }
        }
        
        /// <summary>
        /// Given no initializer; the constructor sets ResnameAsContext. LoadDataContent accepts
        /// NoContext, ResnameAsContext or IdAsContext and throws on anything else.
        /// </summary>
        private ContextOptions contexto;

        public ContextOptions ContextOptions
        {
            get { return contexto; }
            set { contexto = value; }
        }

        /// <summary>
        /// State mapping switches. Import mapping is on by default and general export mapping off;
        /// the flags for the two other vocabularies default to on. Each is saved as "yes" or "no".
        /// </summary>
        private bool mapStatesAtImport = true;
        private bool mapStatesAtExport = false;

        private bool mapStatesAtExportWorldServer = true;
        /// <summary>
        /// Stored data without this field gives false, not the initializer's true.
        /// </summary>
        [OptionalField]
        private bool considerMetadataChangesForWorldServer = true;
        private bool mapStatesAtExportSDL = true;
        private bool fillStateAtExport = true;

        /// <summary>
        /// FillStateAtExport and FillStateQualifierAtExport are internal properties; both default
        /// to true and are stored in the XML.
        /// </summary>
        private bool fillStateQualifierAtExport = true;

        /// <summary>
        /// Comment switches. importNotesAsComment is copied by CopyData but is not written by
        /// SaveDataContent, so an XML round trip leaves it as it was; the other four appear in the
        /// XML.
        /// </summary>
        private bool exportComments = false;
        private bool importAltTransAsComment = true;
        private bool importContextIdAsComment = true;
        private bool importNotesAsComment = true;
        private bool keepOriginalNotes = true;

        /// <summary>
        /// Match-rate and status overrides, split into human and machine settings. The match-rate
        /// values (defaults 100 and 75) are checked against 0 to 100 only in LoadDataContent; the
        /// setters accept any int.
        /// </summary>
        private bool overrideMatchrateHuman = false;
        private int overrideMatchrateHumanValue = 100;
        private bool overrideTranslationStateHuman = true;
        /// <summary>
        /// Status values are saved with the enum's ToString and read with Enum.Parse, so renaming a
        /// TranslationState member makes configurations saved under the old name fail to load.
        /// </summary>
        private TranslationStatusWrapper.TranslationState overrideTranslationStateHumanValue = TranslationStatusWrapper.TranslationState.PartiallyEdited;
        private bool overrideTranslationStateMachine = false;
        private bool overrideMatchrateMachine = true;
        private int overrideMatchrateMachineValue = 75;
        private TranslationStatusWrapper.TranslationState overrideTranslationStateMachineValue = TranslationStatusWrapper.TranslationState.AssembledFromFragments;
        private bool addCommentForRejectedSegments = true;
        /// <summary>
        /// Saved verbatim as the CommentForRejected attribute; LoadDataContent takes whatever text
        /// is there, including an empty string.
        /// </summary>
        private string commentForRejectedSegments = "Rejected by reviewer";
        /// <summary>
        /// Exposed only through a getter, so the nested object never changes identity; CopyData and
        /// LoadDataContent fill the existing instance rather than replacing it.
        /// </summary>
        private SDLXliffConfigOptions sdlxliffOptions = new SDLXliffConfigOptions();

        /// <summary>
        /// Saved as Att_ExportComments; a missing attribute on load keeps the current value.
        /// </summary>
        public bool ExportComments
        {
            get { return exportComments; }
            set { exportComments = value; }
        }

        public bool ImportNotesAsComment
        {
            get { return importNotesAsComment; }
            set { importNotesAsComment = value; }
        }
        /// <summary>
        /// Saved as Att_KeepOriginalNotes; default true.
        /// </summary>
        public bool KeepOriginalNotes
        {
            get { return keepOriginalNotes; }
            set { keepOriginalNotes = value; }
        }

        internal bool MapStatesAtImport
        {
            get { return mapStatesAtImport; }
            set { mapStatesAtImport = value; }
        }

        internal bool MapStatesAtExport
        {
            get { return mapStatesAtExport; }
            set { mapStatesAtExport = value; }
        }

        public bool MapStatesAtExportForWorldServer
        {
            get { return mapStatesAtExportWorldServer; }
            set { mapStatesAtExportWorldServer = value; }
        }

        public bool ConsiderMetadataChangesForWorldServer
        {
            get { return considerMetadataChangesForWorldServer; }
            set { considerMetadataChangesForWorldServer = value; }
        }
        internal bool MapStatesAtExportForSDL
        {
            get { return mapStatesAtExportSDL; }
            set { mapStatesAtExportSDL = value; }
        }

        internal bool FillStateAtExport
        {
            get { return fillStateAtExport; }
            set { fillStateAtExport = value; }
        }

        internal bool FillStateQualifierAtExport
        {
            get { return fillStateQualifierAtExport; }
            set { fillStateQualifierAtExport = value; }
        }

        public bool ImportAltTransAsComment
        {
            get { return importAltTransAsComment; }
            set { importAltTransAsComment = value; }
        }

        internal bool ImportContextIdAsComment
        {
            get { return importContextIdAsComment; }
            set { importContextIdAsComment = value; }
        }

        /// <summary>
        /// Default true; saved as Att_ImportNoTranslateTransunits.
        /// </summary>
        private bool importNoTranslateTransunits = true;
        public bool ImportNoTranslateTransunits
        {
            get { return importNoTranslateTransunits; }
            set { importNoTranslateTransunits = value; }
        }

        /// <summary>
        /// Internal like most override members, so only code in the same assembly can change these
        /// settings directly.
        /// </summary>
        internal bool OverrideMatchrateHuman
        {
            get { return overrideMatchrateHuman; }
            set { overrideMatchrateHuman = value; }
        }

        internal int OverrideMatchrateHumanValue
        {
            get { return overrideMatchrateHumanValue; }
            set { overrideMatchrateHumanValue = value; }
        }

        internal bool OverrideTranslationStateHuman
        {
            get { return overrideTranslationStateHuman; }
            set { overrideTranslationStateHuman = value; }
        }

        internal bool OverrideTranslationStateMachine
        {
            get { return overrideTranslationStateMachine; }
            set { overrideTranslationStateMachine = value; }
        }

        internal TranslationStatusWrapper.TranslationState OverrideTranslationStateHumanValue
        {
            get { return overrideTranslationStateHumanValue; }
            set { overrideTranslationStateHumanValue = value; }
        }

        internal TranslationStatusWrapper.TranslationState OverrideTranslationStateMachineValue
        {
            get { return overrideTranslationStateMachineValue; }
            set { overrideTranslationStateMachineValue = value; }
        }

        internal bool OverrideMatchrateMachine
        {
            get { return overrideMatchrateMachine; }
            set { overrideMatchrateMachine = value; }
        }

        internal int OverrideMatchrateMachineValue
        {
            get { return overrideMatchrateMachineValue; }
            set { overrideMatchrateMachineValue = value; }
        }

        internal bool AddCommentForRejectedSegments
        {
            get { return addCommentForRejectedSegments; }
            set { addCommentForRejectedSegments = value; }
        }

        internal string CommentForRejectedSegments
        {
            get { return commentForRejectedSegments; }
            set { commentForRejectedSegments = value; }
        }

        /// <summary>
        /// Read-only; callers change the nested options in place.
        /// </summary>
        internal SDLXliffConfigOptions SdlXliffOptions
        {
            get { return sdlxliffOptions; }
        }

        /// <summary>
        /// matchRateAttibute starts null and is stored as the MatchRateAttribute attribute;
        /// importMatchRate is the switch saved alongside it.
        /// </summary>
        private bool importMatchRate = false;
        private string matchRateAttibute = null;
        /// <summary>
        /// The three import switches below are optional in stored data and then come back false,
        /// matching their initializers.
        /// </summary>
        [OptionalField]
        private bool importEmptySource = false;
        [OptionalField]
        private bool importOnlyWsSource = false;
        [OptionalField]
        private bool importWS = false;

        /// <summary>
        /// The eight mapping lists are internal fields, so other code in the assembly can add or
        /// remove entries directly; BindingList raises change notifications as they do. The first
        /// six hold XliffStateRentaZoStateMapping entries and are filled by the constructor; the
        /// last two hold WorldServerStateRentaZoStateMapping entries and start empty.
        /// </summary>
        internal BindingList<XliffStateRentaZoStateMapping> xliffRentaZoStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
        internal BindingList<XliffStateRentaZoStateMapping> rentaZoXliffStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
        internal BindingList<XliffStateRentaZoStateMapping> xliffRentaZoWorldServerStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
        internal BindingList<XliffStateRentaZoStateMapping> rentaZoXliffWorldServerStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
        internal BindingList<WorldServerStateRentaZoStateMapping> xliffRentaZoWorldServerStateMapping2 = new BindingList<WorldServerStateRentaZoStateMapping>();
        internal BindingList<WorldServerStateRentaZoStateMapping> rentaZoXliffWorldServerStateMapping2 = new BindingList<WorldServerStateRentaZoStateMapping>();
        internal BindingList<XliffStateRentaZoStateMapping> xliffMemoQSDLStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
        internal BindingList<XliffStateRentaZoStateMapping> rentaZoXliffSDLStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
        /// <summary>
        /// Default IfThereIsNoTarget. LoadDataContent resets the mode to this value whenever a
        /// SegmentationOption attribute is present, before it reads this mode's own attribute.
        /// </summary>
        [OptionalField]
        private Xliff1SegmentationMode segmentationModeWhenNoSegSource = Xliff1SegmentationMode.IfThereIsNoTarget;

        /// <summary>
        /// Saved by name with ToString; LoadDataContent recognises IfThereIsNoTarget,
        /// WheneverSameNumberOfSegments and DifferentNumberOfSegments.
        /// </summary>
        public Xliff1SegmentationMode SegmentationModeWhenNoSegSource
        {
            get
            {
                return this.segmentationModeWhenNoSegSource;
            }
            set
            {
                this.segmentationModeWhenNoSegSource = value;
            }
        }


        /// <summary>
        /// Nullable only so OnDeserialized can tell that the field was missing from stored data;
        /// new instances start at -1, the same value as NotSpecifiedEncodingKey.
        /// </summary>
        [OptionalField]
        private int? outputEncodingKey = -1;

        /// <summary>
        /// The two ExactMatchOptions fields have no initializer, so new instances start with the
        /// enum's zero value; both are saved by name and parsed with Enum.Parse on load.
        /// </summary>
        private ExactMatchOptions iceMatchOption;
        private bool iceMatchLocked = false;
        private ExactMatchOptions hundredProcMatchOption;
        private bool hundredProcMatchLocked = false;

        /// <summary>
        /// Default false; saved as Att_ExportMatchRateOfInsertedMatches.
        /// </summary>
        private bool exportMatchRateOfInsertedMatches = false;

        /// <summary>
        /// Public field that also backs IsWorldServerFilterConfig, so writes through either route
        /// change the same value.
        /// </summary>
        public bool isWorldServerFilterConfig;

        /// <summary>
        /// A new ChainingInformation with the same seven fixed arguments is built on each read;
        /// nothing in this configuration changes them.
        /// </summary>
        public override ChainingInformation ChainingInformation
        {
            get { return new ChainingInformation(true, false, true, false, true, false, true); }
        }
        #region members moved from XLIFFExportConfigPanel

        /// <summary>
        /// Kept only as a field: not written to the XML form, but copied by CopyData and kept by
        /// runtime serialization.
        /// </summary>
        public string OriginalFileNameInArchive
        {
            get { return originalFileNameInArchive; }
            set { originalFileNameInArchive = value; }
        }

        #endregion

        # region serialization

        /// <summary>
        /// Must match the filtername attribute exactly, or LoadDataContent rejects the data as
        /// belonging to another filter.
        /// </summary>
        private const string Val_FilterName = "XLIFF Filter";
        private const string Att_Version = "version";

        /// <summary>
        /// Each Att_ and Tag_ constant is the exact key used in saved XML. Changing a value means a
        /// file saved earlier no longer supplies that setting: MoveToAttribute fails and the
        /// current value is silently kept.
        /// </summary>
        private const string Att_LanguageImportOption = "LanguageImportOption";
        private const string Val_ExactLanguageMatch = "ExactLanguageMatch";
        private const string Val_MainLanguageMatch = "MainLanguageMatch";
        private const string Val_AnyLanguage = "AnyLanguage";

        private const string Att_CompleteLanguageSpecification = "CompleteLanguageSpecification";
        private const string Att_PrefixInlineTags = "PrefixInlineTags";
        /// <summary>
        /// Booleans are written as "yes" or "no", but on load anything other than exactly "yes"
        /// counts as false, so "Yes", "true" or an empty value all read as false.
        /// </summary>
        private const string Val_Yes = "yes";
        private const string Val_No = "no";

        private const string Att_NativeCodeImportOption = "NativeCodeImportOption";
        private const string Val_Interpret = "Interpret";
        private const string Val_Mask = "Mask";

        private const string Att_SegmentationOption = "SegmentationOption";
        private const string Val_Default = "Default";
        private const string Val_SegmentSourceIfNoSegsource = "SegmentSourceIfNoSegsource";
        private const string Val_ImportSegmentedContentInsideMrk = "ImportSegmentedContentInsideMrk";

        private const string Att_SegmentationModeWhenNoSegSource = "SegmentationModeWhenNoSegSource";
        private const string Val_IfThereIsNoTarget = "IfThereIsNoTarget";
        private const string Val_WheneverSameNumberOfSegments = "WheneverSameNumberOfSegments";
        private const string Val_DifferentNumberOfSegments = "DifferentNumberOfSegments";

        private const string Att_NormalizeWS = "NormalizeWS";
        private const string Att_BreakSegmentAfterNL = "BreakSegmentAfterNL";
        private const string Att_PreserveUninterpretedMrkTags = "PreserveUninterpretedMrkTags";
        private const string Att_DropAllTagsFromSegWithNotCorrectTagsAtExport = "DropAllTagsFromSegWithNotCorrectTagsAtExport";
        private const string Att_ContextOptions = "ContextOptions";
        private const string Val_NoContext = "NoContext";
        private const string Val_ResnameAsContext = "ResnameAsContext";
        private const string Val_IdAsContext = "IdAsContext";
        private const string Att_ImportContextIdAsComment = "ImportContextIdAsComment";
        private const string Att_MapStatesAtImport = "MapStatesAtImport";
        private const string Att_MapStatesAtExport = "MapStatesAtExport";
        private const string Att_MapStatesAtExportWorldServer = "MapStatesAtExportWorldServer";
        private const string Att_ConsiderMetadataChangesForWorldServer = "ConsiderMetadataChangesForWorldServer";
        /// <summary>
        /// The saved attribute name here is the literal text "Att_MapStatesAtExporSDL", and
        /// Att_ImportAlTransAsComment below saves as "ImportAlTransAsComment"; both must stay as
        /// written for existing files to load.
        /// </summary>
        private const string Att_MapStatesAtExporSDL = "Att_MapStatesAtExporSDL";
        private const string Att_FillStateQualifierAtExport = "FillStateQualifierAtExport";
        private const string Att_FillStateAtExport = "FillStateAtExport";
        private const string Att_ImportAlTransAsComment = "ImportAlTransAsComment";
        private const string Att_ImportNoTranslateTransunits = "ImportNoTranslateTransunits";
        private const string Att_ImportMatchRate = "ImportMatchRate";
        private const string Att_ImportEmptySource = "ImportEmptySource";
        private const string Att_ImportOnlyWsSource = "ImportOnlyWsSource";
        private const string Att_ImportWS = "ImportWS";
        private const string Att_MatchRateAttribute = "MatchRateAttribute";
        private const string Att_ExportComments = "ExportComments";
        private const string Att_KeepOriginalNotes = "KeepOriginalNotes";
        private const string Att_OverwMatchRateHuman = "OverwMatchRateHuman";
        private const string Att_OverwMatchRateHumanValue = "OverwMatchRateHumanValue";
        private const string Att_OverwStatusHuman = "OverwStatusHuman";
        private const string Att_OverwStatusHumanValue = "OverwStatusHumanValue";
        private const string Att_OverwMatchRateMachine = "OverwMatchRateMachine";
        private const string Att_OverwMatchRateMachineValue = "OverwMatchRateMachineValue";
        private const string Att_OverwStatusMachine = "OverwStatusMachine";
        private const string Att_OverwStatusMachineValue = "OverwStatusMachineValue";
        private const string Att_AddCommentForRejected = "AddCommentForRejected";
        private const string Att_CommentForRejected = "CommentForRejected";
        /// <summary>
        /// Element names for the mapping sections; SaveDataContent writes them in one fixed order,
        /// and LoadDataContent searches for them in that same order.
        /// </summary>
        private const string Tag_ImportStatusMappings = "ImportStatusMappings";
        private const string Tag_ExportStatusMappings = "ExportStatusMappings";
        private const string Tag_ImportStatusMappingsForWorldServer = "ImportStatusMappingsForWorldServer";
        private const string Tag_ExportStatusMappingsForWorldServer = "ExportStatusMappingsForWorldServer";
        private const string Tag_ImportStatusMappingsForSDL = "ImportStatusMappingsForSDL";
        private const string Tag_ExportStatusMappingsForSDL = "ExportStatusMappingsForSDL";

        private const string Att_IceMatchOption = "IceMatchOption";
        private const string Att_IceMatchLocked = "IceMatchLocked";
        private const string Att_HundredProcMatchOption = "HundredProcMatchOption";
        private const string Att_HundredProcMatchLocked = "HundredProcMatchLocked";
        private const string Att_ExportLockedUnlockedStatus = "ExportLockedUnlockedStatus";
        private const string Att_ExportMatchRateOfInsertedMatches = "ExportMatchRateOfInsertedMatches";
        /// <summary>
        /// Element names for the two sections of WorldServerStateRentaZoStateMapping entries,
        /// written last.
        /// </summary>
        private const string Tag_ImportStatusMappingsForWorldServer2 = "ImportStatusMappingsForWorldServer2";
        private const string Tag_ExportStatusMappingsForWorldServer2 = "ExportStatusMappingsForWorldServer2";
        private const string Att_IsWorldServerFilterConfig = "IsWorldServerFilterConfig";

        /// <summary>
        /// Only V1 exists; the version attribute holds its ToString value, "V1".
        /// </summary>
        enum XLIFFConfigurationVersions
        {
            V1
        }

        /// <summary>
        /// SaveDataContent stamps this version on every file it writes; LoadDataContent accepts
        /// only the same text.
        /// </summary>
        private XLIFFConfigurationVersions CurrentVersion
        {
            get { return XLIFFConfigurationVersions.V1; }
        }

        /// <summary>
        /// Reads the XML that SaveDataContent writes. The root element, filter name and version
        /// must all be right or InvalidDataException is thrown; after that each attribute is
        /// optional and a missing one keeps the current value. The mapping sections are then found
        /// by forward scanning, so they must appear in SaveDataContent's order.
        /// </summary>
        public override void LoadDataContent(System.IO.Stream stream)
        {
            using (XmlTextReader r = new XmlTextReader(stream))
            {
                // With WhitespaceHandling.Significant, whitespace that carries no meaning is not
                // reported as a node, so the section loops below step over fewer nodes. A null
                // XmlResolver stops the reader from fetching external resources the document
                // refers to.
                r.WhitespaceHandling = WhitespaceHandling.Significant;
                r.XmlResolver = null;

                // ReadToFollowing skips any nodes before the first element with this name, so
                // content ahead of the root element does not matter.
                if (!r.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                // filter name
                if (!r.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (r.Value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                // version 
                if (!r.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                XLIFFConfigurationVersions ver;
                string valver = r.Value;
                // Exact, case-sensitive text comparison: "V1" passes, while "v1" or "V2" throws.
                if (valver == XLIFFConfigurationVersions.V1.ToString())
                    ver = XLIFFConfigurationVersions.V1;
                else
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                switch (ver)
                {
                    case XLIFFConfigurationVersions.V1:
                        {
                            // MoveToAttribute returns false when the attribute is absent, which
                            // leaves the setting as it is; a present attribute with an unknown
                            // value throws instead of falling back.
                            if (r.MoveToAttribute(Att_LanguageImportOption))
                                switch (r.Value)
                                {
                                    case Val_AnyLanguage:
                                        LanguageImportOption = LanguageImportOptions.AnyLanguage;
                                        break;
                                    case Val_ExactLanguageMatch:
                                        LanguageImportOption = LanguageImportOptions.ExactLanguageMatch;
                                        break;
                                    case Val_MainLanguageMatch:
                                        LanguageImportOption = LanguageImportOptions.MainLanguageMatch;
                                        break;
                                    default:
                                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                                }

                            if (r.MoveToAttribute(Att_CompleteLanguageSpecification))
                                this.CompleteLanguageSpecification = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_PrefixInlineTags))
                                this.PrefixInlineTags = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_NativeCodeImportOption))
                                switch (r.Value)
                                {
                                    case Val_Interpret:
                                        this.NativeCodeImportOption = NativeCodeImportOptions.Interpret;
                                        break;
                                    case Val_Mask:
                                        this.NativeCodeImportOption = NativeCodeImportOptions.Mask;
                                        break;
                                    default:
                                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                                }

                            // Reading SegmentationOption also resets
                            // SegmentationModeWhenNoSegSource, so the order of these two blocks
                            // matters: a file with a segmentation option but no mode attribute
                            // ends with IfThereIsNoTarget, whatever mode the object held before.
                            if (r.MoveToAttribute(Att_SegmentationOption))
                            {
                                SegmentationOptions so;
                                switch (r.Value)
                                {
                                    case Val_Default:
                                        so = SegmentationOptions.Default;
                                        break;
                                    case Val_SegmentSourceIfNoSegsource:
                                        so = SegmentationOptions.SegmentSourceIfNoSegsource;
                                        break;
                                    case Val_ImportSegmentedContentInsideMrk:
                                        so = SegmentationOptions.ImportSegmentedContentInsideMrk;
                                        break;
                                    default:
                                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                                }
                                this.SegmentationOption = so;
                                this.SegmentationModeWhenNoSegSource = Xliff1SegmentationMode.IfThereIsNoTarget; // it is overridden below, if available
                            }

                            if (r.MoveToAttribute(Att_SegmentationModeWhenNoSegSource))
                                switch (r.Value)
                                {
                                    case Val_IfThereIsNoTarget:
                                        this.SegmentationModeWhenNoSegSource = Xliff1SegmentationMode.IfThereIsNoTarget;
                                        break;
                                    case Val_WheneverSameNumberOfSegments:
                                        this.SegmentationModeWhenNoSegSource = Xliff1SegmentationMode.WheneverSameNumberOfSegments;
                                        break;
                                    case Val_DifferentNumberOfSegments:
                                        this.SegmentationModeWhenNoSegSource = Xliff1SegmentationMode.DifferentNumberOfSegments;
                                        break;
                                    default:
                                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                                }

                            // From here on most settings are written to the fields directly; the
                            // properties add no logic, so the result is the same.
                            if (r.MoveToAttribute(Att_BreakSegmentAfterNL))
                                this.breakSegmentAfterNL = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_NormalizeWS))
                                this.normalizeWSes = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_PreserveUninterpretedMrkTags))
                                this.preserveUninterpretedMrkTags = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_DropAllTagsFromSegWithNotCorrectTagsAtExport))
                                this.dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ContextOptions))
                                switch (r.Value)
                                {
                                    case Val_NoContext:
                                        this.contexto = ContextOptions.NoContext;
                                        break;
                                    case Val_ResnameAsContext:
                                        this.contexto = ContextOptions.ResnameAsContext;
                                        break;
                                    case Val_IdAsContext:
                                        this.contexto = ContextOptions.IdAsContext;
                                        break;
                                    default:
                                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                                }

                            if (r.MoveToAttribute(Att_MapStatesAtImport))
                                this.mapStatesAtImport = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_MapStatesAtExport))
                                this.mapStatesAtExport = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_MapStatesAtExportWorldServer))
                                this.mapStatesAtExportWorldServer = (r.Value == Val_Yes);
                            if (r.MoveToAttribute(Att_ConsiderMetadataChangesForWorldServer))
                                this.considerMetadataChangesForWorldServer = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_MapStatesAtExporSDL))
                                this.mapStatesAtExportSDL = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_FillStateAtExport))
                                this.fillStateAtExport = (r.Value == Val_Yes);
                            if (r.MoveToAttribute(Att_FillStateQualifierAtExport))
                                this.fillStateQualifierAtExport = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ImportAlTransAsComment))
                                this.importAltTransAsComment = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ImportContextIdAsComment))
                                this.importContextIdAsComment = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ImportNoTranslateTransunits))
                                this.importNoTranslateTransunits = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ImportMatchRate))
                                this.importMatchRate = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ImportEmptySource))
                                this.importEmptySource = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ImportOnlyWsSource))
                                this.importOnlyWsSource = (r.Value == Val_Yes);
                            
                            if (r.MoveToAttribute(Att_ImportWS))
                                this.importWS = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_MatchRateAttribute))
                                this.matchRateAttibute = r.Value;

                            if (r.MoveToAttribute(Att_ExportComments))
                                this.exportComments = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_KeepOriginalNotes))
                                this.keepOriginalNotes = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_OverwMatchRateHuman))
                                this.overrideMatchrateHuman = (r.Value == Val_Yes);

                            // Parse failures and values out of range both end in the same
                            // ApplicationException. Example: "101" parses but fails the 0 to 100
                            // check; "abc" makes int.Parse throw, and the catch rethrows the
                            // ApplicationException message.
                            if (r.MoveToAttribute(Att_OverwMatchRateHumanValue))
                            {
                                try { this.overrideMatchrateHumanValue = int.Parse(r.Value); }
                                catch { throw new System.ApplicationException("OverwMatchRateHumanValue value is corrupt"); }
                                if (this.overrideMatchrateHumanValue < 0 || this.overrideMatchrateHumanValue > 100)
                                    throw new System.ApplicationException("OverwMatchRateHumanValue value is corrupt");
                            }

                            if (r.MoveToAttribute(Att_OverwMatchRateMachine))
                                this.overrideMatchrateMachine = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_OverwMatchRateMachineValue))
                            {
                                try { this.overrideMatchrateMachineValue = int.Parse(r.Value); }
                                catch { throw new System.ApplicationException("OverwMatchRateMachineValue value is corrupt"); }
                                if (this.overrideMatchrateMachineValue < 0 || this.overrideMatchrateMachineValue > 100)
                                    throw new System.ApplicationException("OverwMatchRateMachineValue value is corrupt");
                            }

                            if (r.MoveToAttribute(Att_OverwStatusHuman))
                                this.overrideTranslationStateHuman = (r.Value == Val_Yes);

                            // Enum.Parse is case-sensitive here and throws ArgumentException for a
                            // name the enum lacks, not the InvalidDataException used above.
                            if (r.MoveToAttribute(Att_OverwStatusHumanValue))
                                this.overrideTranslationStateHumanValue = (TranslationStatusWrapper.TranslationState)Enum.Parse(typeof(TranslationStatusWrapper.TranslationState), r.Value);

                            if (r.MoveToAttribute(Att_OverwStatusMachine))
                                this.overrideTranslationStateMachine = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_OverwStatusMachineValue))
                                this.overrideTranslationStateMachineValue = (TranslationStatusWrapper.TranslationState)Enum.Parse(typeof(TranslationStatusWrapper.TranslationState), r.Value);

                            if (r.MoveToAttribute(Att_AddCommentForRejected))
                                this.addCommentForRejectedSegments = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_CommentForRejected))
                                this.commentForRejectedSegments = r.Value;

                            // The match options are parsed the same way as the statuses; an
                            // unknown name throws ArgumentException.
                            if (r.MoveToAttribute(Att_IceMatchOption))
                                this.IceMatchOption = (ExactMatchOptions)Enum.Parse(typeof(ExactMatchOptions), r.Value);

                            if (r.MoveToAttribute(Att_IceMatchLocked))
                                this.IceMatchLocked = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_HundredProcMatchOption))
                                this.HundredProcMatchOption = (ExactMatchOptions)Enum.Parse(typeof(ExactMatchOptions), r.Value);

                            // Written to the field directly, while the neighbouring settings go
                            // through their properties; the effect is the same.
                            if (r.MoveToAttribute(Att_HundredProcMatchLocked))
                                this.hundredProcMatchLocked = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_ExportLockedUnlockedStatus))
                                this.ExportLockedUnlockedStatus = (r.Value == Val_Yes);
                            if (r.MoveToAttribute(Att_ExportMatchRateOfInsertedMatches))
                                this.ExportMatchRateOfInsertedMatches = (r.Value == Val_Yes);

                            if (r.MoveToAttribute(Att_IsWorldServerFilterConfig))
                                this.IsWorldServerFilterConfig = (r.Value == Val_Yes);


                            // The first two lists are cleared before their section is looked for,
                            // so a file without that section leaves them empty. The later lists
                            // are cleared only once their section is found, so a missing section
                            // keeps their current entries, for a new object the constructor's
                            // defaults.
                            this.xliffRentaZoStateMapping.Clear();
                            // Each loop starts on the section's start tag, reads one node per
                            // pass, and hands every StateMapping element to the entry's
                            // LoadDataContent. It stops only on the section's EndElement node or
                            // at EOF, so a self-closing section would run on; SaveDataContent
                            // prevents that with WriteFullEndElement. ReadToFollowing moves only
                            // forward, so one missing section sends the reader to EOF and no later
                            // section is found.
                            if (r.ReadToFollowing(Tag_ImportStatusMappings))
                                while ((r.Name != Tag_ImportStatusMappings || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.xliffRentaZoStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(r));
                                }

                            this.rentaZoXliffStateMapping.Clear();
                            if (r.ReadToFollowing(Tag_ExportStatusMappings))
                                while ((r.Name != Tag_ExportStatusMappings || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.rentaZoXliffStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(r));
                                }

                            // Because the search continues from wherever the previous loop
                            // stopped, this section must come after the export mappings, matching
                            // SaveDataContent.
                            if (r.ReadToFollowing(Tag_ImportStatusMappingsForWorldServer))
                            {
                                this.xliffRentaZoWorldServerStateMapping.Clear();
                                while ((r.Name != Tag_ImportStatusMappingsForWorldServer || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.xliffRentaZoWorldServerStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(r));
                                }
                            }

                            if (r.ReadToFollowing(Tag_ExportStatusMappingsForWorldServer))
                            {
                                this.rentaZoXliffWorldServerStateMapping.Clear();
                                while ((r.Name != Tag_ExportStatusMappingsForWorldServer || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.rentaZoXliffWorldServerStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(r));
                                }
                            }

                            // The nested options read their own part from the reader's current
                            // position, which lies between the two sections above and the two
                            // below, the same place SaveDataContent writes them.
                            this.sdlxliffOptions.LoadDataContent(r);
                            if (r.ReadToFollowing(Tag_ImportStatusMappingsForSDL))
                            {
                                this.xliffMemoQSDLStateMapping.Clear();
                                while ((r.Name != Tag_ImportStatusMappingsForSDL || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.xliffMemoQSDLStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(r));
                                }
                            }

                            if (r.ReadToFollowing(Tag_ExportStatusMappingsForSDL))
                            {
                                this.rentaZoXliffSDLStateMapping.Clear();
                                while ((r.Name != Tag_ExportStatusMappingsForSDL || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.rentaZoXliffSDLStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(r));
                                }
                            }

                            // The last two sections hold WorldServerStateRentaZoStateMapping
                            // entries and use that type's own LoadDataContent.
                            if (r.ReadToFollowing(Tag_ImportStatusMappingsForWorldServer2))
                            {
                                this.xliffRentaZoWorldServerStateMapping2.Clear();
                                while ((r.Name != Tag_ImportStatusMappingsForWorldServer2 || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.xliffRentaZoWorldServerStateMapping2.Add(WorldServerStateRentaZoStateMapping.LoadDataContent(r));
                                }
                            }

                            if (r.ReadToFollowing(Tag_ExportStatusMappingsForWorldServer2))
                            {
                                this.rentaZoXliffWorldServerStateMapping2.Clear();
                                while ((r.Name != Tag_ExportStatusMappingsForWorldServer2 || r.NodeType != XmlNodeType.EndElement) && !r.EOF)
                                {
                                    r.Read();
                                    if (r.Name == "StateMapping" && r.NodeType == XmlNodeType.Element)
                                        this.rentaZoXliffWorldServerStateMapping2.Add(WorldServerStateRentaZoStateMapping.LoadDataContent(r));
                                }
                            }

                            // V1 is the only case; the version check above already threw for any
                            // other value.
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Writes all settings as attributes of one root element, followed by the eight mapping
        /// sections and the nested options in the order LoadDataContent expects. The stream is
        /// wrapped in NonClosingStream before being handed to the writer, because disposing an
        /// XmlTextWriter closes the stream it was given.
        /// </summary>
        public override void SaveDataContent(Stream stream)
        {
            using (NonClosingStream ns = new NonClosingStream(stream))
            {
                using (XmlTextWriter w = new XmlTextWriter(ns, Encoding.UTF8))
                {
                    // Indentation affects only layout; LoadDataContent reads with Significant
                    // whitespace handling, so the extra whitespace does not show up as nodes.
                    w.Formatting = Formatting.Indented;
                    w.WriteStartElement("RentaZoFilterConfiguration");
                    w.WriteAttributeString("filtername", Val_FilterName);
                    // CurrentVersion.ToString() gives "V1", the only version LoadDataContent
                    // accepts.
                    w.WriteAttributeString(Att_Version, CurrentVersion.ToString());

                    // Enum values are written with ToString, which yields the member name; for
                    // these enums the names equal the Val_ constants LoadDataContent checks, e.g.
                    // MainLanguageMatch is written as "MainLanguageMatch".
                    w.WriteAttributeString(Att_LanguageImportOption, LanguageImportOption.ToString());
                    w.WriteAttributeString(Att_CompleteLanguageSpecification, CompleteLanguageSpecification ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_PrefixInlineTags, PrefixInlineTags ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_NativeCodeImportOption, NativeCodeImportOption.ToString());
                    w.WriteAttributeString(Att_SegmentationOption, SegmentationOption.ToString());
                    w.WriteAttributeString(Att_SegmentationModeWhenNoSegSource, SegmentationModeWhenNoSegSource.ToString());

                    w.WriteAttributeString(Att_BreakSegmentAfterNL, breakSegmentAfterNL ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_NormalizeWS, normalizeWSes ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_PreserveUninterpretedMrkTags, preserveUninterpretedMrkTags ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_DropAllTagsFromSegWithNotCorrectTagsAtExport, dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ContextOptions, contexto.ToString());

                    w.WriteAttributeString(Att_ImportAlTransAsComment, importAltTransAsComment ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ImportNoTranslateTransunits, importNoTranslateTransunits ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ImportMatchRate, importMatchRate ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ImportEmptySource, importEmptySource ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ImportOnlyWsSource, importOnlyWsSource ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ImportWS, importWS ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_MatchRateAttribute, this.MatchRateAttribute);
                    w.WriteAttributeString(Att_MapStatesAtImport, mapStatesAtImport ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_MapStatesAtExport, mapStatesAtExport ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_MapStatesAtExportWorldServer, this.MapStatesAtExportForWorldServer ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ConsiderMetadataChangesForWorldServer, this.ConsiderMetadataChangesForWorldServer ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_MapStatesAtExporSDL, mapStatesAtExportSDL ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_FillStateAtExport, fillStateAtExport ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_FillStateQualifierAtExport, fillStateQualifierAtExport ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ImportContextIdAsComment, importContextIdAsComment ? Val_Yes : Val_No);

                    w.WriteAttributeString(Att_ExportComments, exportComments ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_KeepOriginalNotes, keepOriginalNotes ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_OverwMatchRateHuman, overrideMatchrateHuman ? Val_Yes : Val_No);
                    // Match rates are written as plain integers, which LoadDataContent parses and
                    // checks against 0 to 100.
                    w.WriteAttributeString(Att_OverwMatchRateHumanValue, overrideMatchrateHumanValue.ToString());
                    w.WriteAttributeString(Att_OverwMatchRateMachine, overrideMatchrateMachine ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_OverwMatchRateMachineValue, overrideMatchrateMachineValue.ToString());
                    w.WriteAttributeString(Att_OverwStatusHuman, this.OverrideTranslationStateHuman ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_OverwStatusHumanValue, overrideTranslationStateHumanValue.ToString());
                    w.WriteAttributeString(Att_OverwStatusMachine, overrideTranslationStateMachine ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_OverwStatusMachineValue, overrideTranslationStateMachineValue.ToString());

                    w.WriteAttributeString(Att_AddCommentForRejected, addCommentForRejectedSegments ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_CommentForRejected, commentForRejectedSegments);

                    w.WriteAttributeString(Att_IceMatchOption, this.IceMatchOption.ToString());
                    w.WriteAttributeString(Att_IceMatchLocked, this.IceMatchLocked ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_HundredProcMatchOption, this.HundredProcMatchOption.ToString());
                    w.WriteAttributeString(Att_HundredProcMatchLocked, this.HundredProcMatchLocked ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ExportLockedUnlockedStatus, this.ExportLockedUnlockedStatus ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_ExportMatchRateOfInsertedMatches, this.ExportMatchRateOfInsertedMatches ? Val_Yes : Val_No);
                    w.WriteAttributeString(Att_IsWorldServerFilterConfig, this.IsWorldServerFilterConfig ? Val_Yes : Val_No);

                    // WriteFullEndElement always emits a separate end tag, even for an empty list;
                    // the load loop needs that EndElement node to stop.
                    w.WriteStartElement(Tag_ImportStatusMappings);
                    foreach (var sm in this.xliffRentaZoStateMapping)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    w.WriteStartElement(Tag_ExportStatusMappings);
                    foreach (var sm in this.rentaZoXliffStateMapping)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    w.WriteStartElement(Tag_ImportStatusMappingsForWorldServer);
                    foreach (var sm in this.xliffRentaZoWorldServerStateMapping)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    w.WriteStartElement(Tag_ExportStatusMappingsForWorldServer);
                    foreach (var sm in this.rentaZoXliffWorldServerStateMapping)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    // Written between the second-vocabulary and third-vocabulary sections;
                    // LoadDataContent reads the nested options at the same point.
                    this.sdlxliffOptions.SaveDataContent(w);

                    w.WriteStartElement(Tag_ImportStatusMappingsForSDL);
                    foreach (var sm in this.xliffMemoQSDLStateMapping)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    w.WriteStartElement(Tag_ExportStatusMappingsForSDL);
                    foreach (var sm in this.rentaZoXliffSDLStateMapping)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    // The last two sections are written even when empty, which is their state
                    // after the constructor.
                    w.WriteStartElement(Tag_ImportStatusMappingsForWorldServer2);
                    foreach (var sm in this.xliffRentaZoWorldServerStateMapping2)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    w.WriteStartElement(Tag_ExportStatusMappingsForWorldServer2);
                    foreach (var sm in this.rentaZoXliffWorldServerStateMapping2)
                        sm.SaveDataContent(w);
                    w.WriteFullEndElement();

                    // Closes the root element. The writer is flushed and disposed at the end of
                    // the using block, before the wrapper is disposed.
                    w.WriteFullEndElement(); // RentaZoFilterConfiguration
                }
            }
        }

        # endregion serialization

        /// <summary>
        /// Always true for this converter: its configuration depends on the target language.
        /// </summary>
        public override bool IsTargetLanguageDependent { get { return true; } }

        /// <summary>
        /// Makes this instance a copy of another XLIFF configuration; a config of any other type is
        /// ignored. Plain values are assigned directly, mapping lists are rebuilt with new entry
        /// objects, and the nested option objects are copied into this instance's own objects
        /// through their CopyData, so the two configurations share no mutable state.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            XLIFFConverterConfiguration c = config as XLIFFConverterConfiguration;
            if (c == null)
                return;
            // Copying onto itself would change nothing, so it returns early, skipping baseCopyData
            // and the nested CopyData calls as well.
            if (c == this)
                return;

            this.baseCopyData(c);

            this.addCommentForRejectedSegments = c.addCommentForRejectedSegments;
            this.breakSegmentAfterNL = c.breakSegmentAfterNL;
            this.commentForRejectedSegments = c.commentForRejectedSegments;
            this.completeLanguageSpecification = c.completeLanguageSpecification;
            this.contexto = c.contexto;
            this.exportComments = c.exportComments;
            this.fillStateAtExport = c.fillStateAtExport;
            this.fillStateQualifierAtExport = c.fillStateQualifierAtExport;
            this.importAltTransAsComment = c.importAltTransAsComment;
            this.importContextIdAsComment = c.importContextIdAsComment;
            this.importNotesAsComment = c.importNotesAsComment;
            this.importNoTranslateTransunits = c.importNoTranslateTransunits;
            this.importMatchRate = c.importMatchRate;
            this.importEmptySource = c.importEmptySource;
            this.importOnlyWsSource = c.importOnlyWsSource;
            this.importWS = c.importWS;
            this.matchRateAttibute = c.matchRateAttibute;
            this.considerMetadataChangesForWorldServer = c.considerMetadataChangesForWorldServer;
            this.keepOriginalNotes = c.keepOriginalNotes;
            this.langio = c.langio;
            this.mapStatesAtExport = c.mapStatesAtExport;
            this.mapStatesAtExportSDL = c.mapStatesAtExportSDL;
            this.mapStatesAtExportWorldServer = c.mapStatesAtExportWorldServer;
            this.mapStatesAtImport = c.mapStatesAtImport;
            // List copies go through CopyMappingList, which makes new entry objects so later edits
            // in one configuration do not appear in the other.
            CopyMappingList(this.rentaZoXliffSDLStateMapping, c.rentaZoXliffSDLStateMapping);
            CopyMappingList(this.rentaZoXliffStateMapping, c.rentaZoXliffStateMapping);
            CopyMappingList(this.rentaZoXliffWorldServerStateMapping, c.rentaZoXliffWorldServerStateMapping);
            this.nativeio = c.nativeio;
            this.normalizeWSes = c.normalizeWSes;
            this.preserveUninterpretedMrkTags = c.preserveUninterpretedMrkTags;
            this.dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport = c.dropNonEmptyTagsFromSegWithNotCorrectTagsAtExport;
            // The encoding name and key are copied as a pair, bypassing the OutputEncodingKey
            // setter, so no Encoding lookup happens here and the two stay consistent with each
            // other.
            this.oeName = c.oeName;
            this.outputEncodingKey = c.outputEncodingKey;
            this.originalFileNameInArchive = c.originalFileNameInArchive;
            this.overrideMatchrateHuman = c.overrideMatchrateHuman;
            this.overrideMatchrateHumanValue = c.overrideMatchrateHumanValue;
            this.overrideMatchrateMachine = c.overrideMatchrateMachine;
            this.overrideMatchrateMachineValue = c.overrideMatchrateMachineValue;
            this.overrideTranslationStateHuman = c.overrideTranslationStateHuman;
            this.overrideTranslationStateHumanValue = c.overrideTranslationStateHumanValue;
            this.overrideTranslationStateMachine = c.overrideTranslationStateMachine;
            this.overrideTranslationStateMachineValue = c.overrideTranslationStateMachineValue;
            this.prefixInlineTags = c.prefixInlineTags;
            // Copies into the existing nested objects rather than sharing the source's instances.
            this.sdlxliffOptions.CopyData(c.sdlxliffOptions);
            this.segmentationo = c.segmentationo;
            this.segmentationModeWhenNoSegSource = c.segmentationModeWhenNoSegSource;
            CopyMappingList(this.xliffMemoQSDLStateMapping, c.xliffMemoQSDLStateMapping);
            CopyMappingList(this.xliffRentaZoStateMapping, c.xliffRentaZoStateMapping);
            CopyMappingList(this.xliffRentaZoWorldServerStateMapping, c.xliffRentaZoWorldServerStateMapping);
            this.xmlconfig.CopyData(c.xmlconfig);
            this.zipped = c.zipped;
            this.iceMatchOption = c.iceMatchOption;
            this.iceMatchLocked = c.iceMatchLocked;
            this.hundredProcMatchOption = c.hundredProcMatchOption;
            this.hundredProcMatchLocked = c.hundredProcMatchLocked;
            this.exportLockedUnlockedStatus = c.exportLockedUnlockedStatus;
            this.exportMatchRateOfInsertedMatches = c.exportMatchRateOfInsertedMatches;
            this.isWorldServerFilterConfig = c.isWorldServerFilterConfig;
            // The two lists of WorldServerStateRentaZoStateMapping entries use the second
            // overload, which also tolerates a null source list.
            CopyMappingList(this.rentaZoXliffWorldServerStateMapping2, c.rentaZoXliffWorldServerStateMapping2);
            CopyMappingList(this.xliffRentaZoWorldServerStateMapping2, c.xliffRentaZoWorldServerStateMapping2);
        }

        /// <summary>
        /// Replaces the contents of first with copies of the entries of second, copying
        /// RentaZoState, RentaZoStateEnum and XliffState. The identity check matters: if both
        /// arguments were the same list, Clear would empty it before the loop read it, and every
        /// entry would be lost.
        /// </summary>
        private static void CopyMappingList(BindingList<XliffStateRentaZoStateMapping> first, BindingList<XliffStateRentaZoStateMapping> second)
        {
            if (first == second)
                return;
            first.Clear();
            foreach (var sm in second)
                first.Add(new XliffStateRentaZoStateMapping() { RentaZoState = sm.RentaZoState, RentaZoStateEnum = sm.RentaZoStateEnum, XliffState = sm.XliffState });
        }

        /// <summary>
        /// Same as the overload above for the other entry type, with one extra rule: a null source
        /// list leaves the target unchanged rather than clearing it.
        /// </summary>
        private static void CopyMappingList(BindingList<WorldServerStateRentaZoStateMapping> first, BindingList<WorldServerStateRentaZoStateMapping> second)
        {
            if (first == second)
                return;
            if (second == null)
                return;

            first.Clear();
            foreach (var sm in second)
                first.Add(new WorldServerStateRentaZoStateMapping() { RentaZoState = sm.RentaZoState, RentaZoStateEnum = sm.RentaZoStateEnum, XliffState = sm.XliffState });
        }

        /// <summary>
        /// Public entry point that replaces the two lists of WorldServerStateRentaZoStateMapping
        /// entries with copies of the given lists. Each list is rebuilt only when the argument is a
        /// different instance, for the same reason as in CopyMappingList, and each entry is cloned
        /// with its three properties.
        /// </summary>
        public void CopyMappingLists(BindingList<WorldServerStateRentaZoStateMapping> rentaZoXliffWorldServerStateMappingToCopy, BindingList<WorldServerStateRentaZoStateMapping> xliffRentaZoWorldServerStateMappingToCopy)
        {
            if (this.rentaZoXliffWorldServerStateMapping2 != rentaZoXliffWorldServerStateMappingToCopy)
            {
                this.rentaZoXliffWorldServerStateMapping2.Clear();
                foreach (var sm in rentaZoXliffWorldServerStateMappingToCopy)
                    this.rentaZoXliffWorldServerStateMapping2.Add(new WorldServerStateRentaZoStateMapping() { RentaZoState = sm.RentaZoState, RentaZoStateEnum = sm.RentaZoStateEnum, XliffState = sm.XliffState });
            }

            if (this.xliffRentaZoWorldServerStateMapping2 != xliffRentaZoWorldServerStateMappingToCopy)
            {
                this.xliffRentaZoWorldServerStateMapping2.Clear();
                foreach (var sm in xliffRentaZoWorldServerStateMappingToCopy)
                    this.xliffRentaZoWorldServerStateMapping2.Add(new WorldServerStateRentaZoStateMapping() { RentaZoState = sm.RentaZoState, RentaZoStateEnum = sm.RentaZoStateEnum, XliffState = sm.XliffState });
            }
        }

        /// <summary>
        /// Pruning is handled entirely by the embedded XML configuration; nothing in this class's
        /// own settings is changed.
        /// </summary>
        public override void PruneAfterImport()
        {
            XmlFilterConfiguration_v2 xc = this.XmlConfiguration;
            xc.PruneAfterImport();
        }

        /// <summary>
        /// Key value meaning that no output encoding is chosen; the setter maps it to a null
        /// encoding name.
        /// </summary>
        public const int NotSpecifiedEncodingKey = -1;

        /// <summary>
        /// The getter casts the nullable field; new instances set it to -1 and OnDeserialized fills
        /// it after deserialization. The setter keeps oeName in step: -1 clears it, and 65001
        /// stores Encoding.GetEncoding(65001).BodyName, which is "utf-8".
        /// </summary>
        public override int OutputEncodingKey
        {
            get
            {
                return (int)outputEncodingKey;
            }
            set
            {
                outputEncodingKey = value;
                oeName = outputEncodingKey == NotSpecifiedEncodingKey ? null : Encoding.GetEncoding((int)outputEncodingKey).BodyName;
            }
        }

        /// <summary>
        /// ImportMatchRate and MatchRateAttribute go together in the XML form as
        /// Att_ImportMatchRate and Att_MatchRateAttribute.
        /// </summary>
        internal bool ImportMatchRate { get { return importMatchRate; } set { importMatchRate = value; } }
        public string MatchRateAttribute { get { return matchRateAttibute; } set { matchRateAttibute = value; } }

        /// <summary>
        /// The import switches below are all saved as "yes" or "no"; a missing attribute on load
        /// keeps the current value.
        /// </summary>
        public bool ImportEmptySource { get { return importEmptySource; } set { importEmptySource = value; } }
        public bool ImportOnlyWsSource { get { return importOnlyWsSource; } set { importOnlyWsSource = value; } }
        internal bool ImportWS { get { return importWS; } set { importWS = value; } }

        /// <summary>
        /// Both ExactMatchOptions settings are saved by name and parsed with Enum.Parse, so the
        /// enum member names act as part of the saved format.
        /// </summary>
        public ExactMatchOptions IceMatchOption { get { return iceMatchOption; } set { iceMatchOption = value; } }
        public bool IceMatchLocked { get { return iceMatchLocked; } set { iceMatchLocked = value; } }
        public ExactMatchOptions HundredProcMatchOption { get { return hundredProcMatchOption; } set { hundredProcMatchOption = value; } }
        public bool HundredProcMatchLocked { get { return hundredProcMatchLocked; } set { hundredProcMatchLocked = value; } }

        public bool ExportLockedUnlockedStatus { get { return exportLockedUnlockedStatus; } set { exportLockedUnlockedStatus = value; } }
        /// <summary>
        /// Declared after its property; the initializer gives new instances true, and the value is
        /// saved as Att_ExportLockedUnlockedStatus.
        /// </summary>
        private bool exportLockedUnlockedStatus = true;

        public bool ExportMatchRateOfInsertedMatches { get { return exportMatchRateOfInsertedMatches; } set { exportMatchRateOfInsertedMatches = value; } }

        /// <summary>
        /// Reads and writes the public isWorldServerFilterConfig field, so both access routes
        /// always agree.
        /// </summary>
        public bool IsWorldServerFilterConfig { get { return isWorldServerFilterConfig; } set { isWorldServerFilterConfig = value; } }

        /// <summary>
        /// PruneAfterImport and the forwarding members below use this result without a null check.
        /// </summary>
        public XmlFilterConfiguration_v2 XmlConfiguration { get { return xmlconfig as XmlFilterConfiguration_v2; } } //this is a cast: the type never changes.

        #region member forwarding in order to support only non-empty tags

        /// <summary>
        /// This region answers tag questions by delegating to the embedded XML configuration, so
        /// tag prototypes, entity lists and inline tag details all come from that object rather
        /// than from fields of this class.
        /// </summary>
        public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            return XmlConfiguration.GetHandledTagPrototype(name, attnames);
        }

        /// <summary>
        /// Fixed at true; it does not check the embedded configuration.
        /// </summary>
        public override bool IsValidXmlConfig { get { return true; } }

        /// <summary>
        /// EntityList and TagList are returned as object exactly as the embedded configuration
        /// exposes them.
        /// </summary>
        public override object EntityList { get { return XmlConfiguration.EntityList; } }

        public override object TagList { get { return XmlConfiguration.TagList; } }

        /// <summary>
        /// Inline tag information also comes from the embedded XML configuration unchanged.
        /// </summary>
        public override List<TagDefinitionElement> GetInlineTagsInfo()
        {
            return XmlConfiguration.GetInlineTagsInfo();
        }

        #endregion
    }
}
