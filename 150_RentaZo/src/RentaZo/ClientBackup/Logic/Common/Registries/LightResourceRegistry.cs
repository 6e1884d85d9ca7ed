/*
 * Lists, registers and unregisters light resources of a fixed set of resource types through the
 * shared ResourceManager, and reads which resources a project references. Listing walks every type
 * in resourceTypes and tags each result with its type, so later calls can route back to the right
 * registry. Project references come from each type's options file in the project folder.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    using global::RentaZo.ClientBackup.Logic.Common.Models;
    using global::RentaZo.Common.ResFx;

    public class LightResourceRegistry : ILightResourceRegistry
    {
        /// <summary>
        /// Type names used both for listing and for reading project options files; a type missing
        /// here is never listed or backed up.
        /// </summary>
        private readonly string[] resourceTypes = new string[]
        {
            "VeldeVik",
            "AutoCorrect",
            "NonTrans",
            "IgnoreLists",
            "SegRules",
            "FilterConfigs",
            "PathRules",
            "QASettings",
            "TMSettings",
            "CorpusSettings",
            "Stopwords",
            "KeyboardShortcuts",
            "KeyboardShortcuts2",
            "WebSearch",
            "LQA",
            "FontSubstitution",
            "ProjectTemplate",
            "MTSettings",
        };

        public IEnumerable<ResourceInfoWithType> GetAllLightResources()
        {
            // Each resource is paired with the type it was listed under, because register and
            // unregister need the type to pick the registry.
            return this.resourceTypes.SelectMany(resourceType => ResourceManager.Instance.ListResources(resourceType, (ResourceFilterInfo)null)
                .Select(r => new ResourceInfoWithType(resourceType, r)));
        }

        /// <summary>
        /// Backup skips non-local resources and built-in defaults.
        /// </summary>
        public IEnumerable<ResourceInfoWithType> GetAllBackupableLightResources() =>
            this.GetAllLightResources().Where(r => r.ResourceInfo.IsLocal() && r.ResourceInfo.IsDefault == false);

        /// <summary>
        /// Guids are de-duplicated within one type only; a Guid referenced under two types appears
        /// twice.
        /// </summary>
        public IEnumerable<Guid> GetProjectLightResourceIds(string projectFolderPath) =>
            this.resourceTypes.SelectMany(resourceType => this.GetProjectLightResourceIds(projectFolderPath, resourceType));

        private IEnumerable<Guid> GetProjectLightResourceIds(string projectFolderPath, string resourceType)
        {
            var resourceIds = new HashSet<Guid>();

            // The options file name is derived per resource type and looked up directly in the
            // project folder.
            var optionsFilePath = Path.Combine(projectFolderPath, ResourceStorage.GetOptionsFileName(resourceType, null));
            if (!File.Exists(optionsFilePath))
            {
                // A project without an options file for this type simply references none.
                return Array.Empty<Guid>();
            }

            using (var fileStream = File.OpenRead(optionsFilePath))
            {
                using (var xmlReader = new XmlTextReader(fileStream))
                {
                    // With no resolver, the reader does not fetch external DTDs or entities named
                    // in the file.
                    xmlReader.XmlResolver = null;
                    while (xmlReader.ReadToFollowing("ResourceRef"))
                    {
                        // Every ResourceRef element is read for its Guid attribute; a value that
                        // is not a parsable Guid makes the Guid constructor throw and ends the
                        // read.
                        xmlReader.MoveToAttribute("Guid");
                        resourceIds.Add(new Guid(xmlReader.Value));
                    }
                }

                return resourceIds;
            }
        }

        public void UnregisterLightResource(string resourceType, Guid resourceGuid)
        {
            ResourceManager.Instance.GetResourceRegistry(resourceType).RemoveEntry(resourceGuid);
            // The in-memory change is written to that type's registration file at once, so each
            // call persists on its own.
            ResourceManager.Instance.SaveRegistrationFile(resourceType);
        }

        public void RegisterLightResource(ResourceInfo resourceInfo, string resourceType)
        {
            ResourceManager.Instance.GetResourceRegistry(resourceType).AddEntry(new ResourceItem(resourceInfo));
            ResourceManager.Instance.SaveRegistrationFile(resourceType);
        }

        /// <summary>
        /// Reloaded once the client resource manager, which the start (ClientApplication.InitResFx) makes in the background,
        /// has loaded them: a reload beside its first load added every entry twice.
        /// </summary>
        public void Reload()
        {
            global::RentaZo.Controls.ResFx.ClientResourceManager.EnsureCreatedAsync().Wait();
            ResourceManager.Instance.ReloadAllRegistries(false);
        }
    }
}
