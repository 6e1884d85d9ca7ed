using System;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// Holds the resource selector content information.
    /// </summary>
    public class ResourceSelectorContentInfo
    {
        /// <summary>
        /// One entry per language; each entry holds that language's resources and its preselected
        /// ids.
        /// </summary>
        public IEnumerable<ResourceSelectorLanguageInfo> LanguageResources { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceSelectorContentInfo"/> class.
        /// </summary>
        /// <param name="languageResources">The language resources.</param>
        public ResourceSelectorContentInfo(IEnumerable<ResourceSelectorLanguageInfo> languageResources)
        {
            this.LanguageResources = languageResources;
        }
    }

    /// <summary>
    /// Holds language-specific resources.
    /// </summary>
    public class ResourceSelectorLanguageInfo
    {
        /// <summary>
        /// Gets the language code.
        /// </summary>
        public String LanguageCode { get; private set; }

        /// <summary>
        /// Gets language resources.
        /// </summary>
        public IEnumerable<ResourceSelectorResourceInfo> Resources { get; private set; }

        /// <summary>
        /// Gets selected resource ids.
        /// </summary>
        public IEnumerable<Guid> SelectedResourceIds { get; private set;}

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceSelectorLanguageInfo"/> class.
        /// </summary>
        /// <param name="languageCode">The language code.</param>
        /// <param name="resources">The resources.</param>
        /// <param name="selectedResourceIds">The selected resource ids.</param>
        public ResourceSelectorLanguageInfo(String languageCode, IEnumerable<ResourceSelectorResourceInfo> resources, IEnumerable<Guid> selectedResourceIds)
        {
            this.LanguageCode = languageCode;
            this.Resources = resources;
            this.SelectedResourceIds = selectedResourceIds;
        }
    }

    /// <summary>
    /// Holds resource specific information
    /// </summary>
    public class ResourceSelectorResourceInfo
    {
        /// <summary>
        /// Gets the resource id.
        /// </summary>
        public Guid ResourceId { get; private set; }

        /// <summary>
        /// Gets the resource's name.
        /// </summary>
        public String ResourceName { get; private set; }

        /// <summary>
        /// Gets the location of the resource.
        /// </summary>
        public String Location { get; private set; }

        /// <summary>
        /// Gets whether the resource is reversed.
        /// </summary>
        public bool IsReversed { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceSelectorResourceInfo"/> class.
        /// </summary>
        /// <param name="resourceId">The resource id.</param>
        /// <param name="resourceName">The resource name.</param>
        /// <param name="location">The location of the resource.</param>
        public ResourceSelectorResourceInfo(Guid resourceId, string resourceName, string location, bool isReversed = false)
        {
            this.ResourceId = resourceId;
            this.ResourceName = resourceName;
            this.Location = location;
            this.IsReversed = isReversed;
        }
    }
}
