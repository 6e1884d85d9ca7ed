/*
 * Holds one displayed row for a package resource. The guid, name, type name and language are fixed
 * when the row is constructed, and only the ImportResource flag can be changed afterwards.
 */
using System;
namespace RentaZo.Project
{
    internal class PackageResourceDisplayedRecord
    {
        public Guid ResourceGuid
        {
            get;
            private set;
        }
        public string ResourceName
        {
            get;
            private set;
        }
        public string ResourceTypeName
        {
            get;
            private set;
        }
        public string Language
        {
            get;
            private set;
        }
        public bool ImportResource
        {
            get;
            set;
        }
        public PackageResourceDisplayedRecord(Guid resourceGuid, string resourceName, string resourceTypeName, string language)
        {
            ResourceGuid = resourceGuid;
            ResourceName = resourceName;
            ResourceTypeName = resourceTypeName;
            Language = language;
            // New rows start selected, so every resource is imported unless the flag is cleared.
            ImportResource = true;
        }
    }
}
