/*
 * Stores per-trans-unit info grouped by file tag index, and reads it from and writes it to a
 * tuinfolist XML element. TransUnitInfoHelper maps each file tag index to a TransUnitInfoList,
 * which in turn maps trans unit ids to TransUnitInfo. Ids must be unique within one index, and
 * both reading and adding throw on a duplicate. Entries read without a usable fileindex attribute
 * go under index -1, and lookups for an index that has no group fall back to the -1 group. Writing
 * hands each entry to TransUnitInfo together with its id and index.
 */
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class TransUnitInfoHelper
    {
        /// <summary>
        /// Name of the wrapping element, checked on read and emitted on write.
        /// </summary>
        public const string TransUnitInfoListText = "tuinfolist";

        private Dictionary<int, TransUnitInfoList> transUnitInfoGroupedByFileTag;

        public TransUnitInfoHelper()
        {
            this.transUnitInfoGroupedByFileTag = new Dictionary<int, TransUnitInfoList>();
        }

        /// <summary>
        /// The reader must be positioned on the tuinfolist element or on one of its attributes.
        /// </summary>
        public TransUnitInfoHelper(XmlTextReader reader)
            : this()
        {
            this.readTransUnitInfoList(reader);
        }
       
        /// <summary>
        /// Reads until the matching tuinfolist end element or the end of input, creating a
        /// TransUnitInfo from the reader for each tuinfo element and keying it by its id attribute.
        /// A fileindex value that is not an integer also maps to -1; for example, fileindex="abc"
        /// lands in the -1 group just as a missing attribute would.
        /// </summary>
        private void readTransUnitInfoList(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != TransUnitInfoListText)
            {
                throw new System.Exception("Unexpected element found in trans unit info package file!");
            }
            else
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.LocalName == "tuinfo")
                            {
                                int fileTagIndex = -1;
                                //if there is no fileindex attribute in tuinfo element (old doc package), all attributes are stored in file index keyed -1 dictionary
                                if (reader.MoveToAttribute("fileindex"))
                                {
                                    if (!int.TryParse(reader.Value, out fileTagIndex))
                                    {
                                        fileTagIndex = -1;
                                    }
                                    reader.MoveToElement();
                                }
                                if (reader.MoveToAttribute("id"))
                                {
                                    string id = reader.Value;

                                    if (!this.transUnitInfoGroupedByFileTag.ContainsKey(fileTagIndex))
                                    {
                                        this.transUnitInfoGroupedByFileTag.Add(fileTagIndex, new TransUnitInfoList());
                                    }
                                    if (this.transUnitInfoGroupedByFileTag[fileTagIndex].ContainsTuWithId(id))
                                    {
                                        throw new System.Exception("Duplicate trans unit id: " + id);
                                    }
                                    // TransUnitInfo is constructed while the reader is still
                                    // positioned on the id attribute.
                                    this.transUnitInfoGroupedByFileTag[fileTagIndex].AddTransUnitInfo(id, new TransUnitInfo(reader));
                                }
                                else
                                {
                                    throw new System.Exception("tuinfo element does not contain an id attribute!");
                                }
                            }
                            break;
                    }
                    // Checked after every node, so the loop stops on the closing tuinfolist tag
                    // without reading past it.
                    if (reader.EOF ||
                        ((reader.NodeType == XmlNodeType.EndElement) &&
                         (reader.LocalName == TransUnitInfoListText)))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When a group exists for the index, only that group is searched; only when no group
        /// exists is the -1 group searched. For example, with groups 0 and -1 and id "a" stored
        /// only under -1, index 0 returns false while index 3 returns true.
        /// </summary>
        public bool ContainsTransUnitInfo(string tuId, int fileTagIndex)
        {
            if (this.transUnitInfoGroupedByFileTag.ContainsKey(fileTagIndex))
            {
                return this.transUnitInfoGroupedByFileTag[fileTagIndex].ContainsTuWithId(tuId);
            }
            return 
                this.transUnitInfoGroupedByFileTag.ContainsKey(-1) &&
                this.transUnitInfoGroupedByFileTag[-1].ContainsTuWithId(tuId);
        }

        public void AddTransUnitInfo(string id, int fileTagIndex, TransUnitInfo TUInfo)
        {
            if (!this.transUnitInfoGroupedByFileTag.ContainsKey(fileTagIndex))
            {
                this.transUnitInfoGroupedByFileTag.Add(fileTagIndex, new TransUnitInfoList());
            }
            if (this.transUnitInfoGroupedByFileTag[fileTagIndex].ContainsTuWithId(id))
            {
                throw new System.Exception("Duplicate trans unit id: " + id);
            }
            this.transUnitInfoGroupedByFileTag[fileTagIndex].AddTransUnitInfo(id, TUInfo);
        }

        /// <summary>
        /// Picks the group the same way as ContainsTransUnitInfo. The dictionary indexers throw
        /// KeyNotFoundException when the id or the -1 group is absent, so check with
        /// ContainsTransUnitInfo first.
        /// </summary>
        public TransUnitInfo GetTransUnitInfoListEntry(string tuId, int fileTagIndex)
        {
            if (this.transUnitInfoGroupedByFileTag.ContainsKey(fileTagIndex))
            {
                return this.transUnitInfoGroupedByFileTag[fileTagIndex].GetTransUnitInfoListEntry(tuId);
            }
            return this.transUnitInfoGroupedByFileTag[-1].GetTransUnitInfoListEntry(tuId);
        }

        /// <summary>
        /// Writes a single tuinfolist element containing every group's entries, in dictionary
        /// enumeration order.
        /// </summary>
        public void WriteTransUnitInfoListIntoFile(XmlTextWriter writer)
        {
            writer.WriteStartElement(TransUnitInfoListText);
            foreach (KeyValuePair<int, TransUnitInfoList> entry in this.transUnitInfoGroupedByFileTag)
            {
                entry.Value.WriteInfoIntoXml(writer, entry.Key);
            }
            writer.WriteEndElement();
        }
    }

    public class TransUnitInfoList
    {
        private Dictionary<string, TransUnitInfo> tuInfoList;

        public TransUnitInfoList()
        {
            this.tuInfoList = new Dictionary<string, TransUnitInfo>();
        }

        public bool ContainsTuWithId(string id)
        {
            return this.tuInfoList.ContainsKey(id);
        }

        public void AddTransUnitInfo(string id, TransUnitInfo TUInfo)
        {
            // Dictionary.Add throws ArgumentException on a duplicate id.
            this.tuInfoList.Add(id, TUInfo);
        }

        public TransUnitInfo GetTransUnitInfoListEntry(string id)
        {
            return this.tuInfoList[id];
        }

        public void WriteInfoIntoXml(XmlTextWriter writer, int fileTagIndex)
        {
            foreach (KeyValuePair<string, TransUnitInfo> entry in this.tuInfoList)
            {
                entry.Value.WriteInfoIntoXml(writer, entry.Key, fileTagIndex);
            }
        }
    }
}
