/*
 * Holds the settings of a regex-based text filter in three settings objects and turns them into,
 * and back from, a versioned XML document. SaveDataContent writes a root element carrying the
 * filter name and version, followed by the general settings as attributes, the paragraph rules
 * with their content groups, the include/exclude rules and the reference file paths, in that
 * order. LoadDataContent checks the root, filter name and version, then walks the same elements in
 * the same order with a forward-only reader, so the two methods must change together. CopyData
 * replaces the three settings objects with fresh copies of another configuration's, and the
 * remaining members describe the single inline tag the filter produces.
 */
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.XML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.RegexText
{
    /// <summary>
    /// The filter configuration object (home to all the filter's settings).
    /// </summary>
    [Serializable]
    public class RegexTextFilterConfiguration : DocumentConverterConfigurationBase
    {
        #region fields

        /// <summary>
        /// The current version of the filter.
        /// </summary>
        private Versions currentVersion;

        /// <summary>
        /// The filter's general settings.
        /// </summary>
        private GeneralSettings generalSettings;

        /// <summary>
        /// The filter's paragraph settings.
        /// </summary>
        private ParagraphSettings paragraphSettings;

        /// <summary>
        /// The filter's include/exclude settings.
        /// </summary>
        private IncludeExcludeSettings includeExcludeSettings;

        #endregion

        #region construction

        /// <summary>
        /// Creates a new configuration with the default settings.
        /// </summary>
        public RegexTextFilterConfiguration() : base(true, false, false)
        {
            // Each settings object starts out new, so the properties are non-null after
            // construction and a save works before anything is loaded or assigned.
            this.generalSettings = new GeneralSettings();
            this.paragraphSettings = new ParagraphSettings();
            this.includeExcludeSettings = new IncludeExcludeSettings();
        }

        #endregion

        #region properties

        /// <summary>
        /// The filter's general settings.
        /// </summary>
        public GeneralSettings GeneralSettings
        {
            get
            {
                return this.generalSettings;
            }
            set
            {
                // Replaces the whole settings object; later saves and copies read whatever object
                // is set here.
                this.generalSettings = value;
            }
        }

        /// <summary>
        /// The filter's paragraph settings.
        /// </summary>
        public ParagraphSettings ParagraphSettings
        {
            get
            {
                return this.paragraphSettings;
            }
            set
            {
                this.paragraphSettings = value;
            }
        }

        /// <summary>
        /// The filter's include/exclude settings.
        /// </summary>
        public IncludeExcludeSettings IncludeExcludeSettings
        {
            get
            {
                return this.includeExcludeSettings;
            }
            set
            {
                this.includeExcludeSettings = value;
            }
        }

        /// <summary>
        /// Definition of chaining capabilities.
        /// </summary>
        public override ChainingInformation ChainingInformation
        {
            get
            {
#pragma warning disable 612, 618
                return new ChainingInformation(true, true, true, false, true, false, true);
#pragma warning restore 612, 618
            }
        }
        #endregion

        #region implementation of the base

        /// <summary>
        /// Saves the filter data content to the specified output steam in XML format.
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        public override void SaveDataContent(Stream stream)
        {
            // The XML writer writes through a NonClosingStream wrapped around the caller's stream;
            // disposing the writer at the end of the using block flushes the document.
            using (NonClosingStream NS = new NonClosingStream(stream))
            {
                using (XmlTextWriter XW = new XmlTextWriter(NS, Encoding.UTF8))
                {
                    // Indentation only adds whitespace between elements; the loader ignores it
                    // because it reads with WhitespaceHandling.Significant.
                    XW.Formatting = Formatting.Indented;
                    XW.WriteStartElement("RentaZoFilterConfiguration");
                    XW.WriteAttributeString("filtername", Val_FilterName);
                    // currentVersion is never assigned in this class, so it keeps the enum default
                    // V1 (0), and ToString writes "V1", the only value LoadDataContent accepts.
                    XW.WriteAttributeString(Att_Version, currentVersion.ToString());
                    XW.WriteStartElement(Tag_GeneralSettings);
                    // The import encoding attribute is always written: an empty or null setting is
                    // saved as the display name of UTF-8, so a reload gets that name instead of an
                    // empty string.
                    if (!string.IsNullOrEmpty(GeneralSettings.ImportEncodingString))
                    {
                        XW.WriteAttributeString(Att_ImportEncoding, GeneralSettings.ImportEncodingString);
                    }
                    else
                    {
                        XW.WriteAttributeString(Att_ImportEncoding, Encoding.UTF8.EncodingName);
                    }
                    // Flags are stored as "yes" or "no"; the loader compares only against "yes",
                    // so a missing or different value reads back as false.
                    XW.WriteAttributeString(Att_HasBom, GeneralSettings.HasBom ? Val_Yes : Val_No);
                    XW.WriteAttributeString(Att_OverrideImportCodepageFromBOM, GeneralSettings.OverrideImportCodepageFromBOM ? Val_Yes : Val_No);
                    // Unlike the import encoding, an empty export encoding is simply left out, and
                    // loading then keeps whatever a new GeneralSettings holds.
                    if (!string.IsNullOrEmpty(GeneralSettings.ExportEncodingString))
                    {
                        XW.WriteAttributeString(Att_ExportEncoding, GeneralSettings.ExportEncodingString);
                    }
                    // Enum values are written by name, and the loader matches them against the
                    // same ToString names.
                    XW.WriteAttributeString(Att_NewLineType, GeneralSettings.NewLineType.ToString());
                    XW.WriteAttributeString(Att_ParagraphSepType, GeneralSettings.ParagraphSeparator.SeparatorType.ToString());
                    // Regex.ToString returns the pattern only, so regex options are not stored and
                    // loading rebuilds each Regex with default options; a null regex just omits
                    // its attribute.
                    if (GeneralSettings.ParagraphSeparator.ParagraphEnd != null)
                    {
                        XW.WriteAttributeString(Att_ParagraphEnd, GeneralSettings.ParagraphSeparator.ParagraphEnd.ToString());
                    }

                    if (GeneralSettings.ParagraphSeparator.ParagraphStart != null)
                    {
                        XW.WriteAttributeString(Att_ParagraphStart, GeneralSettings.ParagraphSeparator.ParagraphStart.ToString());
                    }

                    XW.WriteEndElement();

                    XW.WriteStartElement(Tag_ParagraphSettings);
                    // Each rule is written with its dictionary key as RuleIndex, which the loader
                    // uses as the key again, so keys survive a round trip.
                    foreach (var k in ParagraphSettings.Rules)
                    {
                        XW.WriteStartElement(Tag_ParagraphRule);
                        XW.WriteAttributeString(Att_ParagraphRuleIndex, k.Key.ToString());
                        XW.WriteAttributeString(Att_ParagraphRule, k.Value.Rule.ToString());
                        XW.WriteStartElement(Tag_ContentGroups);
                        // Each content group becomes an element with attributes only; when a rule
                        // has no groups, the writer emits an empty ContentGroups element, which
                        // the loader handles in its empty-element branch.
                        foreach (var OCV in k.Value.ContentGroups)
                        {
                            XW.WriteStartElement(Tag_ContentGroup);
                            XW.WriteAttributeString(Att_ContentGroupId, OCV.GroupId.ToString());
                            // A null Context or Comment comes out as an empty attribute, and the
                            // loader turns an empty value back into null.
                            XW.WriteAttributeString(Att_Context, OCV.Context);
                            XW.WriteAttributeString(Att_Comment, OCV.Comment);
                            // LengthGroupId is a nullable int: null gives "" and loads back as
                            // null, while 5 gives "5" and loads back as 5.
                            XW.WriteAttributeString(Att_LengthGroupId, OCV.LengthGroupId.ToString());
                            XW.WriteEndElement();
                        }

                        XW.WriteEndElement();
                        XW.WriteEndElement();
                    }

                    XW.WriteEndElement();

                    XW.WriteStartElement(Tag_IncludeExcludeSettings);
                    XW.WriteAttributeString(Att_IncludeContent, IncludeExcludeSettings.IncludeContent ? Val_Yes : Val_No);
                    foreach (var c in IncludeExcludeSettings.Rules)
                    {
                        XW.WriteStartElement(Tag_IncludeExcludeRule);
                        XW.WriteAttributeString(Att_IncludeExcludeRuleIndex, c.Key.ToString());
                        // A missing Before or After regex is stored as an empty string, which the
                        // loader maps back to null.
                        XW.WriteAttributeString(Att_IncludeExcludeBefore, c.Value.BeforeRule == null ? "" : c.Value.BeforeRule.ToString());
                        XW.WriteAttributeString(Att_IncludeExcludeRule, c.Value.Rule.ToString());
                        XW.WriteAttributeString(Att_IncludeExcludeAfter, c.Value.AfterRule == null ? "" : c.Value.AfterRule.ToString());
                        XW.WriteEndElement();
                    }

                    XW.WriteEndElement();

                    XW.WriteStartElement(Tag_ReferenceFiles);
                    // The field and the GeneralSettings property refer to the same object; each
                    // path becomes the text of its own element.
                    foreach (string path in generalSettings.ReferenceFilePaths)
                    {
                        XW.WriteStartElement(Tag_ReferenceFilePath);
                        XW.WriteValue(path);
                        XW.WriteEndElement();
                    }

                    XW.WriteEndElement();

                    // WriteFullEndElement closes the root with an explicit end tag even if it had
                    // no content.
                    XW.WriteFullEndElement();
                }
            }
        }
        /// <summary>
        /// Loads filter configuration content from the specified input stream (expects XML format).
        /// If the loading fails due to any kind of reason, an InvalidDataException must be thrown.
        /// </summary>
        /// <param name="stream">The stream to load the configuration from.</param>
        public override void LoadDataContent(Stream stream)
        {
            // The settings are reset before parsing, so loaded rules never merge with earlier
            // ones; if parsing throws partway, this object is left with partly filled fresh
            // settings.
            generalSettings = new GeneralSettings();
            paragraphSettings = new ParagraphSettings();
            includeExcludeSettings = new IncludeExcludeSettings();

            using (XmlTextReader XR = new XmlTextReader(stream))
            {
                // DTD declarations are skipped, and insignificant whitespace is not returned as
                // nodes, so the fixed Read calls below land on elements rather than on
                // indentation.
                XR.DtdProcessing = DtdProcessing.Ignore;
                XR.WhitespaceHandling = WhitespaceHandling.Significant;
                // The checks short-circuit in order: find the root, move onto filtername, compare
                // it, then move onto Version. After the last move, XR.Value holds the version
                // string used by the switch.
                if (!XR.ReadToFollowing("RentaZoFilterConfiguration") || !XR.MoveToAttribute("filtername") || XR.Value != Val_FilterName || !XR.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                // Only "V1" is handled; any other version falls through to the throw at the end of
                // the method.
                switch (XR.Value)
                {
                    case "V1":
                        {
                            // The reader is still on the Version attribute, so this loop reads
                            // forward until it reaches the GeneralSettings element, failing with
                            // InvalidDataException if the document ends first.
                            while (!XR.Name.Equals(Tag_GeneralSettings))
                                if (!XR.Read())
                                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                            if (XR.MoveToAttribute(Att_HasBom))
                            {
                                this.GeneralSettings.HasBom = XR.Value == Val_Yes;
                            }
                            if (XR.MoveToAttribute(Att_ImportEncoding))
                            {
                                this.GeneralSettings.ImportEncodingString = XR.Value;
                            }
                            // GetAttribute returns null for a missing attribute, which compares
                            // unequal to "yes", so the flag becomes false.
                            this.GeneralSettings.OverrideImportCodepageFromBOM = XR.GetAttribute(Att_OverrideImportCodepageFromBOM) == Val_Yes;
                            if (XR.MoveToAttribute(Att_ExportEncoding))
                            {
                                this.GeneralSettings.ExportEncodingString = XR.Value;
                            }
                            // NLT is reused for both enum attributes; a missing or unrecognised
                            // name matches no branch and leaves the value set by a new
                            // GeneralSettings.
                            string NLT = XR.GetAttribute(Att_NewLineType);
                            if (NLT == NewLineType.Any.ToString())
                            {
                                this.GeneralSettings.NewLineType = NewLineType.Any;
                            }
                            else if (NLT == NewLineType.CRLF.ToString())
                            {
                                this.GeneralSettings.NewLineType = NewLineType.CRLF;
                            }
                            else if (NLT == NewLineType.LF.ToString())
                            {
                                this.GeneralSettings.NewLineType = NewLineType.LF;
                            }
                            else if (NLT == NewLineType.CR.ToString())
                            {
                                this.GeneralSettings.NewLineType = NewLineType.CR;
                            }
                            NLT = XR.GetAttribute(Att_ParagraphSepType);
                            if (NLT == ParagraphSeparator.ParagraphSeparatorType.NewLine.ToString())
                            {
                                this.GeneralSettings.ParagraphSeparator.SeparatorType = ParagraphSeparator.ParagraphSeparatorType.NewLine;
                            }
                            else if (NLT == ParagraphSeparator.ParagraphSeparatorType.EmptyLine.ToString())
                            {
                                this.GeneralSettings.ParagraphSeparator.SeparatorType = ParagraphSeparator.ParagraphSeparatorType.EmptyLine;
                            }
                            else if (NLT == ParagraphSeparator.ParagraphSeparatorType.LineWithWSOnly.ToString())
                            {
                                this.GeneralSettings.ParagraphSeparator.SeparatorType = ParagraphSeparator.ParagraphSeparatorType.LineWithWSOnly;
                            }
                            else if (NLT == ParagraphSeparator.ParagraphSeparatorType.CustomRegex.ToString())
                            {
                                this.GeneralSettings.ParagraphSeparator.SeparatorType = ParagraphSeparator.ParagraphSeparatorType.CustomRegex;
                            }
                            // An invalid stored pattern makes the Regex constructor throw here.
                            if (XR.MoveToAttribute(Att_ParagraphEnd))
                            {
                                this.GeneralSettings.ParagraphSeparator.ParagraphEnd = new Regex(XR.Value);
                            }

                            if (XR.MoveToAttribute(Att_ParagraphStart))
                            {
                                this.GeneralSettings.ParagraphSeparator.ParagraphStart = new Regex(XR.Value);
                            }

                            // A configuration saved with no paragraph rules has an empty
                            // ParagraphSettings element, so IsEmptyElement is true and the rule
                            // loop is skipped.
                            XR.ReadToFollowing(Tag_ParagraphSettings);
                            if (!XR.IsEmptyElement)
                            {
                                XR.ReadToFollowing(Tag_ParagraphRule);
                                // The loop runs until the reader stands on the ParagraphSettings
                                // end tag; each pass must leave the reader on the next
                                // ParagraphRule or on that end tag.
                                while (!XR.Name.Equals(Tag_ParagraphSettings) || XR.NodeType != XmlNodeType.EndElement)
                                {
                                    var PR = new ParagraphRule();
                                    // int.Parse throws on a missing or non-numeric RuleIndex.
                                    int j = int.Parse(XR.GetAttribute(Att_ParagraphRuleIndex));
                                    PR.Rule = new Regex(XR.GetAttribute(Att_ParagraphRule));
                                    // The rule is added before its groups are read, because the
                                    // groups are attached through ParagraphSettings.Rules[j]
                                    // below.
                                    ParagraphSettings.Rules.Add(j, PR);

                                    while (!XR.Name.Equals(Tag_ContentGroups))
                                        XR.Read();

                                    // An empty ContentGroups element (also what the save writes
                                    // for a rule with no groups): the first Read moves to the
                                    // ParagraphRule end tag, the second to the next ParagraphRule
                                    // or the ParagraphSettings end tag.
                                    if (XR.IsEmptyElement)
                                    { //old style
                                        XR.Read();
                                        XR.Read();
                                    }
                                    else //new style
                                    {
                                        XR.ReadToFollowing(Tag_ContentGroup);
                                        // Each ContentGroup element has no content, so a single
                                        // Read moves from one group to the next sibling or to the
                                        // ContentGroups end tag.
                                        while (!XR.Name.Equals(Tag_ContentGroups) || XR.NodeType != XmlNodeType.EndElement)
                                        {
                                            ContentGroup CV = new ContentGroup();
                                            CV.GroupId = int.Parse(XR.GetAttribute(Att_ContentGroupId));
                                            // Empty or missing attributes become null, matching
                                            // how the save writes null values as empty strings.
                                            CV.Context = string.IsNullOrEmpty(XR.GetAttribute(Att_Context)) ? null : XR.GetAttribute(Att_Context);
                                            CV.Comment = string.IsNullOrEmpty(XR.GetAttribute(Att_Comment)) ? null : XR.GetAttribute(Att_Comment);
                                            CV.LengthGroupId = string.IsNullOrEmpty(XR.GetAttribute(Att_LengthGroupId)) ? null : new int?(int.Parse(XR.GetAttribute(Att_LengthGroupId)));
                                            ParagraphSettings.Rules[j].ContentGroups.Add(CV);
                                            XR.Read();
                                        }
                                        // As in the empty branch, the first Read steps from the
                                        // ContentGroups end tag to the ParagraphRule end tag, and
                                        // the second to the next rule or the end of
                                        // ParagraphSettings.
                                        XR.Read();
                                        XR.Read();
                                    }
                                }
                            }
                            XR.ReadToFollowing(Tag_IncludeExcludeSettings);
                            // A missing IncludeContent attribute reads as false.
                            IncludeExcludeSettings.IncludeContent = XR.GetAttribute(Att_IncludeContent) == Val_Yes;
                            if (!XR.IsEmptyElement)
                            {
                                XR.ReadToFollowing(Tag_IncludeExcludeRule);
                                while (!XR.Name.Equals(Tag_IncludeExcludeSettings) || XR.NodeType != XmlNodeType.EndElement)
                                {
                                    IncludeExcludeRule IER = new IncludeExcludeRule();
                                    int j = int.Parse(XR.GetAttribute(Att_IncludeExcludeRuleIndex));
                                    // Before and After are optional and become null when empty;
                                    // Rule is required, and a missing Rule attribute makes the
                                    // Regex constructor throw.
                                    IER.BeforeRule = string.IsNullOrEmpty(XR.GetAttribute(Att_IncludeExcludeBefore)) ? null : new Regex(XR.GetAttribute(Att_IncludeExcludeBefore));
                                    IER.Rule = new Regex(XR.GetAttribute(Att_IncludeExcludeRule));
                                    IER.AfterRule = string.IsNullOrEmpty(XR.GetAttribute(Att_IncludeExcludeAfter)) ? null : new Regex(XR.GetAttribute(Att_IncludeExcludeAfter));
                                    IncludeExcludeSettings.Rules.Add(j, IER);
                                    // Include/exclude rule elements are empty, so one Read reaches
                                    // the next rule or the IncludeExcludeSettings end tag.
                                    XR.Read();
                                }
                            }

                            // A document without a ReferenceFiles element is still accepted;
                            // loading ends here with no reference paths.
                            if (!XR.ReadToFollowing(Tag_ReferenceFiles))
                            {
                                return;
                            }

                            // ReadToFollowing stops on each ReferenceFilePath element, then Read
                            // moves onto its text node, whose Value is the stored path.
                            while (XR.ReadToFollowing(Tag_ReferenceFilePath))
                            {
                                XR.Read(); GeneralSettings.ReferenceFilePaths.Add(XR.Value);
                            }
                            // This is the only successful exit besides the one above; every other
                            // route reaches the throw after the switch.
                            return;
                        }

                    default:
                        {
                            break;
                        }
                }
                // Reached when the version attribute names a version other than V1.
                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
        }

        /// <summary>
        /// The filter is and XML converter, but its configuration can't be edited with the XML tag list editor.
        /// Because of this it always returns true.
        /// </summary>
        public override bool IsValidXmlConfig
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The filter is and XML converter, but is does not have a predefined list of tags.
        /// </summary>
        public override object TagList
        {
            get
            {
                // A new list is built on each get, holding one "mq:ch" tag that is not a
                // placeholder, with a required, translatable "val" attribute that is not filtered.
                var L = new List<XmlTag_v2>();

                var T = new RentaZo.DocConverters.XML.XmlTag_v2("mq:ch") { Placeholder = false };
                var A = new RentaZo.DocConverters.XML.XmlAttribute_v2("val") { Filtered = false, Required = true, Translatable = AttributeTranslatabilityType.yes };
                T.AddAttribute(A);
                L.Add(T);
                return L;
            }
        }

        /// <summary>
        /// The filter is and XML converter, it can handle tags being moved in the target languages.
        /// </summary>
        public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            var T = new ExITag();
            T.Name = name;
            // One attribute is created for each name in attnames, in the same order; an empty list
            // gives a tag with no attributes.
            T.Attributes = new ExAttr[attnames.Count];
            for (var i = 0; i < T.Attributes.Length; i++)
            {
                T.Attributes[i] = new ExAttr();
                T.Attributes[i].Name = attnames[i];
                T.Attributes[i].Filtered = false;
                // Every attribute gets -1 as its TextHolderSegment and is marked as not filtered.
                T.Attributes[i].TextHolderSegment = -1;
            }
            return T;
        }

        /// <summary>
        /// Returns the definitions of the inline tags the filter produces.
        /// </summary>
        public override List<TagDefinitionElement> GetInlineTagsInfo()
        {
            // This describes the same single "mq:ch" element with a "val" attribute that TagList
            // returns.
            var L = new List<TagDefinitionElement>();
            var A = new List<TagDefinitionAttribute>();
            A.Add(new TagDefinitionAttribute("val", false, true, true));
            var T = new TagDefinitionElement("mq:ch", TagDefinitionElement.RequiredType.Optional, A);
            L.Add(T);
            return L;
        }

        /// <summary>
        /// The filter does not need to restart when target language is changed.
        /// </summary>
        public override bool IsTargetLanguageDependent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Deep copy of all configuration data.
        /// </summary>
        /// <param name="config">The source.</param>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            // The self-copy guard is needed because the steps below replace this object's settings
            // with new ones before reading from the source, which would wipe them if source and
            // target were the same object.
            if ((this == config))
            {
                return;
            }
            base.baseCopyData(config);
            // config must be a RegexTextFilterConfiguration; otherwise C is null and the next
            // field access throws.
            var C = config as RegexTextFilterConfiguration;
            // Fresh settings objects are created, so this configuration does not share the
            // settings instances themselves with the source.
            this.generalSettings = new GeneralSettings();
            this.generalSettings.CopyData(C.generalSettings);
            this.includeExcludeSettings = new IncludeExcludeSettings();
            this.includeExcludeSettings.CopyData(C.includeExcludeSettings);
            this.paragraphSettings = new ParagraphSettings();
            this.paragraphSettings.CopyData(C.paragraphSettings);
        }

        #endregion

        #region types

        /// <summary>
        /// For backwards compatibility.
        /// </summary>
        internal enum Versions
        {
            /// <summary>
            /// The value is 0, so an unassigned currentVersion field is V1, and its name "V1" is
            /// the string the loader's switch matches.
            /// </summary>
            V1 = 0
        }
        #endregion

        #region filter configuration keywords fixed

        /// <summary>
        /// The filter configuration XML tag used for the general settings.
        /// </summary>
        private const string Tag_GeneralSettings = "GeneralSettings";

        /// <summary>
        /// The filter configuration XML tag used for the paragraph settings.
        /// </summary>
        private const string Tag_ParagraphSettings = "ParagraphSettings";

        /// <summary>
        /// The filter configuration XML tag used for the paragraph rule settings.
        /// </summary>
        private const string Tag_ParagraphRule = "ParagraphRule";

        /// <summary>
        /// The filter configuration XML tag used for the content groups.
        /// </summary>
        private const string Tag_ContentGroups = "ContentGroups";

        /// <summary>
        /// The filter configuration XML tag used for the individual content rules.
        /// </summary>
        private const string Tag_ContentGroup = "ContentGroup";

        /// <summary>
        /// The filter configuration XML tag used for the include/exclude settings.
        /// </summary>
        private const string Tag_IncludeExcludeSettings = "IncludeExcludeSettings";

        /// <summary>
        /// The filter configuration XML tag used for the include/exclude rule settings.
        /// </summary>
        private const string Tag_IncludeExcludeRule = "IncludeExcludeRule";

        /// <summary>
        /// The filter configuration XML tag used for the lists of reference files.
        /// </summary>
        private const string Tag_ReferenceFiles = "ReferenceFiles";

        /// <summary>
        /// The filter configuration XML tag used for the reference file data.
        /// </summary>
        private const string Tag_ReferenceFilePath = "ReferenceFilePath";

        /// <summary>
        /// The filter name (must match the one defined in the xml configuration file).
        /// </summary>
        private const string Val_FilterName = "Regex Text Filter";

        /// <summary>
        /// The "Version" attribute.
        /// </summary>
        private const string Att_Version = "Version";

        /// <summary>
        /// The "ImportEncoding" attribute.
        /// </summary>
        private const string Att_ImportEncoding = "ImportEncoding";

        /// <summary>
        /// The "ExportEncoding" attribute.
        /// </summary>
        private const string Att_ExportEncoding = "ExportEncoding";

        /// <summary>
        /// The "OverrideImportCodepageFromBOM" attribute.
        /// </summary>
        private const string Att_OverrideImportCodepageFromBOM = "OverrideImportCodepageFromBOM";

        /// <summary>
        /// The "HasBOM" attribute.
        /// </summary>
        private const string Att_HasBom = "HasBOM";

        /// <summary>
        /// The "NewLineType" attribute.
        /// </summary>
        private const string Att_NewLineType = "NewLineType";

        /// <summary>
        /// The "ParagraphSepType" attribute.
        /// </summary>
        private const string Att_ParagraphSepType = "ParagraphSeparatorType";

        /// <summary>
        /// The "ParagraphEnd" attribute.
        /// </summary>
        private const string Att_ParagraphEnd = "ParagraphEndRegex";

        /// <summary>
        /// The "ParagraphStart" attribute.
        /// </summary>
        private const string Att_ParagraphStart = "ParagraphStartRegex";

        /// <summary>
        /// The "RuleIndex" attribute.
        /// </summary>
        private const string Att_ParagraphRuleIndex = "RuleIndex";

        /// <summary>
        /// The "Rule" attribute.
        /// </summary>
        private const string Att_ParagraphRule = "Rule";

        /// <summary>
        /// The "GroupId" attribute.
        /// </summary>
        private const string Att_ContentGroupId = "GroupId";

        /// <summary>
        /// The "Context" attribute.
        /// </summary>
        private const string Att_Context = "Context";

        /// <summary>
        /// The "Comment" attribute.
        /// </summary>
        private const string Att_Comment = "Comment";

        /// <summary>
        /// The "LengthGroupId" attribute.
        /// </summary>
        private const string Att_LengthGroupId = "LengthGroupId";

        /// <summary>
        /// The "IncludeContent" attribute.
        /// </summary>
        private const string Att_IncludeContent = "IncludeContent";

        /// <summary>
        /// The "RuleIndex" attribute.
        /// </summary>
        private const string Att_IncludeExcludeRuleIndex = "RuleIndex";

        /// <summary>
        /// The "Before" attribute.
        /// </summary>
        private const string Att_IncludeExcludeBefore = "Before";

        /// <summary>
        /// The "Rule" attribute.
        /// </summary>
        private const string Att_IncludeExcludeRule = "Rule";

        /// <summary>
        /// The "After" attribute.
        /// </summary>
        private const string Att_IncludeExcludeAfter = "After";

        /// <summary>
        /// The "yes" value.
        /// </summary>
        private const string Val_Yes = "yes";

        /// <summary>
        /// The "no" value.
        /// </summary>
        private const string Val_No = "no";

        #endregion
    }
}
