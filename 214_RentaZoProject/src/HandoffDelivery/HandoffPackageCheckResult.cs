using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery
{
    /// <summary>
    /// Result of reading a package. When IsValid is false, the remaining fields may be partly
    /// filled or left at their defaults.
    /// </summary>
    public class HandoffPackageCheckResult
    {
        public bool IsValid { get; set; }
        public string PackageFilePath { get; set; }
        public HandoffPackageInfo PackageInfo { get; set; }
        public bool ContainsProjectTM { get; set; }
        /// <summary>
        /// Lists start empty, so they are never null on a new result.
        /// </summary>
        public List<PackageHeavyResourceInfo> TMs { get; set; } = new List<PackageHeavyResourceInfo>();
        public bool ContainsProjectTB { get; set; }
        public List<PackageHeavyResourceInfo> TBs { get; set; } = new List<PackageHeavyResourceInfo>();
        public List<PackageHeavyResourceInfo> RDs { get; set; } = new List<PackageHeavyResourceInfo>();
        public List<PackageContainedDocumentInfo> ContainedDocuments { get; set; } = new List<PackageContainedDocumentInfo>();

        /// <summary>
        /// When the package is a server handoff package, this collection will contain the GUIDs of all
        /// non-project-owned resources that are contained in the package.
        /// </summary>
        public HashSet<Guid> ContainedLightResourcesIfServerPackage { get; set; } = new HashSet<Guid>();
    }
}
