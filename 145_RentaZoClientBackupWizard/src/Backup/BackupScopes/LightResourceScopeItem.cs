using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.Common;
using System;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    /// <summary>
    /// Represents a light resource.
    /// </summary>
    internal class LightResourceScopeItem : ScopeItem
    {
        /// <summary>
        /// Creates a new light resource scope item.
        /// </summary>
        /// <param name="id"><inheritdoc cref="ScopeItem.Id" path="/summary"/></param>
        /// <param name="name"><inheritdoc cref="ScopeItem.Name" path="/summary"/></param>
        /// <param name="type"><inheritdoc cref="Type" path="/summary"/></param>
        public LightResourceScopeItem(Guid id, string name, string type) : base(id, name)
        {
            // A null type is rejected, so the localized lookup below must not return null for a
            // known type.
            this.Type = type ?? throw new ArgumentNullException(nameof(type));
        }

        /// <summary>
        /// Makes a new instance from a light resource file.
        /// </summary>
        /// <param name="resourceInfo">The light resource info.</param>
        public LightResourceScopeItem(ResourceInfoWithType resourceInfo) : this(resourceInfo.ResourceInfo.Guid, resourceInfo.ResourceInfo.Name, GetLocalizedType(resourceInfo.ResourceType))
        {
        }

        /// <summary>
        /// Makes a copy of <paramref name="other"/>.
        /// </summary>
        public LightResourceScopeItem(LightResourceScopeItem other)
            : this(other.Id, other.Name, other.Type)
        {
            // Selection and disabled state are copied so the clone starts out matching the
            // original.
            IsSelected = other.IsSelected;
            IsDisabled = other.IsDisabled;
        }

        /// <summary>
        /// Gets the light resource type.
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// Clones the current item.
        /// </summary>
        public override ScopeItem Clone()
        {
            return new LightResourceScopeItem(this);
        }

        /// <summary>
        /// Gets a localized string for <paramref name="type"/>.
        /// </summary>
        private static string GetLocalizedType(string type)
        {
            // Both resource type names map to one resource key, so they show the same label.
            if (type == "KeyboardShortcuts2")
            {
                type = "KeyboardShortcuts";
            }

            // The label comes from the resource key built from the type name, so each type needs a
            // matching resource string.
            return RentaZoResourceManager.Instance.GetString($"BackupWizard.LightResources.{type}");
        }
    }
}
