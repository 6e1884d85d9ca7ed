/*
 * Carries an export path rule resource through a backup. The base class keeps the common fields
 * under resource type "PathRules", and this class adds the rule type, stored as a string. It is
 * built by casting a live resource in FromResourceInfo, or from a
 * SimpleInfoOfExportPathResourceInfo, and ToResourceInfo rebuilds the live type.
 */
using System;
using RentaZo.Common.ResFx;
using RentaZo.Project.LogicAndData;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    public class ExportPathResourceInfo : LightResourceInfo
    {
        public ExportPathResourceInfo()
        {
        }

        private ExportPathResourceInfo(Project.ExportPath.ExportPathResourceInfo resourceInfo)
            : base(resourceInfo, "PathRules")
        {
            RuleType = resourceInfo.RuleType.ToString();
        }

        public static ExportPathResourceInfo FromResourceInfo(ResourceInfo resourceInfo)
        {
            // The cast throws InvalidCastException when the argument is any other ResourceInfo
            // subtype, so callers must pass only export path resources.
            return new ExportPathResourceInfo((Project.ExportPath.ExportPathResourceInfo)resourceInfo);
        }

        /// <summary>
        /// This source has no restricted-project or master-resource ids, so both are set to
        /// Guid.Empty, and its timestamp is converted through AsUtcDateTime.
        /// </summary>
        public ExportPathResourceInfo(SimpleInfoOfExportPathResourceInfo resourceInfo) : base("PathRules", resourceInfo.guid, resourceInfo.name, resourceInfo.desciption, resourceInfo.isReadOnly, resourceInfo.directory, resourceInfo.fileName, resourceInfo.operationState, resourceInfo.isPublished, resourceInfo.timestamp.AsUtcDateTime(), Guid.Empty, Guid.Empty)
        {
            RuleType = resourceInfo.ruleTpye;
        }

        public override ResourceInfo ToResourceInfo()
        {
            // RuleType is parsed back by enum member name, ignoring case; Enum.Parse throws if
            // RuleType is null or names no member.
            return new Project.ExportPath.ExportPathResourceInfo()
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
                RuleType = (Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType)Enum.Parse(typeof(Project.ExportPath.ExportPathResourceInfo.ExportPathRuleType), RuleType, ignoreCase: true)
            };
        }

        public string RuleType { get; set; }
    }
}
