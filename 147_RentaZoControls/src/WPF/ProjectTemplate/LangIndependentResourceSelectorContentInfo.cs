/*
 * Carries the data a language-independent resource selector starts from: the resources that can be
 * chosen, the ones already in the project, and a callback that receives the project's list after
 * each change. LangIndependentResourceInfo is an immutable record of one resource. The selector's
 * view model reads these records when it is built and creates new ones to hand to the callback.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    public class LangIndependentResourceSelectorContentInfo
    {
        public List<LangIndependentResourceInfo> AvailableResources { get; private set; }
        public List<LangIndependentResourceInfo> ProjectResources { get; private set; }
        public OnProjectResourcesChangedDelegate OnChanged { get; private set; }

        public LangIndependentResourceSelectorContentInfo(
            List<LangIndependentResourceInfo> availableResources,
            List<LangIndependentResourceInfo> projectResources,
            OnProjectResourcesChangedDelegate onChanged)
        {
            this.AvailableResources = availableResources;
            this.ProjectResources = projectResources;
            this.OnChanged = onChanged;
        }

        public delegate void OnProjectResourcesChangedDelegate(List<LangIndependentResourceInfo> projectResources);
    }

    public class LangIndependentResourceInfo
    {
        public Guid Id { get; private set; }
        public String Name { get; private set; }
        public Boolean IsPrimary { get; private set; }
        public String Url { get; private set; }
        public Boolean ShowLocation { get; private set; }

        public LangIndependentResourceInfo(Guid id, String name, Boolean isPrimary, String url, Boolean showLocation)
        {
            this.Id = id;
            this.Name = name;
            this.IsPrimary = isPrimary;
            this.Url = url;
            this.ShowLocation = showLocation;
        }

        /// <summary>
        /// ShowLocation is not assigned here, so it keeps its default of false. The selector view
        /// model uses this overload when it reports the project list through the callback.
        /// </summary>
        public LangIndependentResourceInfo(Guid id, String name, Boolean isPrimary, String url)
        {
            this.Id = id;
            this.Name = name;
            this.IsPrimary = isPrimary;
            this.Url = url;
        }
    }
}
