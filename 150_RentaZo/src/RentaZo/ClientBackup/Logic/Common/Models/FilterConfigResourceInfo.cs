/*
 * Carries a filter configuration resource through a backup. The base class holds the common
 * resource fields under resource type "FilterConfigs", and this class adds the filter name and its
 * additional properties. FromResourceInfo casts a live resource and copies it in, and
 * ToResourceInfo rebuilds the live filter config type from the saved values.
 */
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.DocConverterFramework.Sdk.ResFx;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    public class FilterConfigResourceInfo : LightResourceInfo {
        /// <summary>
        /// Public parameterless constructor for XmlSerializer, which creates the object and then
        /// fills its properties.
        /// </summary>
        public FilterConfigResourceInfo()
        {
        }

        /// <summary>
        /// "FilterConfigs" is not one of the language-bearing types, so the base constructor leaves
        /// LanguageCode unset.
        /// </summary>
        private FilterConfigResourceInfo(RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo resourceInfo)
            : base(resourceInfo, "FilterConfigs")
        {
            FilterName = resourceInfo.FilterName;
            AdditionalProperty = resourceInfo.AdditionalProperty;
            AdditionalPropertyExtensions = resourceInfo.AdditionalPropertyExtensions;
            FirstFilterConfigurationConverterName = resourceInfo.FirstFilterConfigurationConverterName;
        }

        public static FilterConfigResourceInfo FromResourceInfo(ResourceInfo resourceInfo)
        {
            // Throws InvalidCastException unless the argument is the DocConverterFramework filter
            // config type.
            return new FilterConfigResourceInfo((RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo)resourceInfo);
        }

        public override ResourceInfo ToResourceInfo()
        {
            return new RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo()
            {
                Guid = Guid,
                Name = Name,
                Description = Description,
                IsReadonly = IsReadOnly,
                Directory = Directory,
                FileName = FileName,
                OperationState = OperationState,
                IsPublished = IsPublished,
                TimeStamp = Timestamp,
                RestrictedProjectId = RestrictedProjectGuid,
                MasterResourceGuid = MasterProjectGuid,
                FilterName = FilterName,   
                AdditionalProperty = AdditionalProperty,
                AdditionalPropertyExtensions = AdditionalPropertyExtensions,
                FirstFilterConfigurationConverterName = FirstFilterConfigurationConverterName
            };
        }

        public string FilterName { get; set; }
        public string AdditionalProperty { get; set; }
        /// <summary>
        /// A nested list of strings, which XmlSerializer writes as nested list elements.
        /// </summary>
        public List<List<string>> AdditionalPropertyExtensions { get; set; }
        public string FirstFilterConfigurationConverterName { get; set; }
    }
}
