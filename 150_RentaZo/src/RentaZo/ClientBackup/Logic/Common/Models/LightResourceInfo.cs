/*
 * Holds the common descriptive fields of a small resource in an XML-serializable form for a
 * backup, and converts them back into a ResourceInfo. Data enters through the ResourceInfo
 * constructor or the SimpleInfoOfOtherResources constructor. Both chain into the protected
 * constructor, which sets every shared field, and data leaves through ToResourceInfo. ResourceType
 * decides whether a language code is kept and whether ToResourceInfo builds a
 * ResourceInfoWithLang. Subclasses add type-specific fields and override ToResourceInfo.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Project.LogicAndData;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read these subclasses, tagged with xsi:type,
    /// wherever a LightResourceInfo is declared.
    /// </summary>
    [XmlInclude(typeof(ExportPathResourceInfo)), XmlInclude(typeof(FilterConfigResourceInfo)),
     XmlInclude(typeof(ProjectTemplateResourceInfo))]
    public class LightResourceInfo
    {
        /// <summary>
        /// Needed by XmlSerializer, which creates the object empty and then sets the public
        /// properties.
        /// </summary>
        public LightResourceInfo()
        {
        }

        protected LightResourceInfo(string resourceType, Guid guid, string name, string description,
            bool isReadOnly, string directory, string fileName, OperationState operationState, bool isPublished,
            DateTime timeStamp, Guid restrictedProjectGuid, Guid masterProjectGuid)
        {
            ResourceType = resourceType;
            Guid = guid;
            Name = name;
            Description = description;
            IsReadOnly = isReadOnly;
            Directory = directory;
            FileName = fileName;
            OperationState = operationState;
            IsPublished = isPublished;
            Timestamp = timeStamp;
            RestrictedProjectGuid = restrictedProjectGuid;
            MasterProjectGuid = masterProjectGuid;
        }

        /// <summary>
        /// The chained constructor runs first, so ResourceType is already set when HasLanguage is
        /// checked in the body.
        /// </summary>
        public LightResourceInfo(ResourceInfo resourceInfo, string resourceType)
            : this(resourceType, resourceInfo.Guid, resourceInfo.Name, resourceInfo.Description, resourceInfo.IsReadonly,
                resourceInfo.Directory, resourceInfo.FileName, resourceInfo.OperationState,
                resourceInfo.IsPublished, resourceInfo.TimeStamp, resourceInfo.RestrictedProjectId, resourceInfo.MasterResourceGuid)
        {
            // For a type such as "SegRules" the language code comes from
            // GetAsResourceInfoWithLang; for other types LanguageCode stays null.
            if (HasLanguage)
                LanguageCode = resourceInfo.GetAsResourceInfoWithLang().LanguageCode;
        }

        /// <summary>
        /// This source has no restricted-project or master-resource ids, so both become Guid.Empty.
        /// LanguageCode is copied whatever the resource type.
        /// </summary>
        public LightResourceInfo(SimpleInfoOfOtherResources resourceInfo) : this(resourceInfo.typeOfResource, resourceInfo.guid, resourceInfo.name, resourceInfo.desciption, resourceInfo.isReadOnly, resourceInfo.directory, resourceInfo.fileName, resourceInfo.operationState, resourceInfo.isPublished, resourceInfo.dataTimestamp.AsUtcDateTime(), Guid.Empty, Guid.Empty)
        {
            LanguageCode = resourceInfo.LaguageCode;
        }

        /// <summary>
        /// Simply copies the saved properties into a ResourceInfo instance.
        /// </summary>
        /// <returns>ResourceInfo (or ResourceInfoWithLang, based on the type) instance filled in with the saved properties.</returns>
        public virtual ResourceInfo ToResourceInfo()
        {
            ResourceInfo resource;
            // ResourceType "Stopwords", for example, yields a ResourceInfoWithLang carrying
            // LanguageCode. Any other type gets a plain ResourceInfo, and the language code is
            // dropped.
            if (HasLanguage)
            {
                resource = new ResourceInfoWithLang()
                {
                    LanguageCode = LanguageCode
                };
            }
            else
                resource = new ResourceInfo();

            resource.Guid = Guid;
            resource.Name = Name;
            resource.Description = Description;
            resource.IsReadonly = IsReadOnly;
            resource.Directory = Directory;
            resource.FileName = FileName;
            resource.OperationState = OperationState;
            resource.TimeStamp = Timestamp;
            resource.IsPublished = IsPublished;
            resource.RestrictedProjectId = RestrictedProjectGuid;
            resource.MasterResourceGuid = MasterProjectGuid;
            return resource;
        }

        /// <summary>
        /// Exact, case-sensitive comparison against four type names; a null ResourceType gives
        /// false.
        /// </summary>
        private bool HasLanguage =>
            ResourceType == "IgnoreLists" || ResourceType == "SegRules" || ResourceType == "Stopwords" ||
            ResourceType == "AutoCorrect";

        public string ResourceType { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsReadOnly { get; set; }
        public string Directory { get; set; }
        public string FileName { get; set; }
        public OperationState OperationState { get; set; }
        public bool IsPublished { get; set; }
        /// <summary>
        /// Taken as is from a ResourceInfo, but converted with AsUtcDateTime from a
        /// SimpleInfoOfOtherResources.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public string LanguageCode { get; set; }
        public Guid RestrictedProjectGuid { get; set; }
        public Guid MasterProjectGuid { get; set; }

        /// <summary>
        /// See https://docs.microsoft.com/en-us/dotnet/framework/xml-and-soap/specifying-forward-compatible-schemas?view=netframework-4.8-
        /// for more details on how this works.
        ///
        /// This made it necessary to create our own serializer as well, because the default one generates an
        /// exception when deserializing an unknown XML element. For the details, see the implementation of 
        /// <see cref="Utils.ManualSerializer.Deserialize{TData}"/>.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
