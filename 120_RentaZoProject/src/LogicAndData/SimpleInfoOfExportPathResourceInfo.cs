/*
 * Flat, XML-serializable snapshot of an export path resource's properties. fillFromResInfo copies
 * the values from an ExportPathResourceInfo. The TimeStamp field is hidden from XmlSerializer and
 * written instead through a proxy property that carries its raw uint time under a timestamp
 * element.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using System.Xml.Serialization;
using RentaZo.Project.ExportPath;

namespace RentaZo.Project.LogicAndData
{
    public class SimpleInfoOfExportPathResourceInfo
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
        /// <summary>
        /// Excluded from XML; XmlSerializableTimeStampOfLastModification stands in for it.
        /// </summary>
        [XmlIgnore]
        public TimeStamp timestamp;
        public string ruleTpye;

        [XmlElement("timestamp")]
        public DummyExportPathTimeStamp XmlSerializableTimeStampOfLastModification
        {
            get
            {
                // Each read builds a new proxy object from the current timestamp, so changes made
                // to a returned proxy do not reach the timestamp.
                return new DummyExportPathTimeStamp() { time = timestamp.Time };
            }
            set
            {
                // On deserialization the TimeStamp is rebuilt from the stored uint.
                timestamp = new TimeStamp(value.time);
            }
        }

        /// <summary>
        /// Carries only the uint time so XmlSerializer can write it as plain public data;
        /// XmlSerializer needs the public parameterless constructor.
        /// </summary>
        public class DummyExportPathTimeStamp
        {
            public uint time;
            public DummyExportPathTimeStamp()
            {
            }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public SimpleInfoOfExportPathResourceInfo()
        {
        }
        public SimpleInfoOfExportPathResourceInfo(string newTypeOfResource, long newDateOfmodification, ResourceInfoWithLangPair newResInfo, ExportPathResourceInfo ePathResInfo)
        {
            this.typeOfResource = newTypeOfResource;
            this.dateOfLastModification = newDateOfmodification;
        }
        /// <summary>
        /// Copies every descriptive field from the export path resource, wraps its time stamp in a
        /// new TimeStamp and stores the rule type as a string; typeOfResource and
        /// dateOfLastModification are left as they are.
        /// </summary>
        public void fillFromResInfo(ExportPathResourceInfo ePathResInfo)
        {
            this.guid = ePathResInfo.Guid;
            this.name = ePathResInfo.Name;
            this.desciption = ePathResInfo.Description;
            this.directory = ePathResInfo.Directory;
            this.fileName = ePathResInfo.FileName;
            this.isDefault = ePathResInfo.IsDefault;
            this.isPublished = ePathResInfo.IsPublished;
            this.isReadOnly = ePathResInfo.IsReadonly;
            this.operationState = ePathResInfo.OperationState;
            this.timestamp = new TimeStamp(ePathResInfo.TimeStamp);
            this.ruleTpye = ePathResInfo.RuleType.ToString();
        }
    }
}
