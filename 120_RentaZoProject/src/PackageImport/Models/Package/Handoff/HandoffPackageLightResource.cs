/*
 * Describes a light resource listed in a handoff package, adding an id, a path and an AddAsNew
 * flag to the base name, language and type.
 */
using System;

namespace RentaZo.Project.PackageImport.Models.Package.Handoff
{
    public class HandoffPackageLightResource : PackageLightResource
    {
        public HandoffPackageLightResource(Guid guid, string path, string name, string languageCode, string resourceType, bool addAsNew) :
            base(name, languageCode, resourceType)
        {
            Guid = guid;
            Path = path;
            AddAsNew = addAsNew;
        }

        public Guid Guid { get; }

        public string Path { get; }

        /// <summary>
        /// This is the only member that stays settable after construction, so the flag can be
        /// changed once the resource has been read.
        /// </summary>
        public bool AddAsNew { get; set; }
    }
}
