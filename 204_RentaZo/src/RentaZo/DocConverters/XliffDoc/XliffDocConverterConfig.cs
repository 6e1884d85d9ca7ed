/*
 * Holds the settings of the XLIFF:doc converter: two import flags, a source file number, and two
 * editable lists that map XLIFF states to RentaZo states on import and RentaZo states to XLIFF
 * states on export. The constructor seeds both lists with defaults. LoadDataContent replaces them
 * from the XML that SaveDataContent writes, and CopyData deep-copies them from another instance.
 * UniteExports merges several exported documents into one target. It streams the first export and
 * swaps in file elements from the others, chosen by the source file number each one recorded in
 * its doc.config.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.Languages;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XliffDoc.Properties;
using System.IO.Abstractions;
#nullable enable

namespace RentaZo.DocConverters.XliffDoc
{
    [Serializable]
    internal class XliffDocConverterConfig : ParagraphBasedConverterConfigBase, IMultiDocConfig
    {


        #region BaseClass overrides
        /// <summary>
        /// Seeds the import list with five XLIFF states. Only "new" tells an empty target
        /// (NotStarted) from a non-empty one (PartiallyEdited); the other four map to one RentaZo
        /// state either way.
        /// </summary>
        public XliffDocConverterConfig()
            : base(true, false, false)
        {
            XliffDocRentaZoStateMapping.Add(new XliffDocStateRentaZoStateMapping() { XliffDocState = "new", RentaZoStateEmpty = "NotStarted", RentaZoStateNonEmpty = "PartiallyEdited" });
            XliffDocRentaZoStateMapping.Add(new XliffDocStateRentaZoStateMapping() { XliffDocState = "translated", RentaZoStateEmpty = "ManuallyConfirmed", RentaZoStateNonEmpty = "ManuallyConfirmed" });
            XliffDocRentaZoStateMapping.Add(new XliffDocStateRentaZoStateMapping() { XliffDocState = "signed-off", RentaZoStateEmpty = "Reviewer1Confirmed", RentaZoStateNonEmpty = "Reviewer1Confirmed" });
            XliffDocRentaZoStateMapping.Add(new XliffDocStateRentaZoStateMapping() { XliffDocState = "final", RentaZoStateEmpty = "Proofread", RentaZoStateNonEmpty = "Proofread" });
            XliffDocRentaZoStateMapping.Add(new XliffDocStateRentaZoStateMapping() { XliffDocState = "needs-review-translation", RentaZoStateEmpty = "Rejected", RentaZoStateNonEmpty = "Rejected" });

			// Builds one export entry per public static UInt16 field of TranslationStates, with
			// the field name as the state, so the list follows whatever states that type declares,
			// in the order GetFields returns them.
			foreach (FieldInfo fi in typeof(RentaZo.CoreStructures.TranslationStates).GetFields())
			{
				if (fi.IsStatic && fi.FieldType == typeof(System.UInt16))
				{
					string state = fi.Name;
					string xliffDocState = "new";
					// Four state names get their own XLIFF state; any other field name falls to
					// "new".
					switch (state)
					{
						case "ManuallyConfirmed":
							xliffDocState = "translated";
							break;
						case "Reviewer1Confirmed":
							xliffDocState = "signed-off";
							break;
						case "Proofread":
							xliffDocState = "final";
							break;
						case "Rejected":
							xliffDocState = "needs-review-translation";
							break;
						default:
							xliffDocState = "new";
							break;
					}

					// The display text is looked up under "POFilter.TranslationStates." plus the
					// field name, e.g. "POFilter.TranslationStates.Proofread".
					rentaZoXliffDocStateMapping.Add(new RentaZoStateXliffDocStateMapping()
					{
						XliffDocState = xliffDocState,
						RentaZoState = state,
						RentaZoStateLocalized = RentaZoResourceManager.Instance.GetString("POFilter.TranslationStates." + state)
					});
				}
			}
        }

		public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, false, false, false, true, false, true);
            }
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            XliffDocConverterConfig? o = config as XliffDocConverterConfig;
            // Anything not of this type, and this object itself, is ignored.
            if (null == o || o == this) return;
            this.baseCopyData(o);

            this.importNoTransUnits = o.importNoTransUnits;
            this.importAsOneDocument = o.importAsOneDocument;
            this.multipleSourceFileNumber= o.multipleSourceFileNumber;
            // Both lists are rebuilt from clones, so later edits to either configuration's entries
            // don't reach the other.
            CopyClonableList(this.rentaZoXliffDocStateMapping, o.rentaZoXliffDocStateMapping);
            CopyClonableList(this.XliffDocRentaZoStateMapping, o.XliffDocRentaZoStateMapping);
        }


        /// <summary>
        /// Throws InvalidDataException unless the first RentaZoFilterConfiguration element carries
        /// filtername "XLIFF:doc filter" and version "v1".
        /// </summary>
        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader xr = new XmlTextReader(stream))
            {
                // Keeps only significant whitespace; with a null resolver, no external DTD or
                // entity is fetched.
                xr.WhitespaceHandling = WhitespaceHandling.Significant;
                xr.XmlResolver = null;
                const string noVersionOrInvalid = "Filter configuration resource data file is corrupt or does not match filter.";

                if (!xr.ReadToFollowing("RentaZoFilterConfiguration")) throw new InvalidDataException(noVersionOrInvalid);
                if (!xr.MoveToAttribute("filtername")) throw new InvalidDataException(noVersionOrInvalid);
                if (xr.Value != "XLIFF:doc filter") throw new InvalidDataException(noVersionOrInvalid);
                if (!xr.MoveToAttribute(Att_Version)) throw new InvalidDataException(noVersionOrInvalid);
                switch (xr.Value)
                {
                    case "v1": // v1
                        break;
                    default:
                        throw new InvalidDataException(noVersionOrInvalid);
                }
                if (xr.Value == "v1")
                {
                    // The three settings are root attributes. bool.Parse accepts the "true" or
                    // "false" that WriteValue produces, and a malformed value throws
                    // FormatException.
                    xr.MoveToAttribute(Att_ImportNoTransUnits);
                    this.importNoTransUnits = bool.Parse(xr.Value);
                    xr.MoveToAttribute(Att_ImportAsOneDocument);
                    this.importAsOneDocument = bool.Parse(xr.Value);
                    xr.MoveToAttribute(Att_MultipleSourceFileNumber);
                    this.multipleSourceFileNumber = int.Parse(xr.Value);
                    // The constructor's defaults are dropped before reading, so a stream without
                    // an ImportStatusMappings section leaves this list empty rather than at its
                    // defaults.
                    this.XliffDocRentaZoStateMapping.Clear();
                    if (xr.ReadToFollowing(Tag_ImportStatusMappings))
                    {
                        // Steps node by node until the section's end tag or the end of input, and
                        // passes each StateMapping start element to the mapping's own loader,
                        // which reads its attributes in place.
                        while (!(xr.Name == Tag_ImportStatusMappings && xr.NodeType == XmlNodeType.EndElement) && !xr.EOF)
                        {
                            xr.Read();
                            if (xr.Name == XliffDocStateRentaZoStateMapping.Tag_StateMapping && xr.NodeType == XmlNodeType.Element)
                                this.XliffDocRentaZoStateMapping.Add(XliffDocStateRentaZoStateMapping.LoadDataContent(xr));
                        }
                    }
                    this.rentaZoXliffDocStateMapping.Clear();
                    // If the import section was missing, the first ReadToFollowing already ran to
                    // the end of input, so this one also fails and the export list stays empty
                    // too.
                    if (xr.ReadToFollowing(Tag_ExportStatusMappings))
                    {
                        while (!(xr.Name == Tag_ExportStatusMappings && xr.NodeType == XmlNodeType.EndElement) && !xr.EOF)
                        {
                            xr.Read();
                            if (xr.Name == RentaZoStateXliffDocStateMapping.Tag_StateMapping && xr.NodeType == XmlNodeType.Element)
                                this.rentaZoXliffDocStateMapping.Add(RentaZoStateXliffDocStateMapping.LoadDataContent(xr));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Writes UTF-8 indented XML: one root element with the filter name, version and three
        /// settings as attributes, followed by the import and export mapping sections.
        /// </summary>
        public override void SaveDataContent(Stream stream)
        {
            using (var nonClosingStream = new NonClosingStream(stream))
            using (var xw = new XmlTextWriter(nonClosingStream, Encoding.UTF8))
            {
                xw.Formatting = Formatting.Indented;
                xw.WriteStartElement("RentaZoFilterConfiguration");
                xw.WriteAttributeString("filtername", "XLIFF:doc filter");
                xw.WriteAttributeString(Att_Version, "v1");
                xw.WriteStartAttribute(Att_ImportNoTransUnits);
                xw.WriteValue(this.importNoTransUnits);
                xw.WriteEndAttribute();
                xw.WriteStartAttribute(Att_ImportAsOneDocument);
                xw.WriteValue(this.importAsOneDocument);
                xw.WriteEndAttribute();
                xw.WriteStartAttribute(Att_MultipleSourceFileNumber);
                xw.WriteValue(this.multipleSourceFileNumber);
                xw.WriteEndAttribute();

                xw.WriteStartElement(Tag_ImportStatusMappings);
                foreach (XliffDocStateRentaZoStateMapping mapping in this.XliffDocRentaZoStateMapping)
                {
                    mapping.SaveDataContent(xw);
                }
                // A full end tag is needed because LoadDataContent's loop stops only on an
                // EndElement node, and a self-closing empty section would not produce one.
                xw.WriteFullEndElement();

                xw.WriteStartElement(Tag_ExportStatusMappings);
                foreach (RentaZoStateXliffDocStateMapping mapping in this.rentaZoXliffDocStateMapping)
                {
                    mapping.SaveDataContent(xw);
                }
                xw.WriteFullEndElement();
                xw.WriteFullEndElement();
            }
        }

        /// <summary>
        /// Replaces first's items with clones of second's. The identity check matters: with the
        /// same list, Clear would empty the source before anything could be copied.
        /// </summary>
        private static void CopyClonableList<T>(BindingList<T> first, BindingList<T> second) where T : ICloneable
        {
            if (first == second)
                return;

            first.Clear();
            foreach (T item in second)
            {
                first.Add((T)item.Clone());
            }
        }
#endregion

        private bool importNoTransUnits = true;
        private bool importAsOneDocument = false;

        /// <summary>
        /// Import list: each entry turns one XLIFF state into a RentaZo state, picked by whether
        /// the target is empty.
        /// </summary>
        internal BindingList<XliffDocStateRentaZoStateMapping> XliffDocRentaZoStateMapping = new BindingList<XliffDocStateRentaZoStateMapping>();
        /// <summary>
        /// Export list: each entry turns one RentaZo state into an XLIFF state and carries its
        /// localized name.
        /// </summary>
        internal BindingList<RentaZoStateXliffDocStateMapping> rentaZoXliffDocStateMapping = new BindingList<RentaZoStateXliffDocStateMapping>();
        /// <summary>
        /// Saved with the configuration and read back from each document's doc.config by
        /// UniteExports to pick which file element of the united export that document supplies.
        /// </summary>
        int multipleSourceFileNumber = 1;

		const string Att_Version = "version";
        const string Att_ImportNoTransUnits = "importnotransunits";
        const string Att_ImportAsOneDocument = "importasonedocument";
        const string Att_MultipleSourceFileNumber = "multiplesourcefilenumber";
        const string Tag_ImportStatusMappings = "ImportStatusMappings";
        const string Tag_ExportStatusMappings = "ExportStatusMappings";


        public bool ImportNoTransUnits
        {
            get { return this.importNoTransUnits; }
            set { this.importNoTransUnits = value; }
        }

        public bool ImportAsOneDocument
        {
            get { return this.importAsOneDocument; }
            set { this.importAsOneDocument = value; }
        }
        public int MultipleSourceFileNumber
        {
            get { return multipleSourceFileNumber; }
            set { multipleSourceFileNumber = value; }
        }

        /// <summary>
        /// With one document, the export is moved onto the target and replaces any existing file.
        /// With more, the first document's export is copied node by node into the target. Each file
        /// element whose position matches a later document's source file number is taken from that
        /// document instead.
        /// </summary>
        public void UniteExports(String targetFilePath, List<ExportUnitBase.Document> files, IProgressContext progressContext)
        {
            if (files.Count == 1)
            {
                if (DocConverterFileSystem.Default.File.Exists(targetFilePath))
                {
                    DocConverterFileSystem.Default.File.Delete(targetFilePath);
                }
                DocConverterFileSystem.Default.File.Move(files[0].ExportPath, targetFilePath);
            }
            else
            {
                bool readAheadDone = false;
                int fileTagNumber = 0;
                int currentFileNumber = 1;
                // Maps each document index from 1 upward to the source file number string from its
                // doc.config; index 0 is the base and is never looked up.
                Dictionary<int, string> allMultipleSourcefileNumbers = getAllMultipleSourcefileNumbers(files);

                using (Stream uiStream = DocConverterFileSystem.Default.File.OpenRead(files[0].ExportPath))
                using (XmlReader xr = XmlReader.Create(uiStream))
                {
                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                    // Fragment conformance skips the writer's document-level checks while nodes
                    // are replayed one at a time.
                    writerSettings.ConformanceLevel = ConformanceLevel.Fragment;
                    using (System.IO.Abstractions.FileSystemStream fileStream = DocConverterFileSystem.Default.File.Create(targetFilePath))
                    using (XmlWriter writer = XmlWriter.Create(fileStream, writerSettings))
                    {
                        while (!xr.EOF)
                        {
                            // WriteNode leaves the reader on the node after the copied element, so
                            // readAheadDone skips the next Read to keep that node from being lost.
                            if (false == readAheadDone)
                                xr.Read();
                            readAheadDone = false;

                            switch (xr.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (xr.LocalName)
                                    {
                                        case "file":
                                            fileTagNumber++;
                                            // Example: if documents 1 and 2 recorded "2" and "3",
                                            // the base keeps its first file element. It takes its
                                            // second from document 1 and its third from document
                                            // 2, each being the file element at that same position
                                            // in that document's export.
                                            if (allMultipleSourcefileNumbers.ContainsValue(fileTagNumber.ToString()))
                                            {
                                                // Takes the first entry found with that number, so
                                                // when several documents record the same number only
                                                // one of them supplies the element.
                                                foreach (var fileKvP in allMultipleSourcefileNumbers)
                                                {
                                                    if (fileKvP.Value == fileTagNumber.ToString())
                                                    {
                                                        currentFileNumber = fileKvP.Key;
                                                        break;
                                                    }
                                                }
                                                writeFileTagFromFile(files[currentFileNumber], writer, fileTagNumber);
                                                // The base's own file element is then skipped up to
                                                // its end tag, which is not copied because the
                                                // replacement was written whole.
                                                xr.Read();
                                                while (xr.NodeType != XmlNodeType.EndElement || xr.LocalName != "file")
                                                    xr.Read();
                                            }
                                            else
                                            {
                                                writer.WriteNode(xr, false);
                                                readAheadDone = true;
                                            }
                                            break;
                                        default:
                                            // Other elements are reopened in the writer with their
                                            // attributes. A self-closing one is closed at once
                                            // because no EndElement node follows it.
                                            writer.WriteStartElement(xr.LocalName, xr.NamespaceURI);
                                            writer.WriteAttributes(xr, false);
                                            if (xr.IsEmptyElement)
                                                writer.WriteEndElement();
                                            break;
                                    }
                                    break;
                                case XmlNodeType.EndElement:
                                    writer.WriteEndElement();
                                    break;
                                case XmlNodeType.Text:
                                    writer.WriteString(xr.Value);
                                    break;
                                case XmlNodeType.SignificantWhitespace:
                                case XmlNodeType.Whitespace:
                                    writer.WriteString(xr.Value);
                                    break;
                                case XmlNodeType.ProcessingInstruction:
                                case XmlNodeType.XmlDeclaration:
                                    writer.WriteProcessingInstruction(xr.Name, xr.Value);
                                    break;
                                case XmlNodeType.Comment:
                                    writer.WriteComment(xr.Value);
                                    break;
                                case XmlNodeType.None:
                                    break;
                                default:
                                    // Any other node type, such as CDATA, aborts the merge.
                                    throw new Exception("Unexpected node type or unexpected closing node.");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the source file number of every document except the first. A value is null when
        /// the doc.config root lacks the attribute and empty when no root is found.
        /// </summary>
        private Dictionary<int, string> getAllMultipleSourcefileNumbers(List<ExportUnitBase.Document> files)
        {
            Dictionary<int, string> allMultipleSourcefileNumbers = new Dictionary<int, string>();
            for (int fileNumber = 1; fileNumber < files.Count; fileNumber++)
            {
                string fileMultipleSourceFileNumber = this.getFileMultipleSourcefileNumber(files[fileNumber]);
                allMultipleSourcefileNumbers.Add(fileNumber, fileMultipleSourceFileNumber);
            }
            return allMultipleSourcefileNumbers;
        }

        /// <summary>
        /// Scans doc.config in the document's skeleton directory up to the first node named
        /// RentaZoFilterConfiguration. It returns that node's multiplesourcefilenumber attribute,
        /// the one SaveDataContent writes.
        /// </summary>
        private string getFileMultipleSourcefileNumber(ExportUnitBase.Document file)
        {
            string fileMultipleSourceFileNumber = string.Empty;
            using (Stream fileStream = DocConverterFileSystem.Default.File.OpenRead(Path.Combine(file.SkeletonStorageDir, "doc.config")))
            using (XmlReader xr = XmlReader.Create(fileStream))
            {
                while (!xr.EOF)
                {
                    xr.Read();
                    if (xr.LocalName == "RentaZoFilterConfiguration")
                    {
                        fileMultipleSourceFileNumber = xr.GetAttribute(Att_MultipleSourceFileNumber);
                        return fileMultipleSourceFileNumber;
                    }
                }
            }

            return fileMultipleSourceFileNumber;
        }

        /// <summary>
        /// Copies the fileTagNumber-th file element of the document's export, counted from 1, into
        /// the united writer. Earlier file elements are skipped to their end tags, and if the
        /// export has fewer file elements, nothing is written.
        /// </summary>
        private void writeFileTagFromFile(ExportUnitBase.Document file, XmlWriter unitedFile, int fileTagNumber)
        {
            int currentTimeFileTagNumber = 0;

            using (Stream currentFileStream = DocConverterFileSystem.Default.File.OpenRead(file.ExportPath))
            using (XmlReader xr = XmlReader.Create(currentFileStream))
            {
                while (!xr.EOF)
                {
                    xr.Read();
                    if (xr.LocalName == "file")
                    {
                        currentTimeFileTagNumber++;
                        if (currentTimeFileTagNumber == fileTagNumber)
                        {
                            unitedFile.WriteNode(xr, false);
                            break;
                        }
                        else
                        {
                            xr.Read();
                            while (xr.NodeType != XmlNodeType.EndElement || xr.LocalName != "file")
                                xr.Read();
                        }
                    }
                }
            }
        }
    }
}
