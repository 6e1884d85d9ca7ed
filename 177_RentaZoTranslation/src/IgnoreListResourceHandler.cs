using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;
using RentaZo.Security.Model.WCF;

using RentaZo.Translation.IgnoreLists.Converters;
using RentaZo.Common.Interfaces;
using ProtoBuf;

namespace RentaZo.Translation
{
	/// <summary>
	/// Callback handling for ignore words; implements the necessary methods to make RentaZo.Common.ResFx.SessionResourceManager work
	/// with ignore lists, and contains the procedures to load and save (deserialize and serialize) ignore lists as well.
	/// </summary>
	public class IgnoreListResourceHandler: IncrementalResourceHandlerBase
	{
	    public IgnoreListResourceHandler()
            : base(
                // One list a language, project specific (ProjectDocument loads and saves it as project settings); the form
                // with the task-node, dialog and lock arguments of the other version keeps none of them and is not project specific.
                resourceType: new ResourceTypeInfo(
                    name: "IgnoreLists",
                    resourceSharingMode: ResourceSharingMode.MultiSharedReadWrite,
                    languageMode: LanguageMode.Multi,
                    resourceInfoType: null,
                    propertyFormHelpId: null,
                    supportsCreateNew: true,
                    projectAssociation: ResourceAssociationType.Benchmark,
                    associationMultiplicity: ResourceAssociationMultiplicity.ProjectToMultiple,
                    projectSpecific: true,
                    hasDefaultsInstalled: false,
                    installedDefaultSelector: null,
                    dataVersion: ResourceTypeInfo.DefaultDataVersion,
                    numericId: 0))
	    {
	    }

        #region ISessionResourceManager Overrides
        /// <summary>
        /// Creates an empty ResourceInfo object (no type or name specified).
        /// </summary>
        /// <returns>an empty ResourceInfo object</returns>
        public override ResourceInfo CreateResourceInfo(params object[] pars)
        {
            return new ResourceInfoWithLang();
        }
        #endregion

		#region Particular Resource Type Implementations
        public override System.Object CreateEmptyResourceObject()
		{
			// server creates empty resource this way
			return new IgnoreListData();
		}

		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			// clients that create the resource locally use this - currently the only client is the old client, that 
			// never creates new ignore lists
			return new IgnoreListData();
		}

        public override void SaveDataContent(Stream stream, object data)
        {
            var listData = (IgnoreListData)data;

            if (listData.DataIsOnServerSide)
            {
                // To have the changes in the correct order we should be order by timestamp since the Deleted field may be changed
                // it is needed because if old entry is removed and re-added they will be stored in two ranges
                // the first range in the changelog contains 0 and the second the timestamps.
                // i.e.
                // thing1
                // thing2 timestamp1
                // thing deleted timestamp2
                // thing timestamp3
                listData.Sort(delegate (IgnoreListDataItem x, IgnoreListDataItem y) { return  ((IIncrementalResourceDataItem)x).Timestamp.CompareTo(((IIncrementalResourceDataItem)y).Timestamp);});
            }

            DateTime lastTimestamp = TimeStampHelper.MinTimeStamp;
            using (var sw = new StreamWriter(stream, Encoding.UTF8))
            {
                foreach (IgnoreListDataItem item in listData)
                {
                    if (!listData.DataIsOnServerSide)
                    {
                        if (!((IIncrementalResourceDataItem)item).Deleted)
                            sw.WriteLine(item.Data);
                    }
                    else
                    {
                        IIncrementalResourceDataItem incrItem = (IIncrementalResourceDataItem)item;
                        sw.WriteLine("{0}\t{1}{2}",
                            lastTimestamp != incrItem.Timestamp ? TimeStampHelper.ToString(incrItem.Timestamp) : "", 
                            item.Data, 
                            incrItem.Deleted ? "\tdeleted" : "");
                        lastTimestamp = incrItem.Timestamp;
                    }
                }
            }
        }

        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            IgnoreListData result = new IgnoreListData();

            using( StreamReader sr = new StreamReader(stream, Encoding.UTF8) )
            {
                bool withTimestamp = false;
                bool determined = false;

                string line;
                //the timestamp entries without one get: the previous line's, or a fallback for old leading entries
                DateTime fallbackTimestamp = TimeStampHelper.NewTimeStamp();
                while( (line = sr.ReadLine()) != null )
                {
                    if( 0 == line.Trim().Length )
                        continue;

                    if (!determined)
                    {
                        withTimestamp = line.Contains("\t");
                        if (withTimestamp)
                            result.DataIsOnServerSide = true;

                        determined = true;
                    }

                    IgnoreListDataItem item;
                    if( !withTimestamp )
                    {
                        item = new IgnoreListDataItem(line);
                    }
                    else
                    {
                        string[] parts = line.Split('\t');

                        if (parts.Length > 1)
                        {
                            item = new IgnoreListDataItem(parts[1]);

                            ((IIncrementalResourceDataItem)item).Timestamp = (parts[0].Length == 0) ? fallbackTimestamp : TimeStampHelper.Parse(parts[0]);
                            fallbackTimestamp = ((IIncrementalResourceDataItem)item).Timestamp;

                            if (parts.Length > 2 && parts[2].ToLower(CultureInfo.InvariantCulture) == "deleted")
                                ((IIncrementalResourceDataItem)item).Deleted = true;
                        }
                        else
                        {
                            item = new IgnoreListDataItem(line);
                        }
                    }
                    result.Add(item);
                }
            }

            return result;
        }

        public override IDataWithTimestamp GetChanges(DateTime timestampOfOriginal, IDataWithTimestamp data)
        {
            var changeData = new IncrementalChangeData<IgnoreListDataItem>();

            foreach (IgnoreListDataItem item in (IgnoreListData)data)
            {
                IIncrementalResourceDataItem incrItem = (IIncrementalResourceDataItem)item;
                if (incrItem.Timestamp > timestampOfOriginal)
                {
                    if (incrItem.Deleted)
                        changeData.RemoveItem(item);
                    else
                        changeData.AddNew(item);
                }
            }

            return changeData;
        }

        public override DateTime ApplyChanges(object changeSet, IDataWithTimestamp currentData)
        {
            DateTime timestampOfThisChange = TimeStampHelper.NewTimeStamp();

            IncrementalChangeData<IgnoreListDataItem> changes = (IncrementalChangeData<IgnoreListDataItem>)changeSet;

            if (changes == null)
                return timestampOfThisChange;

            IgnoreListData list = (IgnoreListData)currentData;

            // First applying the removes
            foreach (IgnoreListDataItem changedItem in changes.DeleteList)
            {
                if (list.DataIsOnServerSide)
                {
                    foreach (IgnoreListDataItem currentItem in list)
                    {
                        if (currentItem.Data == changedItem.Data)
                        {
                            if (((IIncrementalResourceDataItem)currentItem).Deleted)
                                break;

                            ((IIncrementalResourceDataItem)currentItem).Deleted = true;
                            ((IIncrementalResourceDataItem)currentItem).Timestamp = timestampOfThisChange;
                            break;
                        }
                    }
                }
                else
                {
                    if( list.Contains(changedItem.Data) )
                        list.Remove(changedItem);
                }
            }

            // Applying the adds
            foreach (IgnoreListDataItem changedItem in changes.NewList)
            {
                if (list.DataIsOnServerSide)
                {
                    bool found = false;
                    foreach (IgnoreListDataItem currentItem in list)
                    {
                        if (currentItem.Data == changedItem.Data)
                        {
                            found = true;
                            if (((IIncrementalResourceDataItem)currentItem).Deleted)
                            {
                                ((IIncrementalResourceDataItem)currentItem).Timestamp = timestampOfThisChange;
                                ((IIncrementalResourceDataItem)currentItem).Deleted = false;
                            }
                            break;
                        }
                    }

                    if (!found)
                    {
                        ((IIncrementalResourceDataItem)changedItem).Timestamp = timestampOfThisChange;
                        list.Add(changedItem);
                    }
                }
                else
                {
                    if (!list.Contains(changedItem.Data))
                        list.Add(changedItem);
                        
                }
            }

            return timestampOfThisChange;
        }

        #region Serialization Interface

        /// <summary>
        /// This method serializes an object to a byte array. With this method other modules can use the serialization method which is used by the container.
        /// You can choose to use Protobuf or the default BinaryFormatter.
        /// Using BinaryFormatter is not recommended because of Microsoft security limitations, https://docs.microsoft.com/en-us/dotnet/api/system.runtime.serialization.formatters.binary.binaryformatter?view=net-5.0#Constructors
        /// 
        /// If you are working with collections remark that this serializer does not wrap primitive types, meaning that IEnumerable and Queue is not supported.
        /// 
        /// </summary>
        /// <param name="objToSerialize">Object to serialize.</param>
        /// <returns>The serialized byte array.</returns>
        public override byte[] Serialize(IDataWithTimestamp objToSerialize, bool useProtobufIfPossible)
        {
            if (useProtobufIfPossible)
                return Serialize(((IncrementalChangeData<IgnoreListDataItem>)objToSerialize).ToDto());
            else
                return base.Serialize(objToSerialize, useProtobufIfPossible);
        }

        /// <summary>
        /// This method Deserialize an object from a byte array. With this method other modules can use the serialization method which is used by the container.
        /// 
        /// If you are working with collections remark that this serializer does not wrap primitive types, meaning that IEnumerable and Queue is not supported.
        /// </summary>
        /// <param name="bytes">Serialized object as a byte array.</param>
        /// <returns>The deserialized object.</returns>
        public override IDataWithTimestamp Deserialize(byte[] bytes, bool useProtobufIfPossible)
        {
            if (useProtobufIfPossible)
                return Deserialize<IncrementalChangeDataDto<IgnoreListDataItemDto>>(bytes).ToModel();
            else
                return base.Deserialize(bytes, useProtobufIfPossible);
        }

        /// <summary>
        /// This method serializes an object to a byte array. With this method other modules can use the serialization method which is used by the container.
        /// You can choose to use Protobuf or the default BinaryFormatter.
        /// Using BinaryFormatter is not recommended because of Microsoft security limitations, https://docs.microsoft.com/en-us/dotnet/api/system.runtime.serialization.formatters.binary.binaryformatter?view=net-5.0#Constructors
        /// 
        /// If you are working with collections remark that this serializer does not wrap primitive types, meaning that IEnumerable and Queue is not supported.
        /// 
        /// </summary>
        /// <param name="objToSerialize">Object to serialize.</param>
        /// <returns>The serialized byte array.</returns>
        public override byte[] SerializeList(List<IDataWithTimestamp> objToSerialize, bool useBinaryFormatter)
        {
            if (!useBinaryFormatter)
                return Serialize(objToSerialize.Select(x => ((IgnoreListData)x).ToDto()).ToList());
            else
                return SerializationHelper.SerializeToMemory(objToSerialize, CompatibilitySerializationBinder.Instance).ToArray();
        }

        /// <summary>
        /// This method Deserialize an object from a byte array. With this method other modules can use the serialization method which is used by the container.
        /// 
        /// If you are working with collections remark that this serializer does not wrap primitive types, meaning that IEnumerable and Queue is not supported.
        /// </summary>
        /// <param name="bytes">Serialized object as a byte array.</param>
        /// <returns>The deserialized object.</returns>
        public override List<IDataWithTimestamp> DeserializeList(byte[] bytes, bool useBinaryFormatter)
        {
            if (!useBinaryFormatter)
                return Deserialize<List<IgnoreListDataDto>>(bytes).Select(x => x.ToModel() as IDataWithTimestamp).ToList();
            else
                using (MemoryStream ms = new MemoryStream(bytes))
                    return (List<IDataWithTimestamp>)SerializationHelper.DeserializeFromMemory(ms, CompatibilitySerializationBinder.Instance);
        }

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
                return Serializer.Deserialize<T>(stream);
        }
        #endregion

        #endregion
    }
}
