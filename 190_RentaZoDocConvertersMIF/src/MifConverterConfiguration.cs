/*
 * Holds the MIF filter's settings on top of the XML filter configuration: which page kinds to
 * import, how forced hyphens are treated, whether index markers are translatable, whether to break
 * before hard returns, and a structure catalog. SaveDataContent writes the flags as a small XML
 * document marked as version V1. LoadDataContent reads the flags back, then loads the embedded
 * default XML filter configuration, copies its base settings in, and adjusts the BodyPage,
 * ReferencePage, MasterPage and Marker tags from the flags. CopyData takes all the flags and the
 * catalog from another MIF configuration, and UpdateStructureCatalog copies in a catalog read from
 * a binary file.
 */
namespace RentaZo.DocConverters.MIF
{
    using System;
    using System.IO;
    using System.IO.Abstractions;
    using System.Xml;
    using Bridarix.Utils;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.DocConverters.XML;

    [System.Serializable]
    public class MifConverterConfiguration : XmlFilterConfiguration_v2
    {
        /// <summary>
        /// Returns DocConverterFileSystem.Default on each access; it is used only to check that the
        /// catalog file exists.
        /// </summary>
        private IFileSystem fileSystem { get { return DocConverterFileSystem.Default; } }
        /// <summary>
        /// Defaults: body pages and index markers are imported, reference and master pages are not,
        /// and breaking before hard returns is on.
        /// </summary>
        private bool importBody = true;
        private bool importReference;
        private bool importMaster;
        private bool importIndexMarkers = true;
        private bool breakBeforeHardReturn = true;
        /// <summary>
        /// Saved and loaded by enum member name, so renaming a member breaks loading of previously
        /// saved settings.
        /// </summary>
        private ForcedHyphenImportOptions fhio = ForcedHyphenImportOptions.AsTag;

        public enum ForcedHyphenImportOptions
        {
            none,
            AsTag,
            AsNormalHyphen
        };

        /// <summary>
        /// V1 is the only member. The saved version attribute is mapped here before any settings
        /// are read.
        /// </summary>
        internal enum MifConfigurationVersions
        {
            V1
        };

        /// <summary>
        /// Must equal the saved filtername attribute exactly, or LoadDataContent rejects the data.
        /// </summary>
        public const string Val_FilterName = "MIF Converter";
        const string Tag_PageImportSettings = "PageImportSettings";
        const string Att_ImportBody = "importbody";
        const string Att_ImportMaster = "importmaster";
        const string Att_ImportReference = "importreference";
        const string Val_Yes = "yes";
        const string Val_No = "no";
        const string Att_Version = "version";
        const string Tag_SpecialCharacters = "SpecialCharacters";
        const string Att_ForcedHyphenInportType = "forcedhypheninporttype";
        const string Tag_Miscellaneous = "Miscellaneous";
        const string Att_ImportIndex = "importindex";
        const string Att_BreakBeforeHardRet = "breakbeforehardret";

        public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, false, true, false, true, false, true);
            }
        }

        /// <summary>
        /// Replaced only when it is null in CopyData. Otherwise it is cleared and refilled there,
        /// or copied into by UpdateStructureCatalog.
        /// </summary>
        StructureCatalog structureCatalog = new StructureCatalog();

        internal StructureCatalog StructureCatalog
        {
            get { return structureCatalog; }
        }

        public MifConverterConfiguration(): base(true, false)
        {
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            // Base settings are copied even when the source is null or not a MIF configuration.
            // The MIF fields and the catalog are only taken from a MIF source.
            base.CopyData(config);
            if (config == null) return;
            if (!(config is MifConverterConfiguration)) return;

            MifConverterConfiguration c = config as MifConverterConfiguration;
            this.breakBeforeHardReturn = c.breakBeforeHardReturn;
            this.fhio = c.fhio;
            this.importBody = c.importBody;
            this.importIndexMarkers = c.importIndexMarkers;
            this.importMaster = c.importMaster;
            this.importReference = c.importReference;

            if (this.structureCatalog == null)
                this.structureCatalog = new StructureCatalog();
            // Cleared first so that entries present before the copy do not remain. If the source
            // has no catalog, this one ends up empty.
            this.structureCatalog.Clear();
            if (c.structureCatalog != null)
                this.structureCatalog.CopyData(c.structureCatalog);
        }

        public bool ImportBody
        {
            get { return importBody; }
            set { importBody = value; }
        }
        public bool ImportReference
        {
            get { return importReference; }
            set { importReference = value; }
        }
        public bool ImportMaster
        {
            get { return importMaster; }
            set { importMaster = value; }
        }
        public bool BreakBeforeHardReturn
        {
            get { return breakBeforeHardReturn; }
            set { breakBeforeHardReturn = value; }
        }
        public bool ImportIndexMarkers
        {
            get { return importIndexMarkers; }
            set { importIndexMarkers = value; }
        }
        public ForcedHyphenImportOptions ForcedHyphenImportOption
        {
            get { return fhio; }
            set { fhio = value; }
        }

        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                // The root element and filtername must be present and match. Every structural
                // mismatch raises the same InvalidDataException.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (!reader.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (reader.Value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (!reader.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                MifConfigurationVersions mifversion;
                // Any version string other than exactly V1, such as lowercase v1, is rejected.
                switch (reader.Value)
                {
                    case "V1":
                        mifversion = MifConfigurationVersions.V1;
                        break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                switch (mifversion)
                {
                    case MifConfigurationVersions.V1:
                        {
                            #region read v1 configuration
                            // ReadToFollowing only searches forward, so the three settings
                            // elements must appear in this order. Each element is required, but
                            // its attributes are optional, and a missing attribute keeps the
                            // field's current value.
                            if (!reader.ReadToFollowing(Tag_PageImportSettings))
                                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                            // Only the exact string yes turns a flag on; no, Yes or any other
                            // value turns it off.
                            if (reader.MoveToAttribute(Att_ImportBody))
                                importBody = reader.Value == Val_Yes;
                            if (reader.MoveToAttribute(Att_ImportMaster))
                                importMaster = reader.Value == Val_Yes;
                            if (reader.MoveToAttribute(Att_ImportReference))
                                importReference = reader.Value == Val_Yes;

                            if (!reader.ReadToFollowing(Tag_SpecialCharacters))
                                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                            if (reader.MoveToAttribute(Att_ForcedHyphenInportType))
                            {
                                // Accepts the enum member names written by SaveDataContent. An
                                // unknown name throws.
                                switch (reader.Value)
                                {
                                    case "none":
                                        this.fhio = ForcedHyphenImportOptions.none;
                                        break;
                                    case "AsTag":
                                        this.fhio = ForcedHyphenImportOptions.AsTag;
                                        break;
                                    case "AsNormalHyphen":
                                        this.fhio = ForcedHyphenImportOptions.AsNormalHyphen;
                                        break;
                                    default:
                                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                                }
                            }

                            if (!reader.ReadToFollowing(Tag_Miscellaneous))
                                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                            if (reader.MoveToAttribute(Att_ImportIndex))
                                this.importIndexMarkers = reader.Value == Val_Yes;
                            if (reader.MoveToAttribute(Att_BreakBeforeHardRet))
                                this.breakBeforeHardReturn = reader.Value == Val_Yes;
                            #endregion
                            // The embedded default XML filter configuration supplies the tag
                            // definitions. Because it is not a MIF configuration, CopyData takes
                            // only its base settings and keeps the MIF flags just read.
                            XmlFilterConfiguration_v2 defaultitems = new XmlFilterConfiguration_v2();
                            DocumentConverterConfigurationBase defconfig = defaultitems;
                            using (Stream xmlfilterconfigstream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.MIF.xmlfilterconfig.xml"))
                            {
                                defconfig.LoadDataContent(xmlfilterconfigstream);
                            }
                            this.CopyData(defconfig);
                            // The output encoding is set to UTF-16 (Encoding.Unicode) after the
                            // defaults are copied, replacing whatever they held.
                            this.OutputEncodingKey = System.Text.Encoding.Unicode.CodePage;
                            // Tag changes come after CopyData so that they act on the tags just
                            // loaded. For example, ImportBody false marks BodyPage as
                            // non-translated.
                            XmlTag_v2 bodytag = GetTag("BodyPage");
                            bodytag.NonTranslated = !ImportBody;
                            bodytag.Inline = false;

                            XmlTag_v2 refertag = GetTag("ReferencePage");
                            refertag.NonTranslated = !ImportReference;
                            refertag.Inline = false;

                            XmlTag_v2 mastertag = GetTag("MasterPage");
                            mastertag.NonTranslated = !ImportMaster;
                            mastertag.Inline = false;

                            XmlTag_v2 markertag = GetTag("Marker");
                            // Index marker text sits in the Marker tag's IText attribute, and its
                            // translatability follows ImportIndexMarkers.
                            XmlAttribute_v2 attribute = markertag.GetAttribute("IText");
                            attribute.Translatable = ImportIndexMarkers ? AttributeTranslatabilityType.yes : AttributeTranslatabilityType.no;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Written as the version attribute. ToString gives V1, the only value LoadDataContent
        /// accepts.
        /// </summary>
        MifConfigurationVersions CurrentVersion
        {
            get
            {
                return MifConfigurationVersions.V1;
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            // The wrapper keeps the caller's stream open when the writer is disposed.
            using (var ns = new NonClosingStream(stream))
                using (XmlTextWriter x = new XmlTextWriter(ns, System.Text.Encoding.UTF8))
                {
                    x.Formatting = Formatting.Indented;

                    x.WriteStartElement("RentaZoFilterConfiguration");
                    x.WriteAttributeString("filtername", MifConverterConfiguration.Val_FilterName);
                    x.WriteAttributeString(Att_Version, CurrentVersion.ToString());

                    x.WriteStartElement(Tag_PageImportSettings);
                    // Booleans are written as yes or no, matching what LoadDataContent parses
                    // back.
                    x.WriteAttributeString(MifConverterConfiguration.Att_ImportBody, importBody ? MifConverterConfiguration.Val_Yes : MifConverterConfiguration.Val_No);
                    x.WriteAttributeString(MifConverterConfiguration.Att_ImportMaster, importMaster ? MifConverterConfiguration.Val_Yes : MifConverterConfiguration.Val_No);
                    x.WriteAttributeString(MifConverterConfiguration.Att_ImportReference, importReference ? MifConverterConfiguration.Val_Yes : MifConverterConfiguration.Val_No);
                    x.WriteEndElement();

                    x.WriteStartElement(MifConverterConfiguration.Tag_SpecialCharacters);
                    // ToString writes the member name, for example AsNormalHyphen, which the load
                    // switch maps back.
                    x.WriteAttributeString(Att_ForcedHyphenInportType, fhio.ToString());
                    x.WriteEndElement();

                    x.WriteStartElement(MifConverterConfiguration.Tag_Miscellaneous);
                    x.WriteAttributeString(MifConverterConfiguration.Att_ImportIndex, importIndexMarkers ? MifConverterConfiguration.Val_Yes : MifConverterConfiguration.Val_No);
                    x.WriteAttributeString(MifConverterConfiguration.Att_BreakBeforeHardRet, breakBeforeHardReturn ? MifConverterConfiguration.Val_Yes : MifConverterConfiguration.Val_No);
                    x.WriteEndElement();

                    // Closes the root element with an explicit end tag.
                    x.WriteFullEndElement();
                }
        }

        internal void UpdateStructureCatalog(string structureCatalogPath)
        {
            // A missing file leaves the catalog unchanged and raises no error.
            if (!fileSystem.File.Exists(structureCatalogPath))
                return;
            // The cast expects the file to hold a binary-serialized StructureCatalog.
            StructureCatalog catalog = (StructureCatalog)SerializationHelper.DeserializeBinary(typeof(StructureCatalog), structureCatalogPath);
            // Unlike the configuration's CopyData, this does not clear the catalog before copying
            // the loaded one in.
            this.structureCatalog.CopyData(catalog);
        }
    }

}
