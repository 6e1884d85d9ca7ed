/*
 * Handler for the project-wide "NonTrans" resource, the list of terms that must not be translated.
 * It stores the data as a nonTrans XML document, where server-side data also carries timestamp and
 * deleted attributes on each rule. It builds change sets from items newer than a given timestamp
 * and applies them. On the server side it marks items deleted or undeleted with a fresh timestamp,
 * and locally it removes or adds them outright. Change sets and lists are serialized with
 * protobuf-net through the DTO converters, or fall back to the base class or a binary formatter
 * helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Security.Model.WCF;
using ProtoBuf;
using RentaZo.TranslationEnvironment.NonTranslation;
using RentaZo.Common.ResFx.Models;
using RentaZo.TranslationEnvironment.NonTranslatable.Converters;
using System.Linq;

namespace RentaZo.TranslationEnvironment.NonTranslatable
{
    /// <summary>
    /// This class handels the resource type "NonTrans".
    /// The resource contains the list of terms that must not be translated.
    /// </summary>
    public class NonTranslatableResourceHandler : IncrementalResourceHandlerBase
    {
        public NonTranslatableResourceHandler() : base(new ResourceTypeInfo(
            "NonTrans", ResourceSharingMode.SharedByAllDocuments, LanguageMode.None, null, null, true, ResourceAssociationType.Project,
            ResourceAssociationMultiplicity.NotApplicable, true, false, null, ResourceTypeInfo.DefaultDataVersion, 0))   // project specific, one set for the project: ProjectDocument loads it without objects and refreshes, adds and clears it with the project-wide overloads
        {
        }

        /// <summary>
        /// Both the default object and the empty object are new, empty NonTranslatableData
        /// instances.
        /// </summary>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            return new NonTranslatableData();
        }

        /// <summary>
        /// creates new empty NonTranslatableData object.
        /// </summary>
        public override object CreateEmptyResourceObject()
        {
            return new NonTranslatableData();
        }

        public override void SaveDataContent(Stream stream, object data)
        {
            // The data must be NonTranslatableData, or the cast throws.
            NonTranslatableData localData = (NonTranslatableData)data;

            using (XmlTextWriter _writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
            {
                _writer.WriteStartDocument();
                WriteNewLineWithSpace(_writer, 0);
                _writer.WriteStartElement("nonTrans");
                _writer.WriteAttributeString("version", "1.0");

                foreach (NonTranslatableDataItem item in localData)
                {
                    IIncrementalResourceDataItem accessor = item;
                    // Local data drops deleted items entirely. Server-side data keeps them with
                    // deleted="yes", so after a reload GetChanges and ApplyChanges, which act on
                    // Deleted and Timestamp, still see them.
                    if (!localData.DataIsOnServerSide && accessor.Deleted)
                    {
                        continue;
                    }

                    WriteNewLineWithSpace(_writer, 1);
                    _writer.WriteStartElement("nonTransRule");


                    // Only server-side data writes these attributes. LoadDataContent uses the
                    // presence of timestamp on the first rule to restore DataIsOnServerSide.
                    if (localData.DataIsOnServerSide)
                    {
                        _writer.WriteAttributeString("timestamp", TimeStampHelper.ToString(accessor.Timestamp));
                        _writer.WriteAttributeString("deleted", accessor.Deleted ? "yes" : "no");
                    }

                    // WriteValue escapes markup characters, so a term containing < or & reads back
                    // unchanged.
                    _writer.WriteValue(item.Data);
                    _writer.WriteEndElement();
                }

                WriteNewLineWithSpace(_writer, 0);
                _writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Indentation is written by hand as a newline plus two spaces per level. For example,
        /// level 1 puts a newline and two spaces before each nonTransRule, and level 0 puts a bare
        /// newline before the root and after its end tag.
        /// </summary>
        private void WriteNewLineWithSpace(XmlTextWriter writer, int spaceCount)
        {
            writer.WriteWhitespace(Environment.NewLine);
            for (int i = 0; i < spaceCount; i++)
            {
                writer.WriteWhitespace("  ");
            }
        }

        /// <summary>
        /// Reads and creates NonTranslatableData from stream
        /// </summary>
        /// <param name="stream">resource / external file's stream, accessible for reading. </param>
        /// <returns>A newly created NonTranslatableData object that is filled with the contents of the resource / external file.</returns>
        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            NonTranslatableData nonTranslatableData = new NonTranslatableData();

            bool isOnServerSide = false;
            using (XmlTextReader xmlReader = new XmlTextReader(stream))
            {
                // A null XmlResolver stops the reader from resolving external entities or DTDs
                // referenced by the file.
                xmlReader.XmlResolver = null;
                // The first element found must be nonTrans. Any other root, or a stream with no
                // element, throws.
                if (ReadElement(xmlReader) && xmlReader.Name.Equals("nonTrans"))
                {
                    // Reads node by node until the reader sits on the nonTrans end tag or the
                    // stream ends.
                    do
                    {
                        if (!xmlReader.Read())
                        {
                            break;
                        }

                        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "nonTransRule")
                        {
                            // A rule without a timestamp attribute keeps
                            // TimeStampHelper.MinTimeStamp, and one without a deleted attribute
                            // counts as not deleted.
                            DateTime timestamp = TimeStampHelper.MinTimeStamp;
                            bool deleted = false;

                            string attributeStr = xmlReader.GetAttribute("timestamp");
                            if (attributeStr != null)
                            {
                                timestamp = TimeStampHelper.Parse(attributeStr);
                            }

                            // The server-side mode is decided by the first nonTransRule alone,
                            // because isOnServerSide only records that a rule has been seen. For
                            // example, if the first rule has no timestamp but the second has one,
                            // the data stays local, although the second item still keeps its
                            // parsed timestamp.
                            if (!isOnServerSide)
                            {
                                isOnServerSide = true;

                                if (attributeStr != null)
                                {
                                    nonTranslatableData.DataIsOnServerSide = true;
                                }
                            }

                            attributeStr = xmlReader.GetAttribute("deleted");
                            if (attributeStr != null)
                            {
                                // The comparison lowercases with the invariant culture, so "YES"
                                // and "Yes" mark deletion. Any other value, including "true",
                                // means not deleted.
                                deleted = (attributeStr.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "yes");
                            }


                            // Moves to the rule's content. An empty rule or one holding a nested
                            // element gives no Text node, and no item is added for it.
                            xmlReader.Read();
                            if (xmlReader.NodeType == XmlNodeType.Text)
                            {

                                var item = new NonTranslatableDataItem(xmlReader.Value);
                                ((IIncrementalResourceDataItem)item).Timestamp = timestamp;
                                ((IIncrementalResourceDataItem)item).Deleted = deleted;
                                nonTranslatableData.Add(item);
                            }
                        }
                    }
                    while (xmlReader.Name != "nonTrans" || xmlReader.NodeType != XmlNodeType.EndElement);
                }
                else
                {
                    throw new Exception("Invalid root element");
                }
            }

            return nonTranslatableData;
        }

        //Readelement from xmlreader until it reaches the first local element
        private bool ReadElement(XmlTextReader reader)
        {
            // Returns true when positioned on the first element, and false if an end element or
            // the end of the stream comes first. Declarations, comments and whitespace fall
            // through the switch and are skipped.
            reader.Read();
            do
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        return true;
                    case XmlNodeType.EndElement:
                        return false;
                }
            } while (reader.Read());

            return false;
        }

        public override IDataWithTimestamp GetChanges(DateTime timestampOfOriginal, IDataWithTimestamp data)
        {
            IncrementalChangeData<NonTranslatableDataItem> changes =
                new IncrementalChangeData<NonTranslatableDataItem>();
            foreach (NonTranslatableDataItem item in (NonTranslatableData)data)
            {
                IIncrementalResourceDataItem accessor = item;
                // Only timestamps strictly after timestampOfOriginal count, so an item stamped
                // exactly at the original time is left out. Deleted items go in through
                // RemoveItem, all others through AddNew.
                if (accessor.Timestamp > timestampOfOriginal)
                {
                    if(accessor.Deleted)
                    {
                        changes.RemoveItem(item);}
                    else
                    {
                        changes.AddNew(item);
                    }
                }
            }
            return changes;
        }

        public override DateTime ApplyChanges(object changeSet, IDataWithTimestamp currentData)
        {
            // One timestamp is taken for the whole change set and returned, so every item changed
            // in this call shares it.
            DateTime newTimeStamp = TimeStampHelper.NewTimeStamp();
            IncrementalChangeData<NonTranslatableDataItem> incrementalChangeData = (IncrementalChangeData<NonTranslatableDataItem>)changeSet;
            NonTranslatableData nonTranslatableData = (NonTranslatableData)currentData;
            
            // Deletions run before additions, so an item in both lists ends up present: on the
            // server side it is undeleted with the new timestamp, and locally it is removed and
            // then added again.
            foreach (NonTranslatableDataItem item in incrementalChangeData.DeleteList)
            {
                if (nonTranslatableData.DataIsOnServerSide)
                {
                    // Matching is on equal Data, and only the first match is touched. An item that
                    // is already deleted keeps its old timestamp.
                    foreach (NonTranslatableDataItem serverSideNonTrans in nonTranslatableData)
                    {
                        if (item.Data == serverSideNonTrans.Data)
                        {
                            IIncrementalResourceDataItem accessor = serverSideNonTrans;
                            if (accessor.Deleted)
                                break;
                            accessor.Timestamp = newTimeStamp;
                            accessor.Deleted = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Local data removes the entry outright, looked up by its Data value through
                    // the item's string conversion.
                    if (nonTranslatableData.Contains(item.Data))
                        nonTranslatableData.Remove((string)item);
                }
            }

            foreach (NonTranslatableDataItem item in incrementalChangeData.NewList)
            {
                if (nonTranslatableData.DataIsOnServerSide)
                {
                    // A deleted match is revived with the new timestamp, and a live match is left
                    // as it is. When nothing matches, the incoming item itself is stamped and
                    // added, so that change-set instance becomes part of the data.
                    bool itemFound = false;
                    foreach (NonTranslatableDataItem serverSideNonTrans in nonTranslatableData)
                    {
                        if (serverSideNonTrans.Data == item.Data)
                        {
                            itemFound = true;
                            IIncrementalResourceDataItem accessor = serverSideNonTrans;
                            if (!accessor.Deleted)
                                break;
                            accessor.Timestamp = newTimeStamp;
                            accessor.Deleted = false;
                            break;
                        }
                    }
                    if (!itemFound)
                    {
                        ((IIncrementalResourceDataItem)item).Timestamp = newTimeStamp;
                        nonTranslatableData.Add(item);
                    }

                }
                else
                {
                    // Local additions skip duplicates by Data and keep the item's own timestamp
                    // unchanged.
                    if (!nonTranslatableData.Contains(item.Data))
                        nonTranslatableData.Add(item);
                }
            }
            return newTimeStamp;
        }

        public override byte[] Serialize(IDataWithTimestamp objToSerialize, bool useProtobufIfPossible)
        {
            // The protobuf path handles only change sets, because the object is cast to
            // IncrementalChangeData. Deserialize mirrors this and always returns a change-set
            // model.
            if (useProtobufIfPossible)
            {
                var changeSet = ((IncrementalChangeData<NonTranslatableDataItem>)objToSerialize).ToDto();
                var result = Serialize(changeSet);

                return result;
            }

            return base.Serialize(objToSerialize, false);            
        }

        public override IDataWithTimestamp Deserialize(byte[] bytes, bool useProtobufIfPossible)
        {
            if (useProtobufIfPossible)
            {
                var dto = Deserialize<IncrementalChangeDataDto<NonTranslatableDataItemDto>>(bytes);
                return dto.ToModel();
            }
            return base.Deserialize(bytes, false);
        }

        public override byte[] SerializeList(List<IDataWithTimestamp> objToSerialize, bool useBinaryFormatter)
        {
            // Both directions of the binary formatter path use CompatibilitySerializationBinder.
            // The protobuf path converts each entry to NonTranslatableDataDto, so every element
            // must be NonTranslatableData.
            if (useBinaryFormatter)
            {
                return SerializationHelper.SerializeToMemory(objToSerialize, CompatibilitySerializationBinder.Instance).ToArray();
            }
            else
            {
                //Using protobuf
                return Serialize(objToSerialize.Select(x => ((NonTranslatableData)x).ToDto()).ToList());
            }
        }

        public override List<IDataWithTimestamp> DeserializeList(byte[] bytes, bool useBinaryFormatter)
        {
            if (useBinaryFormatter)
            {
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    return (List<IDataWithTimestamp>)SerializationHelper.DeserializeFromMemory(stream, CompatibilitySerializationBinder.Instance);
                }
            }
            else
            {
                //Using protobuf
                var dtoList = Deserialize<List<NonTranslatableDataDto>>(bytes);
                // Each DTO becomes a full NonTranslatableData, including its change set, which
                // matches the protobuf output of SerializeList.
                return dtoList.Select(x => (IDataWithTimestamp)x.ToModel()).ToList();
            }
        }

        /// <summary>
        /// Writes a protobuf-net payload through a memory stream. The Deserialize helper below must
        /// be given the same type that was serialized, such as
        /// IncrementalChangeDataDto&lt;NonTranslatableDataItemDto&gt; for change sets or
        /// List&lt;NonTranslatableDataDto&gt; for lists.
        /// </summary>
        private byte[] Serialize(object objToSerialize)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, objToSerialize);
                return stream.ToArray();
            }
        }

        private T Deserialize<T>(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}
