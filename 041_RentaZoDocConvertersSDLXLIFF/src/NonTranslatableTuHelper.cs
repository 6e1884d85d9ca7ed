using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// This class contains the logic for handling locked trans-units and their connections.
    /// </summary>
    public class NonTranslatableTuHelper
    {
        #region Private fields

        /// <summary>
        /// This list contains the non-translated trans-units, where the key contains the id (e.g. locked1) while the value contains the translation itself,
        /// including the begining and ending trans-unit XML part as well (i.e. it contains the whole trans-unit XML element).
        /// </summary>
        private Dictionary<string, string> nonTranslatableTransUnitList;

        /// <summary>
        /// This list contains the cascaded trans-unit connections (if exists).
        /// The key is the parent trans-unit, while the value contains those trans-units, which are cascaded below the parent trans-unit.
        /// </summary>
        private Dictionary<string, List<string>> cascadedLockedTuList;

        /// <summary>
        /// Because the duplication of locked trans-units must be in a specified order, they will be stored here if the duplication must be performed.
        /// The item's key tells us what translation unit must be duplicated (i.e. locked1, locked2, locked3).
        /// The value is only considered after the parsing has been finished, since the value will be set when all the target contents have been parsed (how many targets exist).
        /// The value will be the ids of the duplicated locked trans units.
        /// </summary>
        private Dictionary<string, List<string>> lockTUsToDuplicate;

        /// <summary>
        /// This list contains the trans units, which are cascaded below another translation unit and of them some thing must be duplicated.
        /// The key is the cascaded pretrans unit that must be duplicated. The value is the list of ids, which are used for duplication.
        /// </summary>
        private Dictionary<string, List<string>> cascadedLockedTusToDuplicate;

        /// <summary>
        /// The next lock translation unit id.
        /// </summary>
        private int nextLockTuID;

        #region XML names

        /// <summary>
        /// The cascadedlockedtulist text.
        /// </summary>
        public const string CascadedLockedTuListText = "cascadedlockedtulist";

        /// <summary>
        /// The cascadedlockedtu text.
        /// </summary>
        private const string cascadedLockedTuText = "cascadedlockedtu";

        /// <summary>
        /// The id attribute.
        /// </summary>
        private const string idAttribute = "id";

        /// <summary>
        /// The referencedtu text.
        /// </summary>
        private const string referencedTuText = "referencedtu";

        #endregion XML names

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NonTranslatableTuHelper"/> class.
        /// </summary>
        public NonTranslatableTuHelper()
        {
            this.nonTranslatableTransUnitList = new Dictionary<string, string>();
            this.cascadedLockedTuList = new Dictionary<string, List<string>>();
            this.lockTUsToDuplicate = new Dictionary<string, List<string>>();
            this.cascadedLockedTusToDuplicate = new Dictionary<string, List<string>>();
            // Ids handed out by CheckSectionCharForLockedTag start at 1 and only ever grow, so the
            // first locked tag becomes "locked1", the second "locked2", and so on across every
            // section fixed by this instance.
            this.nextLockTuID = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NonTranslatableTuHelper"/> class.
        /// </summary>
        /// <param name="reader">The <see cref="XmlTextReader"/> instance.</param>
        public NonTranslatableTuHelper(XmlTextReader reader)
            : this()
        {
            // The reader must already be on the cascadedlockedtulist element, because
            // ReadCascadedLockedTuListFromFile throws on any other element name.
            this.ReadCascadedLockedTuListFromFile(reader);
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Adds a non-translatable trans-unit to the list, with the specified id.
        /// </summary>
        /// <param name="id">The id of the trans-unit.</param>
        /// <param name="text">The XML code of the trans-unit.</param>
        public void AddNonTranslatableTransUnit(string id, string text)
        {
            // Dictionary.Add throws on a duplicate id, so each locked trans-unit may be registered
            // only once.
            this.nonTranslatableTransUnitList.Add(id, text);
        }

        /// <summary>
        /// Returns true if the id is the id of a stored non-translatable trans-unit.
        /// It returns false otherwise.
        /// </summary>
        /// <param name="id">The id to check.</param>
        /// <returns>True if it is the id of an existing non-translated trans-unit.</returns>
        public bool ContainsNonTranslatedTUId(string id)
        {
            return this.nonTranslatableTransUnitList.ContainsKey(id);
        }

        /// <summary>
        /// Returns the locked trans-units source text of the specified id.
        /// The method determines wether there is any cascaded trans-unit below the specified non-translatable trans-unit,
        /// if yes it'll be stored in a list.
        /// </summary>
        /// <param name="id">The id of the non-translatable trans-unit, which text should be returned.</param>
        /// <returns>The non-translatable trans-units source's text.</returns>
        public string GetNonTranslatedTUSourceText(string id)
        {
            string result = string.Empty;

            using (System.IO.MemoryStream xmlTree = new System.IO.MemoryStream())
            {
                using (System.IO.StreamWriter swriter = new System.IO.StreamWriter(xmlTree))
                {
                    // The indexer throws KeyNotFoundException for an unknown id, so callers should
                    // check ContainsNonTranslatedTUId first.
                    swriter.Write(this.nonTranslatableTransUnitList[id]);
                    swriter.Flush();
                    xmlTree.Position = 0;

                    var transUnit = new XmlDocument();
                    var settings = new XmlReaderSettings()
                    {
                        NameTable = new NameTable()
                    };

                    var manager = new XmlNamespaceManager(settings.NameTable);
                    // The stored XML is a fragment cut out of the whole document, and it can use
                    // the sdl prefix without declaring it. The parser context supplies that
                    // binding so Load does not fail on undeclared prefixes.
                    manager.AddNamespace("sdl", @"http://sdl.com/FileTypes/SdlXliff/1.0");
                    XmlParserContext context = new XmlParserContext(null, manager, string.Empty, System.Xml.XmlSpace.Default);

                    XmlReader reader = XmlReader.Create(xmlTree, settings, context);
                    transUnit.Load(reader);

                    XmlNodeList sourceList = (transUnit.FirstChild as XmlElement).GetElementsByTagName("source");
                    // Zero source elements or more than one is treated as malformed input and
                    // throws, rather than returning an empty string or picking one of them.
                    if (sourceList.Count == 1)
                    {
                        result = GetValueFromNodeInsideNonTranslatedTU(sourceList[0], id);
                    }
                    else
                    {
                        throw new Exception("Locked trans unit should contain exactly one source tag!");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the string from node inside non translated trans unit recursively by looking for cascaded trans-units below.
        /// </summary>
        /// <param name="node">The node, which contents must be returned.</param>
        /// <param name="currentNonTransTUId">The non translated trans unit id, which contains the <paramref name="node"/>.</param>
        /// <returns>The value of the node.</returns>
        private string GetValueFromNodeInsideNonTranslatedTU(XmlNode node, string currentNonTransTUId)
        {
            StringBuilder resultBuilder = new StringBuilder();
            foreach (XmlNode inner in node.ChildNodes)
            {
                switch (inner.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (inner.Name == "x")
                            {
                                string xid = string.Empty;
                                foreach (XmlAttribute attr in inner.Attributes)
                                {
                                    if (attr.Name == "xid")
                                    {
                                        xid = attr.Value;
                                    }
                                }

                                // An x tag whose xid is empty or points to no stored locked unit
                                // adds nothing to the result. Only x tags that point to locked
                                // units are expanded.
                                if (!string.IsNullOrEmpty(xid) && this.ContainsNonTranslatedTUId(xid))
                                {
                                    // This is a cascaded locked trans-unit. Put in the correct list.
                                    if (!this.cascadedLockedTuList.ContainsKey(currentNonTransTUId))
                                    {
                                        this.cascadedLockedTuList.Add(currentNonTransTUId, new List<string>());
                                    }

                                    // A parent that references the same child twice gets that
                                    // child listed twice. The parent-to-child links are recorded
                                    // as a side effect of reading the text, so calling this method
                                    // again on the same id appends the links again.
                                    this.cascadedLockedTuList[currentNonTransTUId].Add(xid);
                                    
                                    // This recursion puts the nested unit's source text inline. A
                                    // cycle of xid references would recurse without end.
                                    resultBuilder.Append(this.GetNonTranslatedTUSourceText(xid));
                                }
                            }
                            else
                            {
                                resultBuilder.Append(this.GetValueFromNodeInsideNonTranslatedTU(inner, currentNonTransTUId));
                            }

                            break;
                        }

                    default:
                        {
                            // Text, whitespace, CDATA and any other non-element node contribute
                            // their InnerText as they are.
                            resultBuilder.Append(inner.InnerText);

                            break;
                        }
                }
            }

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Wrtites the <see cref="cascadedLockedTuList" /> into file.
        /// </summary>
        /// <param name="writer">The <see cref="XmlTextWriter" /> instance.</param>
        public void WrtiteCascadedLockedTuListIntoFile(XmlTextWriter writer)
        {
            writer.WriteStartElement(CascadedLockedTuListText);

            foreach (KeyValuePair<string, List<string>> item in this.cascadedLockedTuList)
            {
                this.WriteCascadedLockedTuListItemIntoFile(writer, item.Key, item.Value);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the cascaded trans-unit connection into the specified file as another sibling XML node.
        /// </summary>
        /// <param name="writer">The <see cref="XmlTextWriter" /> instance.</param>
        /// <param name="tuId">The parent trans-unit's id.</param>
        /// <param name="referencedTuIds">The cascaded trans-units' ids.</param>
        private void WriteCascadedLockedTuListItemIntoFile(XmlTextWriter writer, string tuId, List<string> referencedTuIds)
        {
            writer.WriteStartElement(cascadedLockedTuText);

            writer.WriteAttributeString("id", tuId);

            foreach (string referencedTuId in referencedTuIds)
            {
                writer.WriteStartElement(referencedTuText);
                writer.WriteAttributeString("id", referencedTuId);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the cascaded trans-unit list from file.
        /// </summary>
        /// <param name="reader">The <see cref="XmlTextReader"/> instance.</param>
        public void ReadCascadedLockedTuListFromFile(XmlTextReader reader)
        {
            // If the reader is positioned on an attribute, this moves it back to the owning
            // element before the name is checked.
            reader.MoveToElement();
            if (reader.LocalName != CascadedLockedTuListText)
            {
                throw new Exception("Unexpected element found in trans unit info package file!");
            }

            // An empty list element has no end tag, so there is nothing more to read.
            if (reader.IsEmptyElement)
            {
                return;
            }

            // The loop stops on the list's end tag or at EOF.
            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == CascadedLockedTuListText))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            switch (reader.LocalName)
                            {
                                case cascadedLockedTuText:
                                    {
                                        // Unknown child elements are skipped, so extra data in the
                                        // file does not break loading.
                                        this.ReadCascadedLockedTuListItemFromFile(reader);

                                        break;
                                    }
                                    default:
                                        break;
                                
                            }

                            break;
                        }

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a cascaded trans-unit connection from file.
        /// </summary>
        /// <param name="reader">The <see cref="XmlTextReader"/> instance.</param>
        private void ReadCascadedLockedTuListItemFromFile(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != cascadedLockedTuText)
            {
                throw new Exception("Unexpected element found in trans unit info package file!");
            }

            string tuId;
            if (reader.MoveToAttribute("id"))
            {
                tuId = reader.Value;
                reader.MoveToElement();
            }
            else
            {
                throw new Exception("cascadedlockedtu element does not contain an id attribute!");
            }

            // A repeated cascadedlockedtu id in the file makes Add throw. It also throws if that
            // id is already in the list, for example when GetNonTranslatedTUSourceText has already
            // run on this instance.
            this.cascadedLockedTuList.Add(tuId, new List<string>());

            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == cascadedLockedTuText))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            switch (reader.LocalName)
                            {
                                case referencedTuText:
                                    {
                                        string referencedTuid;
                                        if (reader.MoveToAttribute("id"))
                                        {
                                            referencedTuid = reader.Value;
                                            reader.MoveToElement();
                                        }
                                        else
                                        {
                                            throw new Exception("referencedtu element does not contain an id attribute!");
                                        }

                                        this.cascadedLockedTuList[tuId].Add(referencedTuid);

                                        break;
                                    }

                                default:
                                    break;
                            }

                            break;
                        }

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Fixes the locked tags' trans-unit IDs in the specified translatable sections list.
        /// </summary>
        /// <param name="sections">The translatable sections.</param>
        public void FixLockedTags(List<TranslatableSection> sections)
        {
            foreach (var section in sections)
            {
                this.fFixLockedTagsInSection(section);
            }
        }

        /// <summary>
        /// Fixes the locked tags' trans-unit IDs in the specified <see cref="TranslatableSection"/> instance.
        /// </summary>
        /// <param name="section">The translatable section.</param>
        private void fFixLockedTagsInSection(TranslatableSection section)
        {
            for (int i = 0; i < section.MetaList.Count; i++)
            {
                // SourceSegEndPoints holds exclusive end offsets. Segment i covers the range from
                // the previous end point up to its own, so with end points [5, 12] segment 1
                // covers chars 5 to 11.
                int startIndex = (i > 0) ? section.SourceSegEndPoints[i - 1] : 0;
                int endIndex = section.SourceSegEndPoints[i];
                for (int j = startIndex; j < endIndex; j++)
                {
                    this.CheckSectionCharForLockedTag(section.Source.Chars[j]);
                }

                if (section.Target != null)
                {
                    startIndex = (i > 0) ? section.TargetSegEndPoints[i - 1] : 0;
                    endIndex = section.TargetSegEndPoints[i];
                    for (int j = startIndex; j < endIndex; j++)
                    {
                        this.CheckSectionCharForLockedTag(section.Target.Chars[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the specified <see cref="SectionChar"/> instance for locked tag.
        /// </summary>
        /// <param name="ch">The section char.</param>
        private void CheckSectionCharForLockedTag(SectionChar ch)
        {
            var tag = ch.ITag;
            if (tag != null
                && tag.Name == "x"
                && tag.TagType == SectionTag.Types.Empty)
            {
                // Only atomic x tags whose id starts with "locked" get a new id. The counter
                // increments even on the first occurrence of an xid.
                if (tag.Attributes.Any(p => p.Name == "id" && p.Value.StartsWith("locked")))
                {
                    // Set a new, unique ID
                    tag.Attributes.First(p => p.Name == "id").Value = $"locked{this.nextLockTuID++}";
                    // First throws if a matching tag has no xid attribute.
                    var attr = tag.Attributes.First(p => p.Name == "xid");

                    // The first occurrence of an xid keeps the original trans-unit. Each later
                    // occurrence gets a fresh lockTU_ id, which is rewritten into the tag and
                    // queued so a copy of the unit is written out later. For example, three uses
                    // of one xid give a list of 2 duplicate ids.
                    if (this.lockTUsToDuplicate.ContainsKey(attr.Value))
                    {
                        // We got here multiple times, set this particular lock tu to the xid we found
                        // and create random ids for the trans-units to be duplicated
                        if (this.lockTUsToDuplicate[attr.Value] == null)
                        {
                            this.lockTUsToDuplicate[attr.Value] = new List<string>();
                        }

                        var newTuId = $"lockTU_{Guid.NewGuid()}";
                        this.lockTUsToDuplicate[attr.Value].Add(newTuId);
                        // This is called once per duplicate, so each nested child receives exactly
                        // as many duplicate ids as its parent. The index i in the writer relies on
                        // that matching count.
                        this.AddDuplicateIdForCascadedLockedTus(attr.Value);

                        attr.Value = newTuId;
                    }
                    else
                    {
                        this.lockTUsToDuplicate.Add(attr.Value, null);
                        // This registers the nested children under a null list.
                        // AddDuplicateIdForCascadedLockedTus later indexes
                        // cascadedLockedTusToDuplicate directly, so these entries must exist
                        // before any repeat of the parent.
                        this.LookForCascadedLockedTusToDuplicate(attr.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Looks for cascaded locked trans-units to duplicate.
        /// </summary>
        /// <param name="lockTuId">The lock translation-unit id.</param>
        private void LookForCascadedLockedTusToDuplicate(string lockTuId)
        {
            if (this.cascadedLockedTuList.ContainsKey(lockTuId))
            {
                foreach (var item in this.cascadedLockedTuList[lockTuId])
                {
                    // A nested unit reachable twice, for example when it is shared by two parents
                    // or appears under one parent twice, is registered only once.
                    if (!this.cascadedLockedTusToDuplicate.ContainsKey(item))
                    {
                        this.cascadedLockedTusToDuplicate.Add(item, null);
                    }
                    this.LookForCascadedLockedTusToDuplicate(item);
                }
            }
        }

        /// <summary>
        /// Adds the duplicate ID for cascaded locked trans-units (recursively).
        /// </summary>
        /// <param name="lockTuId">The lock tu id.</param>
        private void AddDuplicateIdForCascadedLockedTus(string lockTuId)
        {
            if (this.cascadedLockedTuList.ContainsKey(lockTuId))
            {
                foreach (var id in this.cascadedLockedTuList[lockTuId])
                {
                    if (this.cascadedLockedTusToDuplicate[id] == null)
                    {
                        this.cascadedLockedTusToDuplicate[id] = new List<string>();
                    }

                    var newTuId = $"lockTU_{Guid.NewGuid()}";
                    this.cascadedLockedTusToDuplicate[id].Add(newTuId);

                    this.AddDuplicateIdForCascadedLockedTus(id);
                }
            }
        }

        /// <summary>
        /// Handles trans unit with translate attribute value no.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="writer">The writer.</param>
        public void HandleTransUnitWithTranslateAttributeValueNo(XmlTextReader xmlReader, XmlTextWriter writer)
        {
            // The id is read before ReadOuterXml, because that call moves the reader past the
            // element.
            xmlReader.MoveToAttribute(idAttribute);

            string id = xmlReader.Value;

            xmlReader.MoveToElement();

            // Calculate the current trans unit instance as a string
            var currentTu = xmlReader.ReadOuterXml()
                .Replace(" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"", string.Empty)
                .Replace(" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"", string.Empty);

            // Write out the current trans unit as is
            writer.WriteRaw(currentTu);

            if (id.StartsWith("lockTU"))
            {
                // we got a locked TU, check if we have any duplicate ids
                string whitespace = null;
                // After ReadOuterXml the reader sits on the node that follows. Trailing whitespace
                // is copied once and then repeated after every duplicate, so the copies keep the
                // same layout.
                if (xmlReader.NodeType == XmlNodeType.Whitespace ||
                    xmlReader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    whitespace = xmlReader.Value;

                    // Write out to keep the formatting of the output XML
                    writer.WriteNode(xmlReader, defattr: true);
                }

                // Write duplicates for lockTUsToDuplicate items
                if (this.lockTUsToDuplicate.ContainsKey(id) && this.lockTUsToDuplicate[id] != null)
                {
                    for (int i = 0; i < this.lockTUsToDuplicate[id].Count; i++)
                    {
                        var duplicateId = this.lockTUsToDuplicate[id][i];
                        // Only the first occurrence of the id is replaced. In the serialized unit
                        // that is expected to be its own id attribute.
                        var duplicateTu = ReplaceFirst(currentTu, id, duplicateId);
                        if (this.cascadedLockedTuList.ContainsKey(id))
                        {
                            foreach (var cascadedId in this.cascadedLockedTuList[id])
                            {
                                // The i-th duplicate of the parent pairs with the i-th duplicate
                                // id of each nested child, so a copied parent refers to its own
                                // copied children.
                                duplicateTu = ReplaceFirst(duplicateTu, cascadedId, this.cascadedLockedTusToDuplicate[cascadedId][i]);
                            }
                        }
                        
                        writer.WriteRaw(duplicateTu);
                        if (!string.IsNullOrEmpty(whitespace))
                        {
                            writer.WriteWhitespace(whitespace);
                        }
                    }
                }

                // Write duplicates for cascadedLockedTusToDuplicate items
                if (this.cascadedLockedTusToDuplicate.ContainsKey(id) && this.cascadedLockedTusToDuplicate[id] != null)
                {
                    for (int i = 0; i < this.cascadedLockedTusToDuplicate[id].Count; i++)
                    {
                        var duplicateId = this.cascadedLockedTusToDuplicate[id][i];
                        var duplicateTu = ReplaceFirst(currentTu, id, duplicateId);

                        if (this.cascadedLockedTuList.ContainsKey(id))
                        {
                            foreach (var cascadedId in this.cascadedLockedTuList[id])
                            {
                                duplicateTu = ReplaceFirst(duplicateTu, cascadedId, this.cascadedLockedTusToDuplicate[cascadedId][i]);
                            }
                        }
                        
                        writer.WriteRaw(duplicateTu);
                        if (!string.IsNullOrEmpty(whitespace))
                        {
                            writer.WriteWhitespace(whitespace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the first occurance of the <paramref name="search"/> strign with the value of <paramref name="replace"/>.
        /// </summary>
        /// <param name="text">The text to lookup in.</param>
        /// <param name="search">The text to search for.</param>
        /// <param name="replace">The text to replace the first occurance with.</param>
        /// <returns>The result of the replace.</returns>
        private static string ReplaceFirst(string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            // Matching is ordinal, not culture-specific. For example, ReplaceFirst("a lockTU_1 b",
            // "lockTU_1", "X") returns "a X b".
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
        #endregion Public methods
    }
}
