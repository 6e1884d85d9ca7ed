/*
 * Holds the PO converter's settings and turns them into an XML resource and back. The constructor
 * fills four default lists. The import mapping sends PO fuzzy/non-fuzzy states to two translation
 * states. The export mapping is built by reflection over TranslationStates. Plural formula and
 * plural comment descriptions are indexed by position. SaveDataContent writes every flag as an
 * attribute of one root element, then the four list sections. LoadDataContent checks the filter
 * name and version and reads these back in the same order. CopyData gives this instance another
 * one's flags and deep copies of its four lists.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.CoreStructures;


namespace RentaZo.DocConverters.POFilter
{
	[Serializable]
	class POConfig : ParagraphBasedConverterConfigBase
    {
        bool segmentUntraslatedContent;
        bool normalizeWhitespace;
        bool generatePluralFormsAccordingToTargetLanguage;
        /// <summary>
        /// The only flag that starts as true. Every attribute is optional in LoadDataContent, so
        /// this default survives a saved file that lacks it.
        /// </summary>
        bool useMsgctxtAsContextID = true;
        bool importExportTraslatorComments;
        bool importObsoleteEntries;
        bool changeObsolete;
        bool mapGettextStatusesOnImport;
        bool mapRentaZoStatusesOnExport;
        bool generatePluralEntries;
        bool assignIndividualIDsToPluralForms;
        /// <summary>
        /// Starts at 0 until set or loaded. On load, int.Parse throws on a value that is not an
        /// integer.
        /// </summary>
        int pluralityCount;
        /// <summary>
        /// Comment text for each plural form index. The constructor seeds it from
        /// pluralityComments, and LoadDataContent replaces it with the saved section.
        /// </summary>
        internal BindingList<PluralFormDescription> PluralityComments = new BindingList<PluralFormDescription>();
        /// <summary>
        /// Formula text for each plural form index. The constructor seeds it from pluralFormulas,
        /// and LoadDataContent replaces it with the saved section.
        /// </summary>
        internal BindingList<PluralFormDescription> PluralFormulas = new BindingList<PluralFormDescription>();

        const string Att_Version = "version";
        const string Att_SegmentUntraslatedContent = "SegmentUntraslatedContent";
        const string Att_NormalizeWhitespace = "NormalizeWhitespace";
        const string Att_GeneratePluralFormsAccordingToTargetLanguage = "GeneratePluralFormsAccordingToTargetLanguage";
        const string Att_UseMsgctxtAsContextID = "UseMsgctxtAsContextID";
        const string Att_ImportExportTraslatorComments = "ImportExportTraslatorComments";
        const string Att_ImportObsoleteEntries = "ImportObsoleteEntries";
        const string Att_ChangeObsolete = "ChangeObsolete";
        const string Att_MapGettextStatusesOnImport = "MapGettextStatusesOnImport";
        const string Att_MapRentaZoStatusesOnExport = "MapRentaZoStatusesOnExport";
        const string Att_GeneratePluralEntries = "GeneratePluralEntries";
        const string Att_AssignIndividualIDsToPluralForms = "AssignIndividualIDsToPluralForms";
        const string Att_PluralityCount = "PluralityCount";
        const string Tag_ImportStatusMappings = "ImportStatusMappings";
        const string Tag_ExportStatusMappings = "ExportStatusMappings";
        /// <summary>
        /// These element names equal the constant names, Tag_ prefix included, so saved files
        /// contain elements such as &lt;Tag_PluralFormulas&gt;.
        /// </summary>
        const string Tag_PluralFormulas = "Tag_PluralFormulas";
        const string Tag_PluralityComments = "Tag_PluralityComments";

        /// <summary>
        /// Default text for plural form indexes 0, 1 and 2, since the constructor pairs entry i
        /// with index i. Read as a C-style expression, the third gives 0 for n = 1. It gives 1 for
        /// n = 3, because 3 % 10 is in 2..4 and 3 % 100 &lt; 10. It gives 2 for n = 12, because 12
        /// % 100 is neither below 10 nor 20 or more.
        /// </summary>
        internal static string[] pluralFormulas = { "plural=(n != 1)", "plural=(n != 1)", "n==1 ? 0 : n%10>=2 && n%10<=4 && (n%100<10 || n%100>=20) ? 1 : 2" };
        /// <summary>
        /// Default comment labels for the same three indexes, paired by position.
        /// </summary>
        internal static string[] pluralityComments = { "Singular", "Plural", "Paucal" };

        /// <summary>
        /// Import mapping from a PO state to a translation state name, saved under
        /// ImportStatusMappings.
        /// </summary>
        internal BindingList<POStateRentaZoStateMapping> PORentaZoStateMapping = new BindingList<POStateRentaZoStateMapping>();
        /// <summary>
        /// Export mapping from each translation state name to a PO state, saved under
        /// ExportStatusMappings.
        /// </summary>
        internal BindingList<POStateRentaZoStateMapping> memoQPOStateMapping = new BindingList<POStateRentaZoStateMapping>();

        public POConfig()
            : base(true, false, false)
        {
            // Default import mapping: fuzzy entries become PartiallyEdited and non-fuzzy ones
            // become Proofread.
            PORentaZoStateMapping.Add(new POStateRentaZoStateMapping() { POState = "fuzzy", RentaZoState = "PartiallyEdited" });
            PORentaZoStateMapping.Add(new POStateRentaZoStateMapping() { POState = "non-fuzzy", RentaZoState = "Proofread" });

            // export status mapping...

            foreach (FieldInfo info in typeof(TranslationStates).GetFields())
            {
                // Only static UInt16 fields of TranslationStates count as states. Each one adds a
                // single export entry keyed by its field name.
                if (info.IsStatic && info.FieldType == typeof(UInt16))
                {
                    string rentaZoName = info.Name;
                    string PoState = "non-fuzzy";
                    // NotStarted, PartiallyEdited and PreTranslated export as fuzzy; every other
                    // state exports as non-fuzzy.
                    if (rentaZoName == "NotStarted" || rentaZoName == "PartiallyEdited" || rentaZoName == "PreTranslated")
                    {
                        PoState = "fuzzy";
                    }
                    else
                    {
                        PoState = "non-fuzzy";
                    }

                    memoQPOStateMapping.Add(new POStateRentaZoStateMapping() { POState = PoState, RentaZoState = rentaZoName });
                }
            }

            // plural form descriptions
            for (int i = 0; i < pluralFormulas.Count(); ++i)
            {
                // PluralForm is the array index, so the defaults are forms 0, 1 and 2.
                PluralFormulas.Add(new PluralFormDescription() { PluralForm = i, Description = pluralFormulas[i] });
            }

            for (int i = 0; i < pluralityComments.Count(); ++i)
            {
                PluralityComments.Add(new PluralFormDescription() { PluralForm = i, Description = pluralityComments[i] });
            }
        }

        /// <summary>
        /// A new ChainingInformation with fixed flags is built on each get; none of the settings
        /// affect it.
        /// </summary>
        public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, false, false, false, true, false, false);
            }
        }

        #region Public Properties

        public bool SegmentUntraslatedContent
        {
            get { return segmentUntraslatedContent; }
            set { segmentUntraslatedContent = value; }
        }

        public bool NormalizeWhitespace
        {
            get { return normalizeWhitespace; }
            set { normalizeWhitespace = value; }
        }

        public bool UseMsgctxtAsContextID
        {
            get { return useMsgctxtAsContextID; }
            set { useMsgctxtAsContextID = value; }
        }

        public bool ImportExportTraslatorComments
        {
            get { return importExportTraslatorComments; }
            set { importExportTraslatorComments = value; }
        }

        public bool ImportObsoleteEntries
        {
            get { return importObsoleteEntries; }
            set { importObsoleteEntries = value; }
        }

        public bool ChangeObsolete
        {
            get { return changeObsolete; }
            set { changeObsolete = value; }
        }

        public bool MapGettextStatusesOnImport
        {
            get { return mapGettextStatusesOnImport; }
            set { mapGettextStatusesOnImport = value; }
        }

        public bool MapRentaZoStatusesOnExport
        {
            get { return mapRentaZoStatusesOnExport; }
            set { mapRentaZoStatusesOnExport = value; }
        }

        public bool GeneratePluralEntries 
        {
            get { return generatePluralEntries; }
            set { generatePluralEntries = value; }
        }

        public bool AssignIndividualIDsToPluralForms 
        {
            get { return assignIndividualIDsToPluralForms; }
            set { assignIndividualIDsToPluralForms = value; }
        }

        public int PluralityCount 
        {
            get { return pluralityCount; }
            set { pluralityCount = value; }
        }

        #endregion

        #region ISavableDocumentConverter Members
        /// <summary>
        /// A null or non-POConfig argument, or this same instance, returns at once and leaves every
        /// setting unchanged.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            POConfig copied = config as POConfig;
            if (copied == null || copied == this)
            {
                return;
            }

            // Base settings are copied first, then this class's flags straight from the other
            // instance's backing fields.
            base.baseCopyData(copied);
            this.segmentUntraslatedContent = copied.segmentUntraslatedContent;
            this.normalizeWhitespace = copied.normalizeWhitespace;
            this.generatePluralFormsAccordingToTargetLanguage = copied.generatePluralFormsAccordingToTargetLanguage;
            this.useMsgctxtAsContextID = copied.useMsgctxtAsContextID;
            this.importExportTraslatorComments = copied.importExportTraslatorComments;
            this.importObsoleteEntries = copied.importObsoleteEntries;
            this.changeObsolete = copied.changeObsolete;
            this.mapGettextStatusesOnImport = copied.mapGettextStatusesOnImport;
            this.mapRentaZoStatusesOnExport = copied.mapRentaZoStatusesOnExport;
            this.generatePluralEntries = copied.generatePluralEntries;
            this.assignIndividualIDsToPluralForms = copied.assignIndividualIDsToPluralForms;
            this.pluralityCount = copied.pluralityCount;

            // Each list is rebuilt from clones of the source items, so later edits to one
            // configuration's items do not reach the other.
            CopyClonableList(PluralFormulas, copied.PluralFormulas);
            CopyClonableList(this.PluralityComments, copied.PluralityComments);
            CopyClonableList(this.memoQPOStateMapping, copied.memoQPOStateMapping);
            CopyClonableList(this.PORentaZoStateMapping, copied.PORentaZoStateMapping);
        }

        /// <summary>
        /// Reads what SaveDataContent writes. Each of the four lists is cleared before its section
        /// is searched for. A section missing from the stream therefore leaves that list empty
        /// rather than at its constructor defaults.
        /// </summary>
        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                // With no resolver, external DTDs and entities are not fetched.
                reader.XmlResolver = null;
                // Whitespace between elements is not reported as nodes; only significant
                // whitespace is.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                // The root element must exist with filtername "PO filter" and a version attribute,
                // or InvalidDataException is thrown.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute("filtername"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                if (reader.Value != "PO filter")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                string cfgVersion = reader.Value;
                // Only "v1" passes. This validation switch and the parsing switch below both need
                // a case for any added version.
                switch (cfgVersion)
                {
                    case "v1":
                        break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                switch (cfgVersion)
                {
                    case "v1":
                        // An absent attribute leaves its property unchanged. bool.Parse accepts
                        // "True" or "False" in any letter case, as SaveDataContent writes them,
                        // and throws FormatException on anything else.
                        if (reader.MoveToAttribute(Att_SegmentUntraslatedContent))
                        {
                            this.SegmentUntraslatedContent = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_NormalizeWhitespace))
                        {
                            this.NormalizeWhitespace = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_UseMsgctxtAsContextID))
                        {
                            this.UseMsgctxtAsContextID = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_ImportExportTraslatorComments))
                {
                            this.ImportExportTraslatorComments = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_ImportObsoleteEntries))
                        {
                            this.ImportObsoleteEntries = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_ChangeObsolete))
                        {
                            this.ChangeObsolete = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_MapGettextStatusesOnImport))
                        {
                            this.MapGettextStatusesOnImport = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_MapRentaZoStatusesOnExport))
                        {
                            this.MapRentaZoStatusesOnExport = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_GeneratePluralEntries))
                        {
                            this.GeneratePluralEntries = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_AssignIndividualIDsToPluralForms))
                        {
                            this.AssignIndividualIDsToPluralForms = bool.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute(Att_PluralityCount))
                        {
                            // Throws FormatException or OverflowException when the value is not an
                            // integer in int range.
                            this.PluralityCount = int.Parse(reader.Value);
                        }

                        // ReadToFollowing only moves forward, so the sections must come in saved
                        // order: import, export, plural formulas, plural comments. If one is
                        // absent, the search runs to the end of the stream. Every later section is
                        // then also not found and stays empty.
                        this.PORentaZoStateMapping.Clear();
                        if (reader.ReadToFollowing(Tag_ImportStatusMappings))
                        {
                            // Reads node by node until this section's end tag or the end of the
                            // stream. Each StateMapping start element is passed, with the reader
                            // on it, to the mapping type's own LoadDataContent.
                            while (!(reader.Name == Tag_ImportStatusMappings && reader.NodeType == XmlNodeType.EndElement))
                            {
                                if (reader.EOF)
                                {
                                    break;
                                }
                                // The end-tag test runs before Read, so the first pass starts from
                                // the section's own start element and moves into its children.
                                reader.Read();

                                if (reader.Name == "StateMapping" && reader.NodeType == XmlNodeType.Element)
                                {
                                    this.PORentaZoStateMapping.Add(POStateRentaZoStateMapping.LoadDataContent(reader));
                                }
                            }
                        }

                        this.memoQPOStateMapping.Clear();
                        // Searched only after the import section, so it must follow it in the
                        // stream.
                        if (reader.ReadToFollowing(Tag_ExportStatusMappings))
                        {
                            while (!(reader.Name == Tag_ExportStatusMappings && reader.NodeType == XmlNodeType.EndElement))
                            {
                                if (reader.EOF)
                                {
                                    break;
                                }
                                reader.Read();

                                if (reader.Name == "StateMapping" && reader.NodeType == XmlNodeType.Element)
                                {
                                    this.memoQPOStateMapping.Add(POStateRentaZoStateMapping.LoadDataContent(reader));
                                }
                            }
                        }

                        this.PluralFormulas.Clear();
                        if (reader.ReadToFollowing(Tag_PluralFormulas))
                        {
                            while (!(reader.Name == Tag_PluralFormulas && reader.NodeType == XmlNodeType.EndElement))
                            {
                                if (reader.EOF)
                                {
                                    break;
                                }
                                reader.Read();

                                // Only PluralFormDescription start elements are taken; any other
                                // node inside the section is passed over.
                                if (reader.Name == PluralFormDescription.Tag_PluralFormDescription && reader.NodeType == XmlNodeType.Element)
                                {
                                    this.PluralFormulas.Add(PluralFormDescription.LoadDataContent(reader));
                                }
                            }
                        }

                        this.PluralityComments.Clear();
                        if (reader.ReadToFollowing(Tag_PluralityComments))
                        {
                            while (!(reader.Name == Tag_PluralityComments && reader.NodeType == XmlNodeType.EndElement))
                            {
                                if (reader.EOF)
                                {
                                    break;
                                }
                                reader.Read();

                                if (reader.Name == PluralFormDescription.Tag_PluralFormDescription && reader.NodeType == XmlNodeType.Element)
                                {
                                    this.PluralityComments.Add(PluralFormDescription.LoadDataContent(reader));
                                }
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Writes the format LoadDataContent expects. One root element carries the filter name,
        /// version "v1" and every flag as an attribute. The four list sections follow in the order
        /// LoadDataContent searches for them. WriteStartDocument is not called, so no XML
        /// declaration is written.
        /// </summary>
        public override void SaveDataContent(Stream stream)
        {
            using (NonClosingStream ncStream = new NonClosingStream(stream))
            {
                using (XmlTextWriter writer = new XmlTextWriter(ncStream, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartElement("RentaZoFilterConfiguration");
                    writer.WriteAttributeString("filtername", "PO filter");
                    writer.WriteAttributeString(Att_Version, "v1");
                    // bool.ToString yields "True" or "False", which bool.Parse reads back on load.
                    writer.WriteAttributeString(Att_SegmentUntraslatedContent, SegmentUntraslatedContent.ToString());
                    writer.WriteAttributeString(Att_NormalizeWhitespace, NormalizeWhitespace.ToString());
                    writer.WriteAttributeString(Att_UseMsgctxtAsContextID, UseMsgctxtAsContextID.ToString());
                    writer.WriteAttributeString(Att_ImportExportTraslatorComments, ImportExportTraslatorComments.ToString());
                    writer.WriteAttributeString(Att_ImportObsoleteEntries, ImportObsoleteEntries.ToString());
                    writer.WriteAttributeString(Att_ChangeObsolete, ChangeObsolete.ToString());
                    writer.WriteAttributeString(Att_MapGettextStatusesOnImport, MapGettextStatusesOnImport.ToString());
                    writer.WriteAttributeString(Att_MapRentaZoStatusesOnExport, MapRentaZoStatusesOnExport.ToString());
                    writer.WriteAttributeString(Att_GeneratePluralEntries, GeneratePluralEntries.ToString());
                    writer.WriteAttributeString(Att_AssignIndividualIDsToPluralForms, AssignIndividualIDsToPluralForms.ToString());
                    writer.WriteAttributeString(Att_PluralityCount, PluralityCount.ToString());
                    // The section element is written even for an empty list, so every section is
                    // present in the saved output.
                    writer.WriteStartElement(Tag_ImportStatusMappings);

                    foreach (POStateRentaZoStateMapping mapping in this.PORentaZoStateMapping)
                    {
                        mapping.SaveDataContent(writer);
                    }

                    // WriteFullEndElement writes an explicit closing tag even when the list is
                    // empty. This gives LoadDataContent the EndElement node its section loop stops
                    // on, which a self-closing tag would not produce.
                    writer.WriteFullEndElement();

                    writer.WriteStartElement(Tag_ExportStatusMappings);

                    foreach (POStateRentaZoStateMapping mapping in this.memoQPOStateMapping)
                    {
                        mapping.SaveDataContent(writer);
                    }

                    writer.WriteFullEndElement();

                    writer.WriteStartElement(Tag_PluralFormulas);

                    foreach (PluralFormDescription pluralform in this.PluralFormulas)
                    {
                        pluralform.SaveDataContent(writer);
                    }

                    writer.WriteFullEndElement();

                    writer.WriteStartElement(Tag_PluralityComments);

                    foreach (PluralFormDescription pData in this.PluralityComments)
                    {
                        pData.SaveDataContent(writer);
                    }

                    writer.WriteFullEndElement();

                    // Closes the root element.
                    writer.WriteFullEndElement();
                }
            }
        }
        #endregion
 
        /// <summary>
        /// Replaces the contents of first with clones of the items in second; second itself is left
        /// as it was.
        /// </summary>
        static void CopyClonableList<T>(BindingList<T> first, BindingList<T> second)
            where T : ICloneable
        {
            // With the same list on both sides, Clear would empty it before the copy loop, so the
            // call returns early.
            if (first == second)
                return;
            first.Clear();
            foreach (T item in second)
            {
                first.Add((T)item.Clone());
            }
        }
	}
}
