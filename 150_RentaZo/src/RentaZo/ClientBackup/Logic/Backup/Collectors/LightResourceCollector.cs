/*
 * Backs up light resources from the light resource registry, each a single file archived under
 * Resources/<resource type>. Its metadata entry stores the resource timestamp in UTC and a
 * resource info whose class depends on the type string. Selection, missing-item detection and
 * schedule pruning all use ids built from the resource's Guid and name.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Schedule;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class LightResourceCollector : Collector<ResourceInfoWithType>
    {
        public const string LightResourcesDestinationFolderName = @"Resources";

        private readonly ILightResourceRegistry lightResourceRegistry;

        public LightResourceCollector(BackupInfo backupInfo, BackupSettings backupSettings, ILightResourceRegistry lightResourceRegistry)
            : base(backupInfo, backupSettings)
        {
            this.lightResourceRegistry = lightResourceRegistry ?? throw new ArgumentNullException(nameof(lightResourceRegistry));
        }

        public override string DestinationFolderName => LightResourcesDestinationFolderName;

        protected override void CollectFiles(ResourceInfoWithType item)
        {
            var resourceType = item.ResourceType;
            var resource = item.ResourceInfo;

            // AddFileArchive throws IOException when the file is gone, and Collect turns that into
            // a warning for this item.
            AddFileArchive(
                resource.Path,
                Path.Combine(DestinationFolderName, resourceType),
                CreateBackupItemId(item));
        }

        protected override void CollectMetaData(ResourceInfoWithType item)
        {
            var light = item.ResourceInfo;

            if (BackupInfo.LightResources == null)
            {
                BackupInfo.LightResources = new List<ExtendedResourceInfo<LightResourceInfo>>();
            }

            BackupInfo.LightResources.Add(new ExtendedResourceInfo<LightResourceInfo>
            {
                LastModified = light.TimeStamp.ToUniversalTime(),
                ResourceInfo = CreateLightResourceInfo(item),
            });
        }

        private LightResourceInfo CreateLightResourceInfo(ResourceInfoWithType item)
        {
            var resourceType = item.ResourceType;
            var resource = item.ResourceInfo;

            // Three type strings get a specialised info class; any other type, including an
            // unknown one, falls back to a plain LightResourceInfo carrying the type string.
            return resourceType switch
            {
                "PathRules" => ExportPathResourceInfo.FromResourceInfo(resource),
                "FilterConfigs" => FilterConfigResourceInfo.FromResourceInfo(resource),
                "ProjectTemplate" => ProjectTemplateResourceInfo.FromResourceInfo(resource),
                _ => new LightResourceInfo(resource, resourceType),
            };
        }

        protected override IEnumerable<ResourceInfoWithType> GetItems()
        {
            // Taken when all light resources are backed up or when SelectedLightResources contains
            // its Guid-and-name id; a null set selects nothing.
            return lightResourceRegistry.GetAllBackupableLightResources().Where(r =>
                backupSettings.BackupAllLightResources || (
                    backupSettings.SelectedLightResources?.Contains(CreateBackupItemId(r)) ?? false
                ));
        }

        protected override BackupItemId CreateBackupItemId(ResourceInfoWithType item)
        {
            return new BackupItemId(item.ResourceInfo.Guid, item.ResourceInfo.Name);
        }

        protected override HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings)
        {
            // Back-up-all passes null, so nothing is reported missing; otherwise selected ids
            // absent from the registry are returned.
            return GetDeletedItems(
                settings.BackupAllLightResources ? null : settings.SelectedLightResources,
                lightResourceRegistry.GetAllBackupableLightResources().Select(CreateBackupItemId).ToHashSet());
        }

        protected override HashSet<BackupItemId> GetSelectedItemsFromSchedule(ScheduledBackupConfig schedule)
        {
            // Returns the schedule's own set, so the caller's pruning reaches the saved schedule.
            return schedule.SelectedLightResources;
        }

        protected override string MissingItemsHeaderKey => "BackupWizard.LogDetailsView.Warnings.DeletedLightResources";
    }
}
