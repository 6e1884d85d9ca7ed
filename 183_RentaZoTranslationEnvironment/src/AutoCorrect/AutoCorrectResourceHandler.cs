/*
 * Manages the AutoCorrect resource: it creates empty rule sets, extracts and applies incremental
 * change sets, stores rules as tab-separated UTF-8 text, and serializes change sets and rule lists
 * either with protobuf-net through the DTO converters or with a binary formatter. Data flagged
 * DataIsOnServerSide keeps every rule with a timestamp and a deleted flag, so GetChanges can
 * report what changed after a given time and SaveDataContent writes those fields. Other data holds
 * only live rules keyed by their first string. LoadDataContent sets the flag from the file's
 * column count, and ApplyChanges chooses its branch from it.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;
using RentaZo.Security.Model.WCF;
using RentaZo.TranslationEnvironment.AutoCorrect.Converters;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
    public class AutoCorrectResourceHandler : IncrementalResourceHandlerBase
    {
        public AutoCorrectResourceHandler() : base(new ResourceTypeInfo("AutoCorrect", ResourceSharingMode.TMTB, LanguageMode.SourceUnspecific, null, null, true, ResourceAssociationType.ResourceBook, ResourceAssociationMultiplicity.DontCare, true, false, null, ResourceTypeInfo.DefaultDataVersion, 3))   // project specific: ProjectDocument loads it as project settings
        {
        }

        public override ResourceInfo CreateResourceInfo(params object[] pars)
        {
            return new ResourceInfoWithLang();
        }
        /// <summary>
        /// Both factory methods return a new empty AutoCorrectData, so resInfo has no effect on the
        /// default.
        /// </summary>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            return new AutoCorrectData();
        }
        public override object CreateEmptyResourceObject()
        {
            return new AutoCorrectData();
        }

        /// <summary>
        /// Collects every item stamped strictly later than timestampOfOriginal, putting deleted
        /// ones in the delete list and live ones in the new list; an item stamped exactly at the
        /// original time is left out, so passing the time returned by ApplyChanges yields only
        /// later edits.
        /// </summary>
        public override IDataWithTimestamp GetChanges(DateTime timestampOfOriginal, IDataWithTimestamp data)
        {
            IncrementalChangeData<AutoCorrectDataItem> changeSet = new IncrementalChangeData<AutoCorrectDataItem>();
            AutoCorrectData newData = (AutoCorrectData)data;
            foreach (AutoCorrectDataItem newItem in newData.EasyIterator())
            {
                IIncrementalResourceDataItem newItemII = newItem;
                if (newItemII.Timestamp > timestampOfOriginal)
                {
                    if (newItemII.Deleted)
                    { changeSet.RemoveItem(newItem); }
                    else
                    { changeSet.AddNew(newItem); }
                }
            }
            return changeSet;
        }

        /// <summary>
        /// Every item touched by one call gets the same new timestamp, which is returned even when
        /// nothing changed.
        /// </summary>
        public override DateTime ApplyChanges(object changeSet, IDataWithTimestamp currentData)
        {
            DateTime applyTime = TimeStampHelper.NewTimeStamp();
            IncrementalChangeData<AutoCorrectDataItem> incrementalChangeData = (IncrementalChangeData<AutoCorrectDataItem>)changeSet;
            AutoCorrectData currentData2 = (AutoCorrectData)currentData;

            // Server-side data keeps tombstones: deletions only flag items, so GetChanges can
            // still report them, and nothing is removed from the collection.
            if (currentData2.DataIsOnServerSide)
            {
                foreach (var deletedItem in incrementalChangeData.DeleteList)
                {
                    foreach (AutoCorrectDataItem currentItem in currentData2.EasyIterator())
                    {
                        if (deletedItem.Data == currentItem.Data)
                        {
                            // An item that is already deleted keeps its earlier deletion time; a
                            // deleted item with no match is ignored.
                            if (((IIncrementalResourceDataItem)currentItem).Deleted)
                            { break; }

                            ((IIncrementalResourceDataItem)currentItem).Timestamp = applyTime;
                            ((IIncrementalResourceDataItem)currentItem).Deleted = true;
                            break;
                        }
                    }
                }

                // A live match is left as it is, so duplicate additions change nothing; only when
                // no item has equal Data is the incoming object itself stamped and added.
                foreach (var newItem in incrementalChangeData.NewList)
                {
                    bool found = false;
                    foreach (AutoCorrectDataItem currentItem in currentData2.EasyIterator())
                    {
                        if (newItem.Data == currentItem.Data)
                        {
                            found = true;
                            // When the matching current item is deleted, the stored item is
                            // restored: its flag is cleared and it gets the apply time.
                            if (((IIncrementalResourceDataItem)currentItem).Deleted)
                            {
                                ((IIncrementalResourceDataItem)currentItem).Timestamp = applyTime;
                                ((IIncrementalResourceDataItem)currentItem).Deleted = false;
                                break;
                            }
                            break;
                        }
                    }
                    if (!found)
                    {
                        ((IIncrementalResourceDataItem)newItem).Timestamp = applyTime;
                        currentData2.Add(newItem);
                    }
                }
            }
            else
            {
                // Client-side data is keyed by the first string. Deletes run before adds, so a
                // change set that deletes and re-adds key "teh" replaces its replacement text,
                // while an add for a key still present is skipped and does not overwrite it.
                foreach (AutoCorrectDataItem deletedItem in incrementalChangeData.DeleteList)
                {
                    if (currentData2.Contains(deletedItem.Data.S1))
                    { currentData2.Remove(deletedItem.Data.S1); }
                }

                foreach (AutoCorrectDataItem newItem in incrementalChangeData.NewList)
                {
                    if (!currentData2.Contains(newItem.Data.S1))
                    { currentData2.Add(newItem); }
                }
            }

            return applyTime;
        }

        public override void SaveDataContent(Stream stream, object data)
        {
            AutoCorrectData autoCorrectData = (AutoCorrectData)data;
            // Rules are copied into a list so the server-side form can be sorted by ascending
            // timestamp; the client-side form keeps iteration order.
            List<AutoCorrectDataItem> sorted = new List<AutoCorrectDataItem>(autoCorrectData.EasyIterator());
            if (autoCorrectData.DataIsOnServerSide)
            {
                sorted.Sort((AutoCorrectDataItem x, AutoCorrectDataItem y) => { return ((IIncrementalResourceDataItem)x).Timestamp.CompareTo(((IIncrementalResourceDataItem)y).Timestamp); });
            }
            // Holds the previous line's timestamp, and a stamp is written only when it differs
            // from the one before: items stamped T1, T1, T2 produce lines starting "T1", "" and
            // "T2". Starting at MinTimeStamp makes the first line carry its stamp unless it equals
            // that minimum.
            DateTime minTime = TimeStampHelper.MinTimeStamp;
            // Disposing the writer also closes the caller's stream.
            using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
            {
                foreach (AutoCorrectDataItem item in sorted)
                {
                    if (!autoCorrectData.DataIsOnServerSide)
                    {
                        // Client-side output has two columns and omits deleted rules, so deletions
                        // are not kept in this form.
                        if (!((IIncrementalResourceDataItem)item).Deleted)
                        { sw.WriteLine("{0}\t{1}", item.String1, item.String2); }
                    }
                    else
                    {
                        IIncrementalResourceDataItem itemII = (IIncrementalResourceDataItem)item;
                        // Server-side lines have the columns timestamp, first string and second
                        // string, plus a fourth "deleted" column for tombstones.
                        sw.WriteLine("{0}\t{1}\t{2}{3}", minTime != itemII.Timestamp ? TimeStampHelper.ToString(itemII.Timestamp) : "", item.String1, item.String2, itemII.Deleted ? "\tdeleted" : "");
                        minTime = itemII.Timestamp;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the format SaveDataContent writes. Empty lines and lines with fewer than two
        /// tab-separated columns are skipped, and each remaining line becomes one rule, added in
        /// file order.
        /// </summary>
        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            AutoCorrectData autoCorrectData = new AutoCorrectData();
            AutoCorrectDataItem dataItem;
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                bool noTimeStamps = false;
                bool timeStampsChecked = false;
                int lineNumber = 0;
                string newline;
                // Start value for the carried-over timestamp: a timestamped line with an empty
                // first column before any stamp gets the load time.
                DateTime timeStamp = TimeStampHelper.NewTimeStamp();
                while ((newline = sr.ReadLine()) != null)
                {
                    lineNumber++;
                    if (newline.Length == 0)
                    { continue; }
                    string[] tabbedStrings = newline.Split('\t');
                    if (tabbedStrings.Length < 2)
                    { continue; }

                    if (!timeStampsChecked)
                    {
                        // The first usable line decides the format for the whole file: exactly two
                        // columns means plain rules, and three or more means timestamped
                        // server-side data.
                        noTimeStamps = tabbedStrings.Length == 2;
                        if (!noTimeStamps)
                        { autoCorrectData.DataIsOnServerSide = true; }
                        timeStampsChecked = true;
                    }

                    if (noTimeStamps)
                    {
                        dataItem = new AutoCorrectDataItem(new StringPair(tabbedStrings[0], tabbedStrings[1]));
                    }
                    else
                    {
                        dataItem = new AutoCorrectDataItem(new StringPair(tabbedStrings[1], tabbedStrings[2]));
                        // An empty stamp column reuses the previous line's timestamp, which
                        // reverses the omission SaveDataContent makes for repeated stamps.
                        if (tabbedStrings[0].Length != 0)
                        { timeStamp = TimeStampHelper.Parse(tabbedStrings[0]); }
                        ((IIncrementalResourceDataItem)dataItem).Timestamp = timeStamp;
                        // The optional fourth column is matched case-insensitively, so "Deleted"
                        // also marks a tombstone.
                        if (tabbedStrings.Length > 3 && tabbedStrings[3].ToLower(CultureInfo.InvariantCulture) == "deleted")
                        { ((IIncrementalResourceDataItem)dataItem).Deleted = true; }
                    }
                    autoCorrectData.Add(dataItem);
                }
            }
            return autoCorrectData;
        }

        /// <summary>
        /// On the protobuf path the object must be an incremental change set, which is converted to
        /// its DTO; otherwise the base serializer handles it.
        /// </summary>
        public override byte[] Serialize(IDataWithTimestamp objToSerialize, bool useProtobufIfPossible)
        {
            if(useProtobufIfPossible)
                return Serialize(((IncrementalChangeData<AutoCorrectDataItem>)objToSerialize).ToDto());

            return base.Serialize(objToSerialize, false);
        }

        /// <summary>
        /// Must get the same flag that was used when serializing, since the protobuf path decodes a
        /// change set DTO.
        /// </summary>
        public override IDataWithTimestamp Deserialize(byte[] bytes, bool useProtobufIfPossible)
        {
            if (useProtobufIfPossible)
                return Deserialize<IncrementalChangeDataDto<AutoCorrectDataItemDto>>(bytes).ToModel();

            return base.Deserialize(bytes, false);
        }

        /// <summary>
        /// The flag has the opposite sense here. False selects protobuf over AutoCorrectData DTOs,
        /// so every element must be an AutoCorrectData, and true uses the binary formatter with the
        /// compatibility binder.
        /// </summary>
        public override byte[] SerializeList(List<IDataWithTimestamp> objToSerialize, bool useBinaryFormatter)
        {
            if(!useBinaryFormatter)
                return Serialize(objToSerialize.Select(x => ((AutoCorrectData)x).ToDto()).ToList());

            return objToSerialize.SerializeToMemory(CompatibilitySerializationBinder.Instance).ToArray();
        }

        /// <summary>
        /// Mirrors SerializeList and must receive the same flag value the bytes were written with.
        /// </summary>
        public override List<IDataWithTimestamp> DeserializeList(byte[] bytes, bool useBinaryFormatter)
        {
            if (!useBinaryFormatter)
                return Deserialize<List<AutoCorrectDataDto>>(bytes).Select(x => x.ToModel()).ToList<IDataWithTimestamp>();

            using (var stream = new MemoryStream(bytes))
                return (List<IDataWithTimestamp>)stream.DeserializeFromMemory(CompatibilitySerializationBinder.Instance);
        }

        /// <summary>
        /// Writes the object with protobuf-net into a memory stream and returns a copy of its
        /// bytes.
        /// </summary>
        private byte[] Serialize(Object objToSerialize)
        {
            using MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, objToSerialize);

            return stream.ToArray();
        }

        private T Deserialize<T>(byte[] bytes)
        {
            using MemoryStream stream = new MemoryStream(bytes);
            return Serializer.Deserialize<T>(stream);
        }
    }
}
