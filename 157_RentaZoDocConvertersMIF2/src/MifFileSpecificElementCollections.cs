using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.MIF2
{  
    /// <summary>
    /// Sub-class holding all the element collections that are different for each mif file that is imported or exported.
    /// </summary>
    public class MifElementStore
    {
        #region Private Members
        private readonly IFileSystem fileSystem;
        private int generatedId;
        private string detectedEncodingCodePage;

        private const string AdditionalImportInformationElement = "additionalimportinformation";
        private const string DetectedEncodingElement = "detectedencoding";
        private const string ValueAttribute = "val";

        #endregion

        #region Constructors
        public MifElementStore()
        {
            fileSystem = DocConverterFileSystem.Default;
        }
        #endregion

        #region Public Members

        public List<MifElement> ConditionalStatementCollection = new List<MifElement>();
        public List<MifCondition> ConditionCollection = new List<MifCondition>();
        public List<ConditionEntity> ConditionEntities = new List<ConditionEntity>();
        public List<MifElementDef> ElementDefCollection = new List<MifElementDef>();
        public Dictionary<int, MifFont> FontCollection = new Dictionary<int, MifFont>();
        public List<MifFrame> FrameCollection = new List<MifFrame>();

        public Dictionary<string, IndexEntry> IndexEntryCollection = new Dictionary<string, IndexEntry>();
        public MifBoolCond ActiveBoolCondExpression;
        public List<MifMarker> MarkerCollection = new List<MifMarker>();
        public List<MifMath> MathCollection = new List<MifMath>();

        public List<MifPage> PageCollection = new List<MifPage>();
        public List<MifPara> ParaCollection = new List<MifPara>();
        public List<MifPgf> PgfCollection = new List<MifPgf>();
        public List<MifTextLine> TextLineCollection = new List<MifTextLine>();
        public List<MifVariableFormat> VariableCollection = new List<MifVariableFormat>();
        public List<MifXRefFormat> XRefCollection = new List<MifXRefFormat>();

        public int GeneratedId
        {
            get
            {
                // The current value is returned and then incremented, so every read of this
                // property uses up one id. Three reads give 0, 1 and 2. Reading it just to inspect
                // it changes the next id handed out.
                return generatedId++;
            }
        }

        private List<SectionOrigin> sectionOrigins = new List<SectionOrigin>();

        public Encoding EncodingForImport
        {
            get
            {
                // Convert.ToInt32 throws for a code page string that is not numeric. Null or empty
                // means no encoding was detected, and the property returns null.
                if (!string.IsNullOrEmpty(detectedEncodingCodePage))
                    return Encoding.GetEncoding(Convert.ToInt32(detectedEncodingCodePage));
                return null;
            }
        }

        public Encoding EncodingForExport
        {
            get
            {
                // Same rule as EncodingForImport: null when no code page was detected or restored.
                if (!string.IsNullOrEmpty(detectedEncodingCodePage))
                    return Encoding.GetEncoding(Convert.ToInt32(detectedEncodingCodePage));
                return null;
            }
        }
        #endregion

        #region Delegates 

        /// <summary>
        /// Delegate used to read elements from xml.
        /// </summary>
        /// <typeparam name="ElementType">the type of MifElement to read</typeparam>
        /// <param name="reader">the XmlReader to use</param>
        /// <param name="collection">the collection we are filling</param>
        private delegate void ReadElementDelegate<ElementType>(XmlReader reader, List<ElementType> collection);

        /// <summary>
        /// Set once index entries have been loaded from the zip package, so the plain XML copy is
        /// skipped later.
        /// </summary>
        public bool IndexEntryCollectionReadFromPackage;

        #endregion

        #region SectionOrigin Methods
        /// <summary>
        /// Add a new section origin to the list of origins.
        /// The section origin is added to the list of origins if and only if its SectionNumber
        /// equals to the size of the already added SectionOrigins plus one. Otherwise an exception
        /// is thrown.
        /// </summary>
        /// <param name="sectionOrigin">the origin that we want to add</param>
        public void AddSectionOrigin(SectionOrigin sectionOrigin)
        {
            // Section numbers are 1-based and must be consecutive. With two origins stored, only
            // SectionNumber 3 is accepted, and a duplicate or a gap throws.
            if (sectionOrigin.SectionNumber != sectionOrigins.Count() + 1)
                throw new Exception("The inserted section's sectionNumber is incorrect");
            sectionOrigins.Add(sectionOrigin);
        }

        /// <summary>
        /// Returns those section origins whose GUID is same as given.
        /// </summary>
        /// <param name="guid">the GUID we want the origins' to equal this Guid</param>
        /// <returns>the IEnumerable consisting of SectionOrigins with same guid</returns>
        public IEnumerable<SectionOrigin> GetSectionOrigins(Guid guid)
        {
            // The query runs lazily over the live list, so origins added later show up when the
            // result is enumerated.
            return sectionOrigins.Where(x => x.OriginGuid == guid);
        }

        /// <summary>
        /// Returns those section origins whose source correnponds the given TextSourceType(s).  
        /// </summary>
        /// <param name="sourceType">the origin must be of this type</param>
        /// <param name="sourceType2">second type to look for, optional</param>
        /// <returns>the IEnumerable consisting of SectionOrigins of same source</returns>
        public IEnumerable<SectionOrigin> GetSectionOrigins(TextSourceType sourceType, TextSourceType sourceType2 = TextSourceType.Undefined)
        {
            // Undefined as the second type means that only the first type is matched.
            if (sourceType2 == TextSourceType.Undefined)
                return sectionOrigins.Where(x => x.Origin == sourceType);
            else
                return sectionOrigins.Where(x => x.Origin == sourceType || x.Origin == sourceType2);
        }
        #endregion

        #region Serialize

        /// <summary>
        /// Serialize the important properties the converter has acquired during the import/export process.
        /// Especially, we need to run the code: Only the
        /// first time if the source or target document <see cref="MifActiveProject.ImportMultipageTable"/>, 
        /// and/or <see cref="MifActiveProject.ImportTextFlows"/>, and/or <see cref="MifActiveProject.ImportMarkers"/>.
        /// </summary>
        /// <param name="serializationDirectory">the path that it will be saved at</param>
        public void SerializeCurrentState(string serializationDirectory)
        {
            // Each collection goes to its own file, named after its root element.
            // DeserializeCurrentState reads the same file names back.
            serializeCollection(ConditionalStatementCollection, Path.Combine(serializationDirectory, "SerializedConditionalStatements"), "SerializedConditionalStatements");
            serializeCollection(ConditionEntities, Path.Combine(serializationDirectory, "SerializedConditionEntities"), "SerializedConditionEntities");
            serializeCollection(ConditionCollection, Path.Combine(serializationDirectory, "SerializedConditions"), "SerializedConditions");
            serializeCollection(ElementDefCollection, Path.Combine(serializationDirectory, "SerializedElementDefs"), "SerializedElementDefs");
            serializeCollection(FontCollection.Values, Path.Combine(serializationDirectory, "SerializedFonts"), "SerializedFonts");
            serializeCollection(FrameCollection, Path.Combine(serializationDirectory, "SerializedFrames"), "SerializedFrames");
            serializeCollection(MarkerCollection, Path.Combine(serializationDirectory, "SerializedMarkerCollection"), "SerializedMarkerCollection");
            serializeIndexEntries(Path.Combine(serializationDirectory, "SerializedMarkerIndexes"));
            serializeCollection(MathCollection, Path.Combine(serializationDirectory, "SerializedMathCollection"), "SerializedMathCollection");

            serializeCollection(PageCollection, Path.Combine(serializationDirectory, "SerializedPages"), "SerializedPages");
            serializeCollection(ParaCollection, Path.Combine(serializationDirectory, "SerializedParas"), "SerializedParas");
            serializeCollection(PgfCollection, Path.Combine(serializationDirectory, "SerializedPgfs"), "SerializedPgfs");
            serializeCollection(sectionOrigins, Path.Combine(serializationDirectory, "SerializedSectionOrigins"), "SerializedSectionOrigins");
            serializeCollection(TextLineCollection, Path.Combine(serializationDirectory, "SerializedTextLines"), "SerializedTextLines");
            serializeCollection(VariableCollection, Path.Combine(serializationDirectory, "SerializedVariableFormats"), "SerializedVariableFormats");
            serializeCollection(XRefCollection, Path.Combine(serializationDirectory, "SerializedXRefFormats"), "SerializedXRefFormats");
        }

        /// <summary>
        /// Serialize the index entries to the xml file.
        /// </summary>
        /// <param name="serializationPath">the path that it will be saved at</param>
        private void serializeIndexEntries(string serializationPath)
        {
            // Only each entry's Definition is stored under its key. Other IndexEntry state is not
            // kept in this file, and on reading it back AlreadyImported is reset to false.
            var indexEntries = new List<XmlSerializableKeyValuePair<string, string>>();
            foreach (string key in IndexEntryCollection.Keys)
                indexEntries.Add(new XmlSerializableKeyValuePair<string, string>() { Key = key, Value = IndexEntryCollection[key].Definition});
            using (var serializationStream = fileSystem.File.Create(serializationPath))
            {
                using (var writer = new XmlTextWriter(serializationStream, null))
                {
                    var serializer = new XmlSerializer(typeof(List<XmlSerializableKeyValuePair<string, string>>));
                    serializer.Serialize(writer, indexEntries);
                }
            }
        }

        /// <summary>
        /// Serializes the given collection into an Xml file. Only one kind of MifElement can be contained in a collection. 
        /// </summary>
        /// <typeparam name="ElementType">the type of the elements</typeparam>
        /// <param name="elemColl">the collection we are serializing</param>
        /// <param name="serializationPath">the path where its Xml representation shall be saved</param>
        /// <param name="collectionName">the name of the xml element that stores the collection</param>
        private void serializeCollection<ElementType>(IEnumerable<ElementType> elemColl, string serializationPath, string collectionName) where ElementType : IMifSerializable
        {
            using (var serializationStream = fileSystem.File.Create(serializationPath))
            {
                using (var writer = new XmlTextWriter(serializationStream, null))
                {
                    // The root element wraps the items, and each item writes its own XML through
                    // IMifSerializable.WriteToXml. An empty collection gives an empty root
                    // element.
                    writer.WriteStartElement(collectionName);
                    foreach (var elem in elemColl)
                        elem.WriteToXml(writer);
                    writer.WriteEndElement();
                }
            }
        }
        #endregion  

        #region Deserialize

        /// <summary>
        /// Deserialize the serialized state of this converter. For more information see
        /// <see cref="SerializeCurrentState "/>.
        /// </summary>
        /// <param name="serializationDirectory">the path that the serialized xml data is saved at</param>
        public void DeserializeCurrentState(string serializationDirectory)
        {
            // Order matters here. Each ElementDef, Pgf, VariableFormat and XRefFormat read takes
            // the next GeneratedId, in that sequence, so reordering these calls changes which ids
            // each element gets.
            deserializeFromXml(ref this.ConditionalStatementCollection, Path.Combine(serializationDirectory, "SerializedConditionalStatements"), "Conditional",
                                    (XmlReader reader, List<MifElement> condStatColl) => addSerializedMifElementToCollection(reader, condStatColl as List<MifElement>));
            deserializeFromXml(ref this.ConditionEntities, Path.Combine(serializationDirectory, "SerializedConditionEntities"), "ConditionEntity",
                                    (XmlReader reader, List<ConditionEntity> condEntityColl) => addSerializedConditionEntityToCollection(reader, condEntityColl as List<ConditionEntity>));
            deserializeFromXml(ref this.ConditionCollection, Path.Combine(serializationDirectory, "SerializedConditions"), "Condition",
                                    (XmlReader reader, List<MifCondition> condColl) => addSerializedConditionToCollection(reader, condColl as List<MifCondition>));
            deserializeFromXml(ref this.ElementDefCollection, Path.Combine(serializationDirectory, "SerializedElementDefs"), "ElementDef",
                                    (XmlReader reader, List<MifElementDef> elDefColl) => addSerializedElementDefToCollection(reader, elDefColl as List<MifElementDef>));
            // The SerializedFonts file must exist, because this call opens it without checking.
            // Collections read through deserializeFromXml are skipped quietly when their file is
            // missing.
            deserializeFontsFromXml(ref this.FontCollection, Path.Combine(serializationDirectory, "SerializedFonts"));
            deserializeFromXml(ref this.FrameCollection, Path.Combine(serializationDirectory, "SerializedFrames"), "Frame",
                                    (XmlReader reader, List<MifFrame> frameColl) => addSerializedFrameToCollection(reader, frameColl as List<MifFrame>));
            // index entries
            if (!IndexEntryCollectionReadFromPackage)
                deserializeIndexEntriesFromXml(serializationDirectory);
            // Markers are read after the index entries because MifMarker.ReadElement is given
            // IndexEntryCollection, so the entries have to be in place first.
            deserializeFromXml(ref this.MarkerCollection, Path.Combine(serializationDirectory, "SerializedMarkerCollection"), "Marker",
                                    (XmlReader reader, List<MifMarker> markerColl) => addSerializedMarkerToCollection(reader, markerColl as List<MifMarker>));
            deserializeFromXml(ref this.MathCollection, Path.Combine(serializationDirectory, "SerializedMathCollection"), "Math",
                                    (XmlReader reader, List<MifMath> mathColl) => addSerializedMathToCollection(reader, mathColl as List<MifMath>));

            deserializeFromXml(ref this.PageCollection, Path.Combine(serializationDirectory, "SerializedPages"), "Page",
                                    (XmlReader reader, List<MifPage> pageColl) => addSerializedPageToCollection(reader, pageColl as List<MifPage>));
            deserializeFromXml(ref this.ParaCollection, Path.Combine(serializationDirectory, "SerializedParas"), "Para",
                                    (XmlReader reader, List<MifPara> paraColl) => addSerializedParaToCollection(reader, paraColl as List<MifPara>));
            deserializeFromXml(ref this.PgfCollection, Path.Combine(serializationDirectory, "SerializedPgfs"), "Pgf",
                                    (XmlReader reader, List<MifPgf> pgfColl) => addSerializedPgfToCollection(reader, pgfColl as List<MifPgf>));
            deserializeFromXml(ref this.sectionOrigins, Path.Combine(serializationDirectory, "SerializedSectionOrigins"), "SectionOrigin",
                                    (XmlReader reader, List<SectionOrigin> secOrigColl) => addSerializedSectionOriginsToCollection(reader, secOrigColl as List<SectionOrigin>));
            deserializeFromXml(ref this.TextLineCollection, Path.Combine(serializationDirectory, "SerializedTextLines"), "TextLine",
                                    (XmlReader reader, List<MifTextLine> tlColl) => addSerializedTextLineToCollection(reader, tlColl as List<MifTextLine>));
            deserializeFromXml(ref this.VariableCollection, Path.Combine(serializationDirectory, "SerializedVariableFormats"), "VariableFormat",
                                    (XmlReader reader, List<MifVariableFormat> varColl) => addSerializedVariableToCollection(reader, varColl as List<MifVariableFormat>));
            deserializeFromXml(ref this.XRefCollection, Path.Combine(serializationDirectory, "SerializedXRefFormats"), "XRefFormat",
                                    (XmlReader reader, List<MifXRefFormat> xrefFormatColl) => addSerializedXRefToCollection(reader, xrefFormatColl as List<MifXRefFormat>));
        }

        private void deserializeIndexEntriesFromXml(string serializationDirectory)
        {
            string pathIndexEntries = Path.Combine(serializationDirectory, "SerializedMarkerIndexes");
            var indexEntries = new List<XmlSerializableKeyValuePair<string, string>>();
            // The SerializedMarkerIndexes file must exist, because it is opened without checking.
            using (var fileStream = fileSystem.File.OpenRead(pathIndexEntries))
            {
                using (var reader = new XmlTextReader(fileStream))
                {
                    var serializer = new XmlSerializer(typeof(List<XmlSerializableKeyValuePair<string,string>>));
                    indexEntries = serializer.Deserialize(reader) as List<XmlSerializableKeyValuePair<string, string>>;
                }
            }

            foreach (XmlSerializableKeyValuePair<string, string> pair in indexEntries)
            {
                // Keys already in the collection are kept as they are, and only new keys are
                // added.
                if (!IndexEntryCollection.ContainsKey(pair.Key))
                    IndexEntryCollection.Add(pair.Key, new IndexEntry() { Definition = String.IsNullOrEmpty(pair.Value) ? pair.Key : pair.Value, AlreadyImported = false });
            }
        }

        /// <summary>
        /// Fonts are written in a special XML representation.
        /// This deserializaion allows us to reconstruct existing MifFonts from fonts serialized earlier,
        /// thus speeding up the processing of document with multi-page tables.
        /// </summary>
        /// <param name="dict">the font collection that is replaced and filled</param>
        /// <param name="serializedCollectionPath">the path of the file where the serialized fonts reside</param>
        private void deserializeFontsFromXml(ref Dictionary<int, MifFont> dict, string serializedCollectionPath)
        {
            // dict is passed by ref as this.FontCollection, so the new dictionary becomes
            // FontCollection. The FontCollection calls below therefore fill this fresh instance.
            dict = new Dictionary<int, MifFont>();
            using (var fileStream = fileSystem.File.OpenRead(serializedCollectionPath))
            {
                using (var combiReader = new XmlTextReader(fileStream))
                {
                    while (combiReader.Read())
                    {
                        if (combiReader.NodeType == XmlNodeType.Element && combiReader.Name == "Font")
                        {
                            var temp = combiReader.ReadSubtree();
                            temp.Read();
                            // -1 is passed as the second argument, and the collection built so far
                            // is passed in too.
                            var newElem = MifFont.ReadElement(temp, -1, FontCollection);
                            // A FontId that is already present keeps its first font, and later
                            // duplicates are dropped.
                            if (!FontCollection.Keys.Contains(newElem.FontId))
                                FontCollection.Add(newElem.FontId, newElem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes a collection of MifElements from an XML file.
        /// </summary>
        /// <typeparam name="ElementType">the type of the elements we want to read from xml</typeparam>
        /// <param name="collection">the collection we want to store the deserialized elements</param>
        /// <param name="serializedCollectionPath">the path of the file where the serialized collection resides</param>
        /// <param name="elementName">the xml element that the individual serialized elements are stored at</param>
        /// <param name="dlgReader">the delegate that can read a given element from xml</param>
        private void deserializeFromXml<ElementType>(ref List<ElementType> collection, string serializedCollectionPath, string elementName, ReadElementDelegate<ElementType> dlgReader)
        {
            // A missing file leaves the existing collection untouched. The collection is replaced
            // with an empty list only when the file exists.
            if (!fileSystem.File.Exists(serializedCollectionPath))
                return;
            collection = new List<ElementType>();
            using (var fileStream = fileSystem.File.OpenRead(serializedCollectionPath))
            {
                using (var combiReader = new XmlTextReader(fileStream))
                {
                    while (combiReader.Read())
                    {
                        if (combiReader.NodeType == XmlNodeType.Element && combiReader.Name == elementName)
                        {
                            // ReadSubtree limits the delegate to the current element. The extra
                            // Read moves that subtree reader onto the element's start tag before
                            // the delegate reads it.
                            var temp = combiReader.ReadSubtree();
                            temp.Read();
                            dlgReader(temp, collection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// reads a given element from XML that has IndexEntry member.
        /// </summary>
        /// <typeparam name="mifElem">the type of the IndexEntryMifElement</typeparam>
        /// <param name="reader">the neccessary XmlReader</param>
        /// <param name="mifElemColl">the collection we are filling</param>
        private void addSerializedMifElementToCollection<mifElem>(XmlReader reader, List<mifElem> mifElemColl) where mifElem : MifElement
        {
            var elem = MifElement.ReadElement(reader, null, null, null, null) as mifElem;
            mifElemColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from Xml that ahs IndexEntryMifElement member.
        /// </summary>
        /// <typeparam name="condEntity">the type of the condEntity</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="condEntityColl">the collection we are filling</param>
        private void addSerializedConditionEntityToCollection<condEntity>(XmlReader reader, List<condEntity> condEntityColl) where condEntity : ConditionEntity
        {
            ConditionEntity ce = new ConditionEntity(reader);
            var elem = ce as condEntity;
            condEntityColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifCondition member.
        /// </summary>
        /// <typeparam name="condition">the type of the condition</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="condColl">the collection we are filling</param>
        private void addSerializedConditionToCollection<condition>(XmlReader reader, List<condition> condColl) where condition : MifCondition
        {
            var elem = MifCondition.ReadElement(reader) as condition;
            condColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has an ElementDef member.
        /// </summary>
        /// <typeparam name="elDef">the type of the element definition</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="elDefColl">the collection we are filling</param>
        private void addSerializedElementDefToCollection<elDef>(XmlReader reader, List<elDef> elDefColl) where elDef : MifElementDef
        {
            var elem = MifElementDef.ReadElement(reader, this.GeneratedId) as elDef;
            elDefColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifFrame member.
        /// </summary>
        /// <typeparam name="frame">the type of the frame</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="frameColl">the collection we are filling</param>
        private void addSerializedFrameToCollection<frame>(XmlReader reader, List<frame> frameColl) where frame : MifFrame
        {
            var elem = MifFrame.ReadElement(reader) as frame;
            frameColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifMarker member.
        /// </summary>
        /// <typeparam name="marker">the type of the marker</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="markerColl">the collection we are filling</param>
        private void addSerializedMarkerToCollection<marker>(XmlReader reader, List<marker> markerColl) where marker : MifMarker
        {
            var elem = MifMarker.ReadElement(reader, this.IndexEntryCollection) as marker;
            markerColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from Xml that has MifMath member.
        /// </summary>
        /// <typeparam name="math">the type of the math</typeparam>
        /// <param name="reader">the neccessary XmlReader</param>
        /// <param name="mathColl">the collection we are filling</param>
        private void addSerializedMathToCollection<math>(XmlReader reader, List<math> mathColl) where math : MifMath
        {
            var elem = MifMath.ReadElement(reader, null, null, null) as math;
            mathColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifPage member.
        /// </summary>
        /// <typeparam name="page">the type of the page</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="pageColl">the collection we are filling</param>
        private void addSerializedPageToCollection<page>(XmlReader reader, List<page> pageColl) where page : MifPage
        {
            var elem = MifPage.ReadElement(reader) as page;
            pageColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifPara member.
        /// </summary>
        /// <typeparam name="para">the type of the paragraph</typeparam>
        /// <param name="reader">the neccessary XmlReader</param>
        /// <param name="paraColl">the collection we are filling</param>
        private void addSerializedParaToCollection<para>(XmlReader reader, List<para> paraColl) where para : MifPara
        {
            var elem = MifPara.ReadElement(reader, null, null, null) as para;
            paraColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifPgf member.
        /// </summary>
        /// <typeparam name="pgf">the type of the paragraph format</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="pgfColl">the collection we are filling</param>
        private void addSerializedPgfToCollection<pgf>(XmlReader reader, List<pgf> pgfColl) where pgf : MifPgf
        {
            var elem = MifPgf.ReadElement(reader, this.GeneratedId) as pgf;
            pgfColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifTextLine member.
        /// </summary>
        /// <typeparam name="textLine">the type of the text line</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="tlColl">the collection we are filling</param>
        private void addSerializedTextLineToCollection<textLine>(XmlReader reader, List<textLine> tlColl) where textLine : MifTextLine
        {
            var elem = MifTextLine.ReadElement(reader, null, null, null) as textLine;
            tlColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XML that has a MifVariableFormat member.
        /// </summary>
        /// <typeparam name="varFormat">the type of the variable format</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="varColl">the collection we are filling</param>
        private void addSerializedVariableToCollection<varFormat>(XmlReader reader, List<varFormat> varColl) where varFormat : MifVariableFormat
        {
            var elem = MifVariableFormat.ReadElement(reader, this.GeneratedId) as varFormat;
            varColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from XmlThat has a MifXRefFormat member.
        /// </summary>
        /// <typeparam name="xrf">the type of the cross reference format</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="xrefColl">the collection we are filling</param>
        private void addSerializedXRefToCollection<xrf>(XmlReader reader, List<xrf> xrefColl) where xrf : MifXRefFormat
        {
            var elem = MifXRefFormat.ReadElement(reader, this.GeneratedId) as xrf;
            xrefColl.Add(elem);
        }

        /// <summary>
        /// reads a given element from Xml that has a SectionOrigin member.
        /// </summary>
        /// <typeparam name="secOrig">the type of the origin</typeparam>
        /// <param name="reader">the necessary XmlReader</param>
        /// <param name="secOrigColl">the collection we are filling<</param>
        private void addSerializedSectionOriginsToCollection<secOrig>(XmlReader reader, List<secOrig> secOrigColl) where secOrig : SectionOrigin
        {
            SectionOrigin secOrig2 = new SectionOrigin(reader);
            secOrigColl.Add(secOrig2 as secOrig);
        }

        #endregion

        #region Additional Import Information

        /// <summary>
        /// Serialize the additional import information
        /// </summary>
        /// <param name="serializationDirectory">the path that it will be saved at</param>
        public void SerializeAdditionalInformation(string serializationDirectory)
        {
            string tempFolder = null;
            using (TempPathHelper.GetTempFolderForScope(out tempFolder))
            {
                serializeAdditionalInformationForIndexEntries(Path.Combine(tempFolder, "SerializedMarkerIndexes.xml"));
                serializeAdditionalImportInformation(Path.Combine(tempFolder, "SerializedAdditionalImportInformation.xml"));

                // The temp folder only holds the two XML files written above, and the folder is
                // removed when the scope ends, so the zip has to be created inside this using
                // block.
                ZipIOHelper.CompressDirectory(tempFolder, Path.Combine(serializationDirectory, "SerializedMifElementStore.zip"));
            }
        }

        private void serializeAdditionalInformationForIndexEntries(string filePath)
        {
            using (var serializationStream = fileSystem.File.Create(filePath))
            {
                using (var writer = new XmlTextWriter(serializationStream, null))
                {
                    writer.WriteStartDocument();
                    IndexEntry.WriteIndexEntryCollectionToXmlTextWriter(this.IndexEntryCollection, writer);
                    writer.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Deserialize the additional import information
        /// </summary>
        /// <param name="serializationDirectory">the path that the serialized xml data is saved at</param>
        public void DeserializeAdditionalInformation(string serializationDirectory)
        {
            var packagename = Path.Combine(serializationDirectory, "SerializedMifElementStore.zip");
            if (fileSystem.File.Exists(packagename))
            {
                string unpackPath = Path.Combine(serializationDirectory, "SerializedMifElementStore.zip");


                string tempFolder = null;
                using (TempPathHelper.GetTempFolderForScope(out tempFolder))
                {
                    // The package is unpacked into a scoped temp folder, and both readers must run
                    // before that folder goes away.
                    ZipIOHelper.ExtractFile(unpackPath, tempFolder);
                    deserializeIndexEntriesFromPackage(serializationDirectory, tempFolder);
                    deserializeAdditionalImportInformation(serializationDirectory, tempFolder);
                }
            }
        }

        private void deserializeIndexEntriesFromPackage(string serializationDirectory, string tmpFolderPath)
        {
            string pathIndexEntries = Path.Combine(tmpFolderPath, "SerializedMarkerIndexes.xml");
            if (!fileSystem.File.Exists(pathIndexEntries))
                return;
            // The flag is set as soon as the package file is found, before parsing.
            // DeserializeCurrentState then skips the plain XML index file.
            this.IndexEntryCollectionReadFromPackage = true;

            using (var fileStream = fileSystem.File.OpenRead(pathIndexEntries))
            {
                using (var reader = new StreamReader(fileStream))
                {
                    using (var xmlReader = new XmlTextReader(reader))
                    {
                        while (!xmlReader.EOF)
                        {
                            xmlReader.Read();
                            switch (xmlReader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (xmlReader.LocalName)
                                    {
                                        case "indexEntryCollection":
                                            // This replaces the whole collection rather than
                                            // merging into it.
                                            this.IndexEntryCollection = IndexEntry.ReadIndexEntryCollectionFromXmlTextReader(xmlReader);
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private void serializeAdditionalImportInformation(string filePath)
        {
            using (var serializationStream = fileSystem.File.Create(filePath))
            {
                using (var writer = new XmlTextWriter(serializationStream, null))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(AdditionalImportInformationElement);

                    serializeDetectedEncoding(writer);

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }

        private void serializeDetectedEncoding(XmlTextWriter writer)
        {
            writer.WriteStartElement(DetectedEncodingElement);
            // A null code page is written as an empty attribute. On reading it back the value is
            // empty, and both encoding properties then return null.
            writer.WriteAttributeString(ValueAttribute, String.IsNullOrEmpty(detectedEncodingCodePage) ? String.Empty : detectedEncodingCodePage);
            writer.WriteEndElement();
        }

        private void deserializeAdditionalImportInformation(string serializationDirectory, string tmpFolderPath)
        {
            string pathAdditionalImportInformation = Path.Combine(tmpFolderPath, "SerializedAdditionalImportInformation.xml");
            if (!fileSystem.File.Exists(pathAdditionalImportInformation))
                return;

            using (var fileStream = fileSystem.File.OpenRead(pathAdditionalImportInformation))
            {
                using (var xmlReader = new XmlTextReader(fileStream))
                {
                    while (!xmlReader.EOF)
                    {
                        xmlReader.Read();
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (xmlReader.LocalName)
                                {
                                    case AdditionalImportInformationElement:
                                        this.deserializeAdditionalImportInformationElement(xmlReader);
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
        }

        private void deserializeAdditionalImportInformationElement(XmlTextReader reader)
        {
            if (reader.LocalName != AdditionalImportInformationElement && reader.NodeType != XmlNodeType.Element)
                throw new Exception("Not an additional import information element!");

            // Reading stops at this element's end tag or at the end of the file.
            while (!reader.EOF && (reader.NodeType != XmlNodeType.EndElement || !(reader.LocalName == AdditionalImportInformationElement)))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case DetectedEncodingElement:
                                // The code page is kept as the raw attribute string, and
                                // conversion to a number waits until an encoding property is read.
                                detectedEncodingCodePage = reader.GetAttribute(ValueAttribute);
                                break;
                            default:
                                // Any child element other than detectedencoding stops
                                // deserialization with an exception.
                                throw new Exception("Unknown element found in additional import information!");

                        }
                        break;
                }
            }            
        }

        public bool TryGetValueOfIndexEntryBySectionNumber(int sectionNumber, out IndexEntry indexEntry)
        {
            // On a false result indexEntry is a new empty IndexEntry, never null.
            indexEntry = new IndexEntry();
            // When several entries share the section number, the first one the dictionary
            // enumerates is returned.
            if (this.IndexEntryCollection.Any(entry => entry.Value.SectionNumber == sectionNumber))
            {
                indexEntry = IndexEntryCollection.First(entry => entry.Value.SectionNumber == sectionNumber).Value;
                return true;
            }
            return false;
        }
        #endregion

        #region Encoding detection

        public void DetectEncoding(string origFileName, IProgressContext progressListener)
        {
            using (var fileStream = fileSystem.File.OpenRead(origFileName))
            {
                using (var reader = new StreamReader(fileStream))
                {
                    var firstLine = reader.ReadLine();
                    // Only a file whose first line starts with <MIFFile or <Book is examined, and
                    // the encoding must sit on the very next line. Any other layout leaves the
                    // code page unchanged and logs nothing.
                    if (firstLine != null && (firstLine.StartsWith("<MIFFile") || firstLine.StartsWith("<Book")))
                    {
                        firstLine = reader.ReadLine();
                        if (firstLine != null && firstLine.StartsWith("<MIFEncoding"))
                        {
                            // The checks are substring tests, and the first match wins.
                            if (firstLine.Contains("Japanese (Shift-JIS)"))
                            {
                                detectedEncodingCodePage = "932";
                                return;
                            } else if (firstLine.Contains("Japanese (EUC)")) {
                                detectedEncodingCodePage = "51932";
                                return;
                            } else if (firstLine.Contains("Traditional Chinese (Big5)")) {
                                detectedEncodingCodePage = "950";
                                return;
                            } else if (firstLine.Contains("Traditional Chinese (CNS)")) {
                                detectedEncodingCodePage = "20000";
                                return;
                            } else if (firstLine.Contains("Simplified Chinese")) {
                                detectedEncodingCodePage = "936";
                                return;
                            } else if (firstLine.Contains("Korean")) {
                                detectedEncodingCodePage = "949";
                                return;
                            } else
                                progressListener.LogWarning(RentaZoResourceManager.Instance.GetString("Mif2Converter.UnknownEncodingFound"));
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Helper structure for serializing IndexEntries.
    /// </summary>
    /// <typeparam name="K">the type of the key</typeparam>
    /// <typeparam name="V">the type of the value</typeparam>
    [Serializable]
    public struct XmlSerializableKeyValuePair<K,V>
    {
        /// <summary>
        /// the Key
        /// </summary>
        public K Key {
            get;
            set;
        }
        /// <summary>
        /// the value
        /// </summary>
        public V Value
        {
            get;
            set;
        }
    }
}
