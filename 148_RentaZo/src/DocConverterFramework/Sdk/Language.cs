using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk {

    /// <summary>
    /// A class used to specify all metadata that should be copied to the newly created metas if they are broken.
    /// (I.e. if one meta is broken into more than one, then we have to create the new metas, and know what should be copied.)
    ///
    /// It is an internal class, nothing should be changed in it.
    /// </summary>
    internal class MetaCopyOptions {
        /// <summary>
        /// How to calculate starting and ending whitespaces
        /// </summary>
        public bool CopyEndingWs;

        /// <summary>
        /// Whether to copy inserted matches and highlights to newly created metas.
        /// It does not copy text frame attributes, and paragraph styles.
        /// </summary>
        public bool AllowAndIgnoreInsertedMatchAndHighlights;
        
        /// <summary>
        /// Copy the partLabels to newly created metas.
        /// </summary>
        public bool CopyPartLabels;
    }


    /// <summary>
    /// Abstract base class for converters that use the new paragraph-based import protocol.
    /// </summary>
    public abstract class ParagraphBasedConverterBase : ConverterBase, IParagraphBasedConverter {
        #region IParagraphBasedConverter Members

        /// <summary>
        /// Import a document via the paragraph-based converter interface.
        /// </summary>
        /// <param name="pbio">Options and input for the import operation.</param>
        /// <param name="documentConverterConfigurationBase">A document converter configuration determining which insides of the document should be converted.</param>
        /// <returns>Converted parts in the returned value.</returns>
        public abstract ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase);
        
        /// <summary>
        /// Export a document that was imported via ImportDocument.
        /// </summary>
        /// <param name="sections">Document sections with translations.</param>
        /// <param name="docExportInfo">Input file path, target file path, names, IDs of the project, job and file.</param>
        /// <param name="config">A document converter configuration determining which insides of the document should be converted.</param>
        public abstract void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config);
        #endregion

        #region ConverterPlugin Methods

        /// <summary>
        /// Gets the configuration object that was set up by SetOptions(), or based on DocumentPath, or by LoadState.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration {
            get;
            set;
        }

        /// <summary>
        /// Override for ConverterBase.AvailableForNewFilterConfigResourceCreation:
        /// we opt in to being associated with filter configuration resources
        /// </summary>
        public override bool AvailableForNewFilterConfigResourceCreation {
            get { return true; }
        }

        /// <summary>
        /// To be implemented by concrete converter subclasses:
        /// Print information about the converter
        /// </summary>
        public abstract override string ToString();

        /// <summary>
        /// To be implemented by concrete converter subclasses:
        /// Check whether this is my (the subclass's) configuration object.
        /// </summary>
        public abstract override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration);
        #endregion
    }


    /// <summary>
    /// Add options for a paragraph-based converter to the base class's.
    /// </summary>
    [Serializable]
    public abstract class ParagraphBasedConverterConfigBase : DocumentConverterConfigurationBase {
        public abstract override ChainingInformation ChainingInformation { get; }
        public abstract override void LoadDataContent(Stream stream);
        public abstract override void SaveDataContent(Stream stream);

        protected ParagraphBasedConverterConfigBase(bool xmlc, bool basicf, bool supersubs) : base(xmlc, basicf, supersubs) {
        }
    }
    

    /// <summary>
    /// Additional information for exporting the paragraph-based documents (when calling ExportDocument)
    /// since this presents so many input values, it is encapsulated in a class.
    /// </summary>
    public class ParagraphBasedDocumentExportInfo : DocumentExportInfo {

        public string TargetPath { get; private set; }
        public string SkeletonStorageDir { get;  private set; }

        public IProgressContext ProgressListener { get; private set; }

        public ParagraphBasedDocumentExportInfo(string docName, Guid docGuid, Guid docBirthId, LanguagePair langPair, 
            string targetPath, string skeletonStorageDir, string sourceFilePath, string userNameInProject,
            string translatedImageFileName, IProgressContext progressListener,
            DocumentExportInfo.ExportAdditionalInfo exportOptions,
            bool isSelectionExport) 
            : base(docName, docGuid, docBirthId, langPair, exportOptions, isSelectionExport) {

            this.SourceFilePath = sourceFilePath;
            this.UserNameInProject = userNameInProject;
            this.TargetPath = targetPath;
            this.SkeletonStorageDir = skeletonStorageDir;
            this.ProgressListener = progressListener;
            this.TranslatedImageFileName = translatedImageFileName;
        }


        public ParagraphBasedDocumentExportInfo CloneWithChangedSkeletonStorageDirPath(string newExportPath) {
            ParagraphBasedDocumentExportInfo result = new ParagraphBasedDocumentExportInfo(this.DocumentName, this.DocumentGuid, this.DocumentBirthId, this.LanguagePair, this.TargetPath, newExportPath,
                this.SourceFilePath, this.UserNameInProject, this.TranslatedImageFileName, this.ProgressListener, this.ExportExtraInfo, this.IsSelectionExport);
            // Embedded documents are cloned rather than shared with the original.
            result.EmbeddedDocuments = cloneEmbededDocuments();
            result.SimpleFormattingForBilingualRTF = this.SimpleFormattingForBilingualRTF;
            // The clone's leverage options are copied field by field only when this instance has
            // them; otherwise the clone's options are set to null to match.
            if (XMLLeverageExportOptions != null)
            {
                result.XMLLeverageExportOptions.ExportSourceText = this.XMLLeverageExportOptions.ExportSourceText;
                result.XMLLeverageExportOptions.RemoveExistingPIs = this.XMLLeverageExportOptions.RemoveExistingPIs;
            }
            else
            {
                result.XMLLeverageExportOptions = null;
            }
            return result;
        }

    }


    /// <summary>Options for document import via ParagraphBasedImportDocument</summary>
    public class ParagraphBasedImportOptions {
        public readonly string FilePath;
        public readonly bool CreatePreview;
        public readonly IProgressContext ProgressListener;
        public readonly string SkeletonStorageDir;
        public readonly string PreviewStorageDir;
        public readonly CommonStorage CommonStorageDir;
        public readonly bool MustNotEmitBreakingWS;
        public readonly string SourceLangCode;
        public readonly string[] TargetLangCodes;
        /// <summary>
        /// Contains the target languages of every file in the current environment.
        /// used only for embedded objects, and usually you shouldn't look at it,
        /// but it's here just in case.
        /// </summary>
        public readonly List<string> AllTargetLanguageCodesInEnvironment;
        public readonly ImportTask[] EmbeddedObjectImportTasks;
        public readonly bool IsPartOfFilterChain;
        /// <summary>
        /// Specifies whether embedded objects should be imported or not
        /// </summary>
        public readonly bool ImportEmbeddedObjects;

        /// <param name="allTargetLanguageCodesInEnvironment">of every file in the current environment.</param>
        /// <param name="importEmbeddedObjects">Specifies whether embedded objects should be imported or not</param>
        public ParagraphBasedImportOptions(string filePath, bool createPreview, IProgressContext progressListener,
            string skeletonStorageDir, string previewStorageDir, CommonStorage commonStorageDir, bool mustNotEmitBreakingWS,
            string sourceLangCode, string[] targetlangCodes, List<string> allTargetLanguageCodesInEnvironment, bool isPartOfChainFilter = false,
            ImportTask[] embeddedObjectImportTasks = null, bool importEmbeddedObjects = false) {

            this.FilePath = filePath;
            this.CreatePreview = createPreview;
            this.ProgressListener = progressListener;
            this.SkeletonStorageDir = skeletonStorageDir;
            this.PreviewStorageDir = previewStorageDir;
            this.CommonStorageDir = commonStorageDir;
            this.MustNotEmitBreakingWS = mustNotEmitBreakingWS;
            this.SourceLangCode = sourceLangCode;
            this.TargetLangCodes = targetlangCodes;
            this.EmbeddedObjectImportTasks = embeddedObjectImportTasks;
            this.IsPartOfFilterChain = isPartOfChainFilter;
            this.AllTargetLanguageCodesInEnvironment = allTargetLanguageCodesInEnvironment;
            this.ImportEmbeddedObjects = importEmbeddedObjects;
        }
    }


    public class ParagraphBasedImportResult {
        public readonly List<Comment> DocumentLevelComments = new List<Comment>();
        public List<TranslatableSection> Sections;
        public TagDefinition TagDefinition;
        public PreviewState PreviewSucceeded;
        public Exception PreviewCreationError;

        /// <summary>
        /// The converter may store state in its configuration during import, so the modified
        /// configuration is handed back to the caller.
        /// </summary>
        public ParagraphBasedConverterConfigBase ConfigAfterImport; // the converter might want to remember some state in its configuration object, so we pass the (modified) config back to the caller

        public string SuggestedExportPath; // XLIFF Leveraging only: this path must be used when exporting leveraged XLIFFs, to ensure unique names in storage

        //InDesign: We need to be able to communicate to rentaZo what documents are external previews and corresponding stories.
        public ExternalPreviewInfo ExternalPreviewInfo { get; set; } // could be done via EmbeddedImages, but would be ugly and require all preview annotation members be public

        MinRequiredVersion minRequiredVersion = MinRequiredVersion.NotSpecified;

        /// <summary>
        /// Minimum required version: If something (the file, converter, filter configuration) depends
        /// on rentaZo features, MinRequiredVersion can be used by converters to communicate this to rentaZo.
        /// Please see RentaZoServerApiCore.MinRequiredVersion for details.
        /// </summary>
        public MinRequiredVersion MinRequiredVersion {
            get { return this.minRequiredVersion; }
            // The setter never lowers the value: assigning a smaller requirement keeps the higher
            // one already recorded.
            set { this.minRequiredVersion = this.minRequiredVersion.IncreaseToAtLeast(value); }
        }

        public static ParagraphBasedImportResult CreateEmptyParagraphBasedImportResult(ParagraphBasedConverterConfigBase documentConverterConfigurationBase) {
            // Gives an empty section list and an empty tag definition so callers can iterate and
            // validate without null checks.
            return new ParagraphBasedImportResult() { Sections = new List<TranslatableSection>(), ConfigAfterImport = documentConverterConfigurationBase, TagDefinition = TagDefinition.CreateEmpty() };
        }

        /// <summary>
        /// Validate an import result, ensuring that users of the paragraph-based converter
        /// interface don't produce malformed imports.
        /// </summary>
        /// <param name="mustNotHaveBreakingWS">If we must not emit breaking whitespace</param>
        public void Validate(bool mustNotHaveBreakingWS) {
            // Part labels are checked across the whole result, not per section, so labels must
            // keep growing from one section to the next. Starting at -1 lets the first label be 0.
            int lastPartLabel = -1;
            
            foreach (TranslatableSection ts in this.Sections) {
                // Check meta part labels: must be consecutive, as described below.
                {
                    bool hasEmptySource = false;
                    bool isWsSource = false;
                    foreach (SectionMeta sm in ts.MetaList) {
                        hasEmptySource |= sm.EmptySource;
                        isWsSource |= sm.WsOnlySource;
                        foreach (int partLabel in sm.PartLabels) {
                            // A later meta of a section may repeat the previous label (the same
                            // part continues), but the first meta of a section must open a new
                            // part, so its first label must be strictly larger than the last one
                            // seen.
                            if (partLabel < 0)
                                throw new ApplicationException("Part labels must be non-negative.");
                            else if (partLabel < lastPartLabel)
                                throw new ApplicationException("Part labels must be listed in strictly growing order.");
                            else if (partLabel == lastPartLabel && (object)sm == (object)ts.MetaList[0])
                                throw new ApplicationException("The first meta of a section should start with a strictly bigger label.");
                            else
                                lastPartLabel = partLabel;
                        }
                    }

                    // A section with no source characters is accepted only when at least one of
                    // its metas marks the source as empty.
                    if (ts.Source.Chars.Count == 0
                        && !hasEmptySource) // this is an empty source section - it must be marked as such
                        throw new ApplicationException("Empty source sections are not allowed.");

                    // Counts distinct part labels across all metas of the section and requires
                    // exactly one more than the number of structural tags. Example: source with 2
                    // structural tags needs labels like {0,1,2} spread over the metas; duplicates
                    // across metas count once.
                    if (ts.Source.Chars.Where(x => x.IsStructuralTag).Count() != (ts.MetaList.Aggregate(new List<int>(), (alreadySeenParts, next) => { alreadySeenParts.AddRange(next.PartLabels); return alreadySeenParts; }).Distinct().Count() - 1))
                        // if rentaZo creates the preview, we must ensure that for each structural tag a meta exists AND for no other parts. 
                        // If this is not ensured, preview creation in rentaZo will fail since in that case, the meta labeling is ambiguous
                        throw new ApplicationException("Meta must list as many part labels as there are structural tags in the source, plus one.");

                    // Check source whitespace: no significant ws at first or last position
                    // Also check that no attribute is translatable when it should not be.
                    bool hasSourceText = false;
                    foreach (SectionChar sc in ts.Source.Chars) {
                        // Inline tags count as text here, but structural tags and whitespace
                        // characters do not; a source of only those fails below unless a meta
                        // marks it as whitespace-only.
                        if (!hasSourceText && (sc.ITag != null || (sc.Char.HasValue && !Char.IsWhiteSpace(sc.Char.Value))))
                            hasSourceText = true;

                        checkForIllegalWhitespace(mustNotHaveBreakingWS, sc);

                        if (sc.ITag != null) {
                            foreach (SectionAttribute at in sc.ITag.Attributes) {
                                // A translatable attribute must be findable in the section's
                                // attribute map, either by index or as self-contained; otherwise
                                // its translation could not be matched back on export.
                                if (at.IsTranslatable
                                    && ts.TransAttrMap.GetIndexForSrcAttr(at) == -1
                                    && !ts.TransAttrMap.IsSelfContainedTranslatable(at)
                                    ) {
                                    throw new ApplicationException("Translatable attribute in source not recorded in attribute map.");
                                }
                            }
                        }
                    }

                    if (!hasSourceText && !isWsSource)
                        throw new ArgumentException("Source contains only whitespace and/or structural tags.");
                }

                // Check segmentation mode
                if (ts.SegmentationMode == SectionSegmentationMode.SegmentSource
                    && ts.Target != null)
                    throw new ApplicationException("Section must have no target if source segmentation is required.");

                // Check target
                if (ts.Target != null) {
                    // The target may drop structural tags but never add them, because each
                    // structural tag in the source corresponds to a part label in the metas.
                    int nrOfStructTagsInSource = ts.Source.Chars.Where(x => x.IsStructuralTag).Count();
                    int nrOfStructTagsInTarget = ts.Target.Chars.Where(x => x.IsStructuralTag).Count();
                    if (nrOfStructTagsInTarget > nrOfStructTagsInSource) {
                        throw new ApplicationException("Target must not have more structural tags than source.");
                    }

                    foreach (SectionChar sc in ts.Target.Chars) {
                        checkForIllegalWhitespace(mustNotHaveBreakingWS, sc);

                        if (sc.ITag != null) {
                            foreach (SectionAttribute at in sc.ITag.Attributes) {
                                if (at.IsTranslatable
                                    && ts.TransAttrMap.GetIndexForTrgAttr(at) == -1
                                    && !ts.TransAttrMap.IsSelfContainedTranslatable(at)
                                    ) {
                                    throw new ApplicationException("Translatable attribute in target not recorded in attribute map.");
                                }
                            }
                        }
                    }
                }      

                // Check metas
                foreach (SectionMeta sm in ts.MetaList) {
                    // Whitespace stored in metas is checked too, since it is written back into the
                    // document alongside the source and target text.
                    if (sm.StartingWsSet)
                        foreach (SectionChar sc in sm.StartingWs.Chars)
                            checkForIllegalWhitespace(mustNotHaveBreakingWS, sc);

                    if (sm.EndingWsSet)
                        foreach (SectionChar sc in sm.EndingWs.Chars)
                            checkForIllegalWhitespace(mustNotHaveBreakingWS, sc);
                }

                // Check features that can only be used when source segmentation is required
                if (ts.SegmentationMode == SectionSegmentationMode.SegmentSource) {
                    foreach (SectionMeta sm in ts.MetaList) {
                        // With source segmentation the section has no target yet, so per-meta
                        // lock, inserted match and translation state have nothing to apply to and
                        // are rejected.
                        if (sm.LockedSet || sm.InsertedMatchSet || sm.TranslationStateSet)
                            throw new ApplicationException("Must not set locked, match rate, or translation state if source segmentation is required.");
                    }
                }
            }
        }

        private static void checkForIllegalWhitespace(bool mustNotHaveBreakingWS, SectionChar sc) {
            // Only tab, carriage return and line feed are rejected; other whitespace such as
            // spaces passes even when breaking whitespace is forbidden.
            if (mustNotHaveBreakingWS && sc.Char.HasValue) {
                switch (sc.Char.Value) {
                    case '\t':
                    case '\r':
                    case '\n':
                        throw new ArgumentException("Breaking whitespace character found.");
                }
            }
        }
    }


    /// <summary>
    /// The result list of ParagraphSegmentation operation.
    /// </summary>
    public class ParagraphSegmentationResult {
        public readonly FormattedString StartingWS; // result of ParagraphSegmentation (built from FormattedChars)
        public readonly FormattedString EndingWS; // result of ParagraphSegmentation (built from FormattedChars)
        public readonly Segment SourceSegment; // result of ParagraphSegmentation (built from FormattedChars)

        public readonly Segment TargetSegment;

        /// <summary>
        /// As a second return value, it tells if the source segment finished with a structural tag (which was removed from it).
        /// Under some circumstances the converter should use it (see parbased documentation).
        /// </summary>
        public readonly bool SourceEndsWithSegmentPart;

        /// <summary>
        /// As a second return value, it tells if the target segment finished with a structural tag (which was removed from it).
        /// Under some circumstances the converter should use it (see parbased documentation).
        /// </summary>
        public readonly bool TargetEndsWithSegmentPart;

        public ParagraphSegmentationResult(FormattedString startingWS, FormattedString endingWS, SegmentBuilder sourceSegmentBuilder,
            SegmentBuilder targetSegmentBuilder) {
            this.StartingWS = startingWS;
            this.EndingWS = endingWS;

            // Assumes the source builder is non-empty; an empty source would make index Length - 1
            // invalid. A trailing structural tag is removed from the segment and reported through
            // SourceEndsWithSegmentPart instead.
            if (sourceSegmentBuilder.GetElementAt(sourceSegmentBuilder.Length - 1).IsStructuralTag) {
                this.SourceEndsWithSegmentPart = true;
                sourceSegmentBuilder.RemoveAt(sourceSegmentBuilder.Length - 1);
            }

            this.SourceSegment = sourceSegmentBuilder.ToSegment();

            // The target may be empty, so its length is checked before looking at the last
            // element.
            if (targetSegmentBuilder.Length > 0 && targetSegmentBuilder.GetElementAt(targetSegmentBuilder.Length - 1).IsStructuralTag) {
                this.TargetEndsWithSegmentPart = true;
                targetSegmentBuilder.RemoveAt(targetSegmentBuilder.Length - 1);
            }

            this.TargetSegment = targetSegmentBuilder.ToSegment();
        }
    }


    /// <summary>A name-value-translatable triplet that can be present in SectionMeta and SectionTag.</summary>
    public class SectionAttribute {
        internal const string Tag_SectionAttribute = "SectionAttribute";
        internal const string Attrib_Name = "Name";
        internal const string Attrib_Value = "Value";
        internal const string Attrib_IsTrasnlatable = "Translatable";

        private string name;

        public string Name {
            get { return this.name; }
            set {
                // The name is validated in the setter so every path, including XML loading,
                // rejects null or empty names.
                if (String.IsNullOrEmpty(value))
                    throw new System.ArgumentException("Attribute name must not be null or empty.");
                else
                    this.name = value;
            }
        }

        public string Value;
        public bool IsTranslatable;

        /// <summary>
        /// Used only by LoadDataContent, which fills the fields from XML; it bypasses the name
        /// check in the public constructor until Name is assigned.
        /// </summary>
        private SectionAttribute() { // helper constructor for XML import
        }

        public SectionAttribute(string name, string value) {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// The hash combines name, value and the translatable flag as one string, so attributes
        /// equal in all three hash the same.
        /// </summary>
        public override int GetHashCode() {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.name);
            sb.Append(this.Value);
            sb.Append(this.IsTranslatable ? "1" : "0");
            return sb.ToString().GetHashCode();
        }

        internal void SaveDataContent(XmlWriter dest) {
            dest.WriteStartElement(Tag_SectionAttribute);
            dest.WriteAttributeString(Attrib_Name, this.Name);
            dest.WriteAttributeString(Attrib_Value, this.Value);
            dest.WriteAttributeString(Attrib_IsTrasnlatable, this.IsTranslatable.ToString());
            dest.WriteEndElement();
        }

        internal static SectionAttribute LoadDataContent(XmlReader orig) {
            SectionAttribute result = new SectionAttribute();

            // The reader must be positioned on the SectionAttribute start element when called.
            if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_SectionAttribute)
                throw new ApplicationException(string.Format("Tag {0} not found, while loading XML!", Tag_SectionAttribute));

            string name = orig.GetAttribute(Attrib_Name);
            if (name == null)
                throw new ApplicationException(string.Format("Attribute {0} not found, while loadin XML!", Attrib_Name));
            else
                result.Name = name;
            result.Value = orig.GetAttribute(Attrib_Value);
            if (result.Value == null)
                throw new ApplicationException(string.Format("Attribute {0} not found, while loadin XML!", Attrib_Value));
            string translatable = orig.GetAttribute(Attrib_IsTrasnlatable);
            if (translatable == null)
                throw new ApplicationException(string.Format("Attribute {0} not found, while loadin XML!", Attrib_IsTrasnlatable));
            else 
                result.IsTranslatable = Boolean.Parse(translatable);
            // For a non-empty element, reads forward until the matching end tag so the reader is
            // left on the element's end.
            if (!orig.IsEmptyElement)
                while (orig.Name != Tag_SectionAttribute || orig.NodeType != XmlNodeType.EndElement)
                    orig.Read();
            return result;
        }

    }

    /// <summary>A formatted character in a translatable section.</summary>
    [System.Diagnostics.DebuggerDisplay("{ddt}")]
    public class SectionChar {
        /* There are three possible types of SectionChar, and at most one of these can be set:
         * Structural tags: neither c nor iTag is set; IsStructuralTag is true
         * Inline tags: iTag is non-null, c is null
         * Regular characters: c is non-null, iTag is null
         */

        private byte flags;
        /// <summary>
        /// Each formatting flag has one bit; the matching mask is its complement and clears only
        /// that bit. Example: FMT_ITALIC is 2 and its mask 253 keeps every bit but bit 1.
        /// </summary>
        private const byte FMT_BOLD = 1;
        private const byte FMT_BOLD_MASK = 254;
        private const byte FMT_ITALIC = 2;
        private const byte FMT_ITALIC_MASK = 253;
        private const byte FMT_UNDERLINE = 4;
        private const byte FMT_UNDERLINE_MASK = 251;
        private const byte FMT_SUPER = 8;
        private const byte FMT_SUPER_MASK = 247;
        private const byte FMT_SUB = 16;
        private const byte FMT_SUB_MASK = 239;
        /// <summary>
        /// The structural-tag flag shares the byte with formatting flags, so changing the kind of
        /// character keeps bold, italic and the rest.
        /// </summary>
        private const byte FMT_STRUCTURALTAG = 32;
        private const byte FMT_STRUCTURALTAG_MASK = 223;

        private char? c;
        private SectionTag iTag;

        internal const string Tag_SectionChar = "SectionChar";
        internal const string Tag_Char = "Char";
        internal const string Tag_InlineTag = "InlineTag";
        internal const string Tag_StructuralTag = "StructuralTag";

        internal const string Attrib_Bold = "Bold";
        internal const string Attrib_Italic = "Italic";
        internal const string Attrib_Underline = "Underline";
        internal const string Attrib_Super = "Super";
        internal const string Attrib_Sub = "Sub";
        internal const string Attrib_Code = "Code";

        public bool FmtBold {
            get { return (this.flags & FMT_BOLD) != 0; }
            set {
                if (value)
                    this.flags |= FMT_BOLD;
                else
                    this.flags &= FMT_BOLD_MASK;
            }
        }
        public bool FmtItalic {
            get { return (this.flags & FMT_ITALIC) != 0; }
            set {
                if (value)
                    this.flags |= FMT_ITALIC;
                else
                    this.flags &= FMT_ITALIC_MASK;
            }
        }
        public bool FmtUnderline {
            get { return (this.flags & FMT_UNDERLINE) != 0; }
            set {
                if (value)
                    this.flags |= FMT_UNDERLINE;
                else
                    this.flags &= FMT_UNDERLINE_MASK;
            }
        }
        public bool FmtSuper {
            get { return (this.flags & FMT_SUPER) != 0; }
            set {
                if (value)
                    this.flags |= FMT_SUPER;
                else
                    this.flags &= FMT_SUPER_MASK;
            }
        }
        public bool FmtSub {
            get { return (this.flags & FMT_SUB) != 0; }
            set {
                if (value)
                    this.flags |= FMT_SUB;
                else
                    this.flags &= FMT_SUB_MASK;
            }
        }
        /// <summary>
        /// Compares bold, italic, underline, sub and super only; the kind of character is ignored.
        /// </summary>
        public bool FmtAny {
            get {
                return this.FmtBold || this.FmtItalic || this.FmtUnderline || this.FmtSub || this.FmtSuper;
            }
        }

        public bool FmtIsEqual(SectionChar anotherSectionChar) {
            if ((this.FmtBold == anotherSectionChar.FmtBold) &&
                (this.FmtItalic == anotherSectionChar.FmtItalic) &&
                (this.FmtUnderline == anotherSectionChar.FmtUnderline) &&
                (this.FmtSub == anotherSectionChar.FmtSub) &&
                (this.FmtSuper == anotherSectionChar.FmtSuper)) {
                return true;
            }
            return false;
        }

        public bool IsStructuralTag {
            get { return (flags & FMT_STRUCTURALTAG) != 0; }
            set {
                // The flag can only be set; it is cleared as a side effect of assigning a
                // character or an inline tag.
                if (!value)
                    throw new InvalidOperationException("Cannot clear structural tag flag; assign a character value or inline tag to achieve that.");
                else {
                    this.flags |= FMT_STRUCTURALTAG;
                    this.c = null;
                    this.iTag = null;
                }
            }
        }

        /// <summary>
        /// Note that the char can be '\x0' too, and it works accordingly.
        /// </summary>
        public char? Char {
            get {
                return this.c;
            }
            set {
                this.c = value;
                this.flags &= FMT_STRUCTURALTAG_MASK;
                this.iTag = null;
            }
        }

        public SectionTag ITag {
            get {
                return this.iTag;
            }
            set {
                // Null is refused so that an inline-tag char always carries a tag; to change kind,
                // assign a character or set the structural flag.
                if (value == null) {
                    throw new ArgumentException("Cannot assign null for an inline tag; assign a character value or set structural tag flag instead.");
                }
                else {
                    this.iTag = value;
                    this.c = null;
                    this.flags &= FMT_STRUCTURALTAG_MASK;
                }
            }
        }

        public SectionChar() {
        }

        public static SectionChar CreateStructuralTag(bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false, bool fmtSuper = false, bool fmtSub = false) {
            // IsStructuralTag is assigned first in the initializer; the formatting assignments
            // that follow only touch their own bits.
            return new SectionChar() { IsStructuralTag = true, FmtBold = fmtBold, FmtItalic = fmtItalic, FmtUnderline = fmtUnderline, FmtSuper = fmtSuper, FmtSub = fmtSub };
        }

        public static SectionChar CreateITag(SectionTag iTag, bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false, bool fmtSuper = false, bool fmtSub = false) {
            if (iTag == null)
                throw new ArgumentNullException("iTag");
            else
                return new SectionChar() { ITag = iTag, FmtBold = fmtBold, FmtItalic = fmtItalic, FmtUnderline = fmtUnderline, FmtSuper = fmtSuper, FmtSub = fmtSub };
        }

        public static SectionChar CreateChar(char ch, bool fmtBold = false, bool fmtItalic = false, bool fmtUnderline = false, bool fmtSuper = false, bool fmtSub = false) {
            return new SectionChar() { Char = ch, FmtBold = fmtBold, FmtItalic = fmtItalic, FmtUnderline = fmtUnderline, FmtSuper = fmtSuper, FmtSub = fmtSub };
        }

        public static SectionChar CreateChar(FormattedChar fchar) {
            if (fchar.IsMarker)
                throw new ArgumentException("Formatted character must not be a marker.");
            else
                return new SectionChar() { Char = fchar.CharValue, FmtBold = fchar.IsFmtBold, FmtItalic = fchar.IsFmtItalic, FmtUnderline = fchar.IsFmtUnderline, FmtSuper = fchar.IsFmtSuper, FmtSub = fchar.IsFmtSub };
        }

        public static SectionChar CreateITag(FormattedChar fchar, InlineTag iTag) {
            if (!fchar.IsInlineTag)
                throw new ArgumentException("Formatted character must be an inline tag.");
            // The object cast compares the reference directly, not through any equality operator
            // InlineTag may define.
            if ((object)iTag == null)
                throw new ArgumentNullException("iTag");
            else
                return new SectionChar() { ITag = new SectionTag(iTag), FmtBold = fchar.IsFmtBold, FmtItalic = fchar.IsFmtItalic, FmtUnderline = fchar.IsFmtUnderline, FmtSuper = fchar.IsFmtSuper, FmtSub = fchar.IsFmtSub };
        }

        public static SectionChar CreateStructuralTag(FormattedChar fchar) {
            if (!fchar.IsStructuralTag)
                throw new ArgumentException("Formatted character must be a structural tag.");
            else
                return new SectionChar() { IsStructuralTag = true, FmtBold = fchar.IsFmtBold, FmtItalic = fchar.IsFmtItalic, FmtUnderline = fchar.IsFmtUnderline, FmtSuper = fchar.IsFmtSuper, FmtSub = fchar.IsFmtSub };
        }

        public override int GetHashCode() {
            StringBuilder sb = new StringBuilder();
            // Puts the kind first, then five formatting digits. A plain char with no kind set
            // would have no value and fail at c.Value.
            if (iTag != null)
                sb.Append(this.ITag.GetHashCode());
            else if (this.IsStructuralTag) {
                // Structural tags hash from the fixed text "01" plus the formatting digits, so all
                // with the same formatting hash alike.
                sb.Append("01");
            } else {
                sb.Append(this.c.Value);
            }
            sb.Append(this.FmtBold ? "1" : "0");
            sb.Append(this.FmtItalic ? "1" : "0");
            sb.Append(this.FmtSub ? "1" : "0");
            sb.Append(this.FmtSuper ? "1" : "0");
            sb.Append(this.FmtUnderline ? "1" : "0");
            return sb.ToString().GetHashCode();
        }

        string ddt {
            get {
                string dt = "";
                if (this.Char.HasValue) {
                    dt += this.Char.Value.ToString();
                } else if (this.IsStructuralTag) {
                    dt += "{}";
                } else {
                    dt += "<";
                    if (this.iTag.TagType == SectionTag.Types.Close)
                        dt += "/";
                    dt += this.iTag.Name;
                    if (this.iTag.TagType == SectionTag.Types.Empty)
                        dt += "/";
                    dt += ">";
                }
                if (this.FmtBold)
                    dt += "b";
                if (this.FmtItalic)
                    dt += "i";
                if (this.FmtUnderline)
                    dt += "u";
                // The super marker is 'p' since 'u' is already used for underline.
                if (this.FmtSuper)
                    dt += "p"; // for Podnapis - the 'u' was taken by underline
                if (this.FmtSub)
                    dt += "s";
                return dt;
            }
        }

        internal void SaveDataContent(XmlWriter dest) {
            dest.WriteStartElement(Tag_SectionChar);

            dest.WriteAttributeString(Attrib_Bold, this.FmtBold.ToString());
            dest.WriteAttributeString(Attrib_Italic, this.FmtItalic.ToString());
            dest.WriteAttributeString(Attrib_Underline, this.FmtUnderline.ToString());
            dest.WriteAttributeString(Attrib_Super, this.FmtSuper.ToString());
            dest.WriteAttributeString(Attrib_Sub, this.FmtSub.ToString());

            // Exactly one child element is written: StructuralTag, InlineTag wrapping the tag, or
            // Char with the character code as a decimal integer.
            if (this.IsStructuralTag) {
                dest.WriteStartElement(Tag_StructuralTag);
                dest.WriteEndElement();
            } else if (this.iTag != null) {
                dest.WriteStartElement(Tag_InlineTag);
                this.iTag.SaveDataContent(dest);
                dest.WriteEndElement();
            } else {
                dest.WriteStartElement(Tag_Char);
                // Stored as a number, not text, so control characters, including '\x0', survive
                // the XML round trip.
                dest.WriteAttributeString(Attrib_Code, ((int)this.Char.Value).ToString());
                dest.WriteEndElement();
            }
            dest.WriteEndElement();
        }

        internal static SectionChar LoadDataContent(XmlReader orig) {
            SectionChar result;

            if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_SectionChar)
                throw new XmlException(string.Format("Tag {0} not found, while loading XML!", Tag_SectionChar));

            #region read bold attribute
            // All five formatting attributes are required and are read before the reader moves on,
            // since GetAttribute works only on the current element.
            string fmt_bold = orig.GetAttribute(Attrib_Bold);
            if (fmt_bold == null) {
                throw new XmlException(string.Format("Attribute {0} not found, while loading XML!", Attrib_Bold));
            }
            #endregion

            #region read italic attribute
            string fmt_italic = orig.GetAttribute(Attrib_Italic);
            if (fmt_italic == null) {
                throw new XmlException(string.Format("Attribute {0} not found, while loading XML!", Attrib_Italic));
            }
            #endregion

            #region read underline attribute
            string fmt_underline = orig.GetAttribute(Attrib_Underline);
            if (fmt_underline == null) {
                throw new XmlException(string.Format("Attribute {0} not found, while loading XML!", Attrib_Underline));
            }
            #endregion

            #region read super attribute
            string fmt_super = orig.GetAttribute(Attrib_Super);
            if (fmt_super == null) {
                throw new XmlException(string.Format("Attribute {0} not found, while loading XML!", Attrib_Super));
            }
            #endregion

            #region read sub attribute
            string fmt_sub = orig.GetAttribute(Attrib_Sub);
            if (fmt_sub == null) {
                throw new XmlException(string.Format("Attribute {0} not found, while loading XML!", Attrib_Sub));
            }
            #endregion

            // Skips to the first child element; a SectionChar with no child element fails rather
            // than producing an empty char.
            do {
                orig.Read();
            } while (orig.NodeType != XmlNodeType.Element && !orig.EOF);
            if (orig.EOF)
                throw new XmlException(string.Format("No element found insde {0} tag!", Tag_SectionChar));

            string elemName = orig.Name;
            switch (elemName) {
                case Tag_StructuralTag:
                    result = SectionChar.CreateStructuralTag(Boolean.Parse(fmt_bold), Boolean.Parse(fmt_italic),
                                                         Boolean.Parse(fmt_underline), Boolean.Parse(fmt_super), Boolean.Parse(fmt_sub));
                    break;
                case Tag_InlineTag:
                    // Moves from the InlineTag wrapper to the nested SectionTag, which the tag's
                    // own loader expects as its current element.
                    orig.ReadToFollowing("SectionTag");
                    SectionTag iTag = SectionTag.LoadDataContent(orig);
                    result = SectionChar.CreateITag(iTag, Boolean.Parse(fmt_bold), Boolean.Parse(fmt_italic),
                                                         Boolean.Parse(fmt_underline), Boolean.Parse(fmt_super), Boolean.Parse(fmt_sub));
                    break;
                case Tag_Char:
                    string ch = orig.GetAttribute(Attrib_Code);
                    if (ch == null) {
                        throw new ApplicationException(string.Format("Tag {0} must contain {1} attribute!", Tag_Char, Attrib_Code));
                    }
                    // The code is parsed as an integer and narrowed to char; values above the char
                    // range are truncated by the cast.
                    char c = (char)Int32.Parse(ch);
                    result = SectionChar.CreateChar(c, Boolean.Parse(fmt_bold), Boolean.Parse(fmt_italic),
                                                         Boolean.Parse(fmt_underline), Boolean.Parse(fmt_super), Boolean.Parse(fmt_sub));
                    break;
                default:
                    throw new XmlException("Unknow tag inside SectionChar!");
            }
            // Reads on until a node named SectionChar, which leaves the reader on the end of this
            // element for the caller.
            while (orig.Name != Tag_SectionChar && !orig.EOF)
                orig.Read();

            return result;
        }
    }


    /// <summary>A use of character highlighting in a SectionDocument's source and target text.</summary>
    /// <remarks>A highlight starts with a base, which points to a formatted character. It then spans a
    /// given number (the length) of formatted characters. It points at a particular creator string.
    /// The semantics of the type is purely user-defined.</remarks>
    [Serializable]
    public class SectionHighlight {
        private int start, length;
        private byte type;
        private string creator;

        /// <summary>
        /// Start and Length count formatted characters, so tags count as one position each.
        /// </summary>
        public int Start {
            get { return this.start; }
        }
        public int Length {
            get { return this.length; }
        }
        public byte Type {
            get { return this.type; }
        }
        public string Creator {
            get { return this.creator; }
        }

        /// <summary>
        /// The values are stored as given; nothing is checked against the text length here.
        /// </summary>
        public SectionHighlight(int start, int length, byte type, string creator) {
            this.start = start;
            this.length = length;
            this.type = type;
            this.creator = creator;
        }
    }
}
