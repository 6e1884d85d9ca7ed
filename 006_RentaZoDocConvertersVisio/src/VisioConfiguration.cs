using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.Visio
{
    /// <summary>
    /// Configuration of the filter, important settings: layer importing.
    /// </summary>
    [Serializable]
    public class VisioConfiguration : ParagraphBasedConverterConfigBase
    {
        #region Enums
        /// <summary>
        /// Selects how paragraph breaks are turned into segment parts, tags or segment breaks.
        /// Persisted by member name, so renaming a member makes saved configurations fall back to
        /// the default when loaded.
        /// </summary>
        public enum ParagraphBreakHandling
        {
            /// <summary>
            /// In paragraph text boxes, the paragraph breaks ("\n") are put into a segment part.
            /// In shapes, the paragraph breaks ("\n") are adding to the tags.
            /// </summary>
            SegmentPartAndSegmentBreak,
            /// <summary>
            /// In paragraph text boxes and in shapes, the paragraph breaks ("\n")
            /// are added to the tags. All text is put into the segment.
            /// </summary>
            InlineTagAndSegmentBreak,
            /// <summary>
            /// In paragraph text boxes, the paragraph breaks ("\n") are put into a segment part.
            /// In shapes, the paragraph breaks ("\n") are ignored.
            /// </summary>
            InlineTag,
        }

        /// <summary>
        /// Selects how line breaks are treated during import. Persisted by member name, so renaming
        /// a member resets saved values to Ignore on load.
        /// </summary>
        public enum LineBreakHandling
        {
            /// <summary>
            /// In text boxes and in shapes, the line breaks ("\u2028") are ignored.
            /// </summary>
            Ignore,
            /// <summary>
            /// In text boxes and in shapes, the line breaks ("\u2028") are saved
            /// into a tag and are replaced by a segment breaks. 
            /// </summary>
            InlineTagAndSegmentBreak,
            /// <summary>
            /// In text boxes and in shapes, the line breaks ("\u2028") are saved
            /// into a tag and are considered translatable content.
            /// </summary>
            InlineTag,
        }

        /// <summary>
        /// Selects where shape comments go. Persisted by member name; unlike the other options, an
        /// unknown stored name makes loading fail instead of falling back to a default.
        /// </summary>
        public enum CommentsImport
        {
            /// <summary>
            /// The comments in shapes are put into rentaZo comments.
            /// </summary>
            AsRenraTorment,
            /// <summary>
            /// The comments in shapes are put into the translatable content of the shape.
            /// </summary>
            AsTranslatableContent,
            /// <summary>
            /// The comments are not imported.
            /// </summary>
            DoNotImport
        }

        /// <summary>
        /// Selects whether shape screen tips are imported and in what form. Persisted by member
        /// name; an unknown stored name loads as DoNotImport.
        /// </summary>
        public enum ScreenTipImport
        {
            /// <summary>
            /// ScreenTip of shapes not imported
            /// </summary>
            DoNotImport,
            /// <summary>
            /// Import as text associated to a shape, meaning that it will appear in the translation grid in combination with
            /// the other text of the shape. Without RentaZo comment
            /// </summary>
            ImportAsText,
            /// <summary>
            /// ScreenTip of shapes imported as rentaZo comment associated to a shape. Separate from the text of the shape
            /// </summary>
            ImportAsRenraTorment
        }
        #endregion

        #region Private Fields

        // List of all atributes are listed for project property item
        private bool importLockedLayers;
        private bool importHiddenLayers;
        private bool importNonPrintableLayers;
        private ScreenTipImport screenTipsImport;
        /// <summary>
        /// This is the only option with an explicit initializer; the others start at their type's
        /// default until loaded or copied.
        /// </summary>
        private CommentsImport commentImport = CommentsImport.DoNotImport;
        private CommentCategory screenTipAsRenraTormentCategory;
        private ParagraphBreakHandling paragraphBreak;
        private LineBreakHandling lineBreak;
        private CommentCategory commentCategory;


        // The flag "v1" indicates that the file has the refurbish changes, v0 is the version prior to that.
        private const string Att_Version = "version";
        /// <summary>
        /// Boolean options are stored as these literals; on load, any value other than "yes",
        /// including "no" or a typo, reads as false.
        /// </summary>
        private const string Val_Yes = "yes";
        private const string Val_No = "no";
        private const string Att_ImportLockedLayers = "ImportLockedLayers";
        private const string Att_ImportHiddenLayers = "ImportHiddenLayers";
        private const string Att_ImportNonPrintableLayers = "ImportNonPrintableLayers";
        private const string Att_ParagraphBreakHandling = "ParagraphBreakHandling";
        private const string Att_LineBreakHandling = "LineBreakHandling";
        private const string Att_ScreenTipsImport = "ScreenTipsImport";
        private const string Att_ScreenTipAsRenraTormentCategory = "ScreenTipAsRenraTormentCategory";
        private const string Att_CommentImport = "CommentImport";
        private const string Att_CommentCategory = "CommentCategory";

        #endregion

        #region Public Properties

        /// <summary>
        /// The comment category of the imported comments.
        /// </summary>
        public CommentCategory CommentCategory
        {
            get
            {
                return this.commentCategory;
            }
            set
            {
                this.commentCategory = value;
            }
        }

        /// <summary>
        /// Gets or sets settings for new paragraphs.
        /// </summary>
        public ParagraphBreakHandling ParagraphBreak
        {
            get
            {
                return this.paragraphBreak;
            }
            set
            {
                this.paragraphBreak = value;
            }
        }

        /// <summary>
        /// Gets or sets settings for new lines.
        /// </summary>
        public LineBreakHandling LineBreak
        {
            get
            {
                return this.lineBreak;
            }
            set
            {
                this.lineBreak = value;
            }
        }

        /// <summary>
        /// Gets or sets the import of comments.
        /// </summary>
        public CommentsImport CommentImport
        {
            get
            {
                return this.commentImport;
            }

            set
            {
                this.commentImport = value;
            }
        }

        /// <summary>
        /// Comment category of the imported screen tips.
        /// </summary>
        public CommentCategory ScreenTipAsRenraTormentCategory
        {
            get
            {
                return this.screenTipAsRenraTormentCategory;
            }

            set
            {
                this.screenTipAsRenraTormentCategory = value;
            }
        }

        /// <summary>
        /// Gets or sets the import screen tips option.
        /// </summary>
        public ScreenTipImport ScreenTipsImport
        {
            get
            {
                return this.screenTipsImport;
            }

            set
            {
                this.screenTipsImport = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to import locked layers.
        /// </summary>
        public bool ImportLockedLayers
        {
            get
            {
                return this.importLockedLayers;
            }

            set
            {
                this.importLockedLayers = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to import hidden layers.
        /// </summary>
        public bool ImportHiddenLayers
        {
            get
            {
                return this.importHiddenLayers;
            }

            set
            {
                this.importHiddenLayers = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to import non-printable layers.
        /// </summary>
        public bool ImportNonPrintableLayers
        {
            get
            {
                return this.importNonPrintableLayers;
            }

            set
            {
                this.importNonPrintableLayers = value;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the VisioConfiguration class.
        /// </summary>
        public VisioConfiguration()
            : base(true, true, true)
        {
        }

        #endregion

        /// <summary>
        /// A new instance is returned on every access, so callers never share or change a cached
        /// object.
        /// </summary>
        public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, false, true, false, true, false, true);
            }
        }

        /// <summary>
        /// Load configuration info from a stream (for example the project)
        /// </summary>
        /// <param name="stream">The stream containing the persisted filter configuration.</param>
        public override void LoadDataContent(Stream stream)
        {
            // The reader is disposed when loading ends, and by default that also closes the
            // caller's stream, unlike SaveDataContent, which leaves the stream open.
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                // With no resolver, external DTDs and entities in the stored data are never
                // fetched.
                reader.XmlResolver = null;

                // The root element, filter name and version are checked first, so data written for
                // another filter is rejected before any field is changed.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute("filtername"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (reader.Value != "Native Visio Filter")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // Only "v1" is accepted. Adding a new version needs a new case here, or data saved
                // in that version will throw.
                string version = reader.Value;

                // The attributes are only read if the configuration (e.g. in the project) has all configuration attributes in the requested data type and the requested version.
                // Otherwise, a default configuration has to be loaded.
                switch (version)
                {
                    // A missing attribute keeps the field's current value instead of resetting it,
                    // so loading on top of an existing instance only overwrites the attributes
                    // that are present.
                    case "v1":
                        if (reader.MoveToAttribute(Att_ImportLockedLayers))
                        {
                            this.importLockedLayers = reader.Value == Val_Yes;
                        }

                        if (reader.MoveToAttribute(Att_ImportHiddenLayers))
                        {
                            this.importHiddenLayers = reader.Value == Val_Yes;
                        }

                        if (reader.MoveToAttribute(Att_ImportNonPrintableLayers))
                        {
                            this.importNonPrintableLayers = reader.Value == Val_Yes;
                        }

                        if (reader.MoveToAttribute(Att_ParagraphBreakHandling))
                        {
                            ParagraphBreakHandling paragraphBreakValue;
                            // Parsing ignores case, and Enum.TryParse also accepts numeric
                            // strings, including numbers that match no named member.
                            if (Enum.TryParse(reader.Value, true, out paragraphBreakValue))
                            {
                                this.paragraphBreak = paragraphBreakValue;
                            }
                            else
                            {
                                // An unparseable break or screen-tip value falls back to a
                                // default, but bad comment values in the two blocks below throw.
                                // Keep this difference in mind when adding options.
                                this.paragraphBreak = ParagraphBreakHandling.SegmentPartAndSegmentBreak;
                            }
                        }

                        if (reader.MoveToAttribute(Att_LineBreakHandling))
                        {
                            LineBreakHandling lineBreakValue;
                            if (Enum.TryParse(reader.Value, true, out lineBreakValue))
                            {
                                this.lineBreak = lineBreakValue;
                            }
                            else
                            {
                                this.lineBreak = LineBreakHandling.Ignore;
                            }
                        }

                        if (reader.MoveToAttribute(Att_ScreenTipsImport))
                        {
                            ScreenTipImport screenTipValue;
                            if (Enum.TryParse(reader.Value, true, out screenTipValue))
                            {
                                this.screenTipsImport = screenTipValue;
                            }
                            else
                            {
                                this.screenTipsImport = ScreenTipImport.DoNotImport;
                            }
                        }

                        if (reader.MoveToAttribute(Att_ScreenTipAsRenraTormentCategory))
                        {
                            CommentCategory screenTipRenraTormentCategory;
                            if (Enum.TryParse(reader.Value, true, out screenTipRenraTormentCategory))
                            {
                                this.screenTipAsRenraTormentCategory = screenTipRenraTormentCategory;
                            }
                            else
                            {
                                this.screenTipAsRenraTormentCategory = CommentCategory.Other;
                            }
                        }

                        if (reader.MoveToAttribute(Att_CommentImport))
                        {
                            CommentsImport commentImportValue;
                            if (Enum.TryParse(reader.Value, true, out commentImportValue))
                            {
                                this.commentImport = commentImportValue;
                            }
                            else
                            {
                                // An invalid value here throws after the earlier fields are
                                // already assigned, so the instance is left partly loaded.
                                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                            }
                        }

                        if (reader.MoveToAttribute(Att_CommentCategory))
                        {
                            CommentCategory imporrtCommenCategory;
                            if (Enum.TryParse(reader.Value, true, out imporrtCommenCategory))
                            {
                                this.commentCategory = imporrtCommenCategory;
                            }
                            else
                            {
                                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                            }
                        }

                        // Unread attributes are ignored, so extra attributes written by other code
                        // do not cause a failure.
                        return;

                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }
        }

        /// <summary>
        /// Use this to save configuration info into a stream (for example into the project)
        /// </summary>
        /// <param name="stream">The stream to which the data must be saved.</param>
        public override void SaveDataContent(Stream stream)
        {
            // The wrapper keeps the caller's stream open after the writer is disposed, so the
            // caller still owns it.
            using (var notClosingStream = new Bridarix.Utils.NonClosingStream(stream))
            using (var xw = new XmlTextWriter(notClosingStream, System.Text.Encoding.UTF8))
            {
                xw.Formatting = Formatting.Indented;
                xw.WriteStartElement("RentaZoFilterConfiguration");
                xw.WriteAttributeString("filtername", "Native Visio Filter");

                // The version written here must match a case in LoadDataContent, or saved
                // configurations cannot be read back.
                xw.WriteAttributeString(Att_Version, "v1");
                xw.WriteAttributeString(Att_ImportLockedLayers, this.importLockedLayers ? Val_Yes : Val_No);
                xw.WriteAttributeString(Att_ImportHiddenLayers, this.importHiddenLayers ? Val_Yes : Val_No);
                xw.WriteAttributeString(Att_ImportNonPrintableLayers, this.importNonPrintableLayers ? Val_Yes : Val_No);
                // Enum values are written by member name, which is the form LoadDataContent
                // parses.
                xw.WriteAttributeString(Att_ParagraphBreakHandling, this.paragraphBreak.ToString());
                xw.WriteAttributeString(Att_LineBreakHandling, this.lineBreak.ToString());
                xw.WriteAttributeString(Att_ScreenTipsImport, this.screenTipsImport.ToString());
                xw.WriteAttributeString(Att_ScreenTipAsRenraTormentCategory, this.screenTipAsRenraTormentCategory.ToString());
                xw.WriteAttributeString(Att_CommentImport, this.commentImport.ToString());
                xw.WriteAttributeString(Att_CommentCategory, this.commentCategory.ToString());
            }
        }
        /// <summary>
        /// Copies all values from the source configuration instance.
        /// The must have at least VisioConfiguration type.
        /// </summary>
        /// <param name="config">The source configuration instance.</param>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            // A source of any other type, or this same instance, is silently ignored rather than
            // rejected.
            var visioConfig = config as VisioConfiguration;
            if (visioConfig == null || visioConfig == this)
            {
                return;
            }

            // The base settings are copied before the filter-specific fields. Any new field must
            // be added both here and to Save and Load.
            this.baseCopyData(visioConfig);
            this.importLockedLayers = visioConfig.importLockedLayers;
            this.importHiddenLayers = visioConfig.importHiddenLayers;
            this.importNonPrintableLayers = visioConfig.importNonPrintableLayers;
            this.paragraphBreak = visioConfig.paragraphBreak;
            this.lineBreak = visioConfig.lineBreak;
            this.screenTipsImport = visioConfig.screenTipsImport;
            this.screenTipAsRenraTormentCategory = visioConfig.screenTipAsRenraTormentCategory;
            this.commentImport = visioConfig.commentImport;
            this.commentCategory = visioConfig.commentCategory;
        }
    }
}
