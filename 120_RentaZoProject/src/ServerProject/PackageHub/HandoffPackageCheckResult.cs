/*
 * Plain data holders that describe a checked handoff package. They record the heavy resources
 * (TMs, TBs, RDs) with their languages, flags for the project TM and TB, the documents it
 * contains, and the ids of light resources.
 */
using RentaZo.Project.HandoffDelivery;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject.PackageHub.Legacy
{
    /// <summary>
    /// Results of checking a package for unsynchronized resources.
    /// </summary>
    public class HandoffPackageCheckResult
    {
        /// <summary>
        /// The collections start empty so callers can add to them without null checks.
        /// </summary>
        public string PackageFilePath;
        public HandoffPackageInfo PackageInfo;
        public List<PackageHeavyResourceInfo> TMs = new List<PackageHeavyResourceInfo>();
        public List<PackageHeavyResourceInfo> TBs = new List<PackageHeavyResourceInfo>();
        public List<PackageHeavyResourceInfo> RDs = new List<PackageHeavyResourceInfo>();
        public bool ContainsProjectTM = false;
        public bool ContainsProjectTB = false;
        public List<PackageContainedDocumentInfo> ContainedDocuments = new List<PackageContainedDocumentInfo>();
        /// <summary>
        /// Being a set, the light resources hold no duplicate ids.
        /// </summary>
        public HashSet<Guid> ContainedLightResources = new HashSet<Guid>();
    }

    public class PackageHeavyResourceInfo
    {
        public Guid ResourceGuid { get; private set; }
        public string ResourceName { get; private set; }
        /// <summary>
        /// Holds the same list instance passed to the constructor, so UpdateLanguages also changes
        /// the caller's list.
        /// </summary>
        public List<string> ResourceLanguages { get; private set; }

        public PackageHeavyResourceInfo(Guid resourceGuid, string resourceName, List<string> resourceLanguages)
        {
            this.ResourceGuid = resourceGuid;
            this.ResourceName = resourceName;
            this.ResourceLanguages = resourceLanguages;
        }

        /// <summary>
        /// Appends only codes that are missing, including duplicates within the input. For an
        /// existing ["de"] and an input of ["de","fr","fr"], the result is ["de","fr"].
        /// </summary>
        public void UpdateLanguages(IEnumerable<string> languages)
        {
            foreach (var lang in languages)
            {
                if (!this.ResourceLanguages.Contains(lang))
                {
                    this.ResourceLanguages.Add(lang);
                }
            }
        }
    }

    /// <summary>
    /// The fields are readonly, so an instance cannot change after construction.
    /// </summary>
    public class PackageContainedDocumentInfo
    {
        public readonly Guid DocumentGuid;
        public readonly string DocumentName;
        public readonly string TargetLangCode;

        public PackageContainedDocumentInfo(Guid documentGuid, string documentName, string targetLangCode)
        {
            DocumentGuid = documentGuid;
            DocumentName = documentName;
            TargetLangCode = targetLangCode;
        }
    }
}
