/*
 * Flat, XML-serializable snapshot of a resource's properties. fillFromResInfo copies the values
 * from a ResourceInfo. The two TimeStamp fields are hidden from XmlSerializer and written through
 * proxy properties that carry the raw uint time under the timestamp and datatimestamp elements.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using System.Xml.Serialization;

namespace RentaZo.Project.LogicAndData
{
    public class SimpleInfoOfOtherResources
    {
        public string typeOfResource;//mem,trad,bilingual
        public long dateOfLastModification;
        public Guid guid;
        public string name;
        public string desciption;
        public bool isReadOnly;
        public bool isDefault;
        public string directory;
        public string fileName;
        public OperationState operationState;
        public bool isPublished;
        [XmlIgnore]
        public TimeStamp timestamp;
        /// <summary>
        /// A new proxy is built from timestamp on each read; setting it rebuilds timestamp from the
        /// stored uint.
        /// </summary>
        [XmlElement("timestamp")]
        public DummyOtheResTimeStamp XmlSerializableTimeStampOfLastModification
        {
            get
            {
                return new DummyOtheResTimeStamp() { time = timestamp.Time };
            }
            set
            {
                timestamp = new TimeStamp(value.time);
            }
        }
        [XmlIgnore]
        public TimeStamp dataTimestamp;
        /// <summary>
        /// Works like the timestamp proxy, but for dataTimestamp and under the datatimestamp
        /// element.
        /// </summary>
        [XmlElement("datatimestamp")]
        public DummyOtheResTimeStamp XmlSerializableDataTimeStampOfLastModification
        {
            get
            {
                return new DummyOtheResTimeStamp() { time = dataTimestamp.Time };
            }
            set
            {
                dataTimestamp = new TimeStamp(value.time);
            }
        }
        public string LaguageCode;

        /// <summary>
        /// Carries only the uint time as public data that XmlSerializer can write; it needs the
        /// public parameterless constructor.
        /// </summary>
        public class DummyOtheResTimeStamp
        {
            public uint time;
            public DummyOtheResTimeStamp()
            {
            }
        }
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public SimpleInfoOfOtherResources()
        {
        }
        /// <summary>
        /// Copies the descriptive fields and wraps the resource's time stamp. typeOfResource,
        /// dateOfLastModification, dataTimestamp and LaguageCode keep their current values.
        /// </summary>
        public void fillFromResInfo(ResourceInfo resInfo)
        {
            this.guid = resInfo.Guid;
            this.name = resInfo.Name;
            this.desciption = resInfo.Description;
            this.directory = resInfo.Directory;
            this.fileName = resInfo.FileName;
            this.isDefault = resInfo.IsDefault;
            this.isPublished = resInfo.IsPublished;
            this.isReadOnly = resInfo.IsReadonly;
            this.operationState = resInfo.OperationState;
            this.timestamp = new TimeStamp(resInfo.TimeStamp);
        }
    }
}
