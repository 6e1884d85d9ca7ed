using System;

namespace RentaZo.Controls
{
    /// <summary>
    /// A recent or pinned project template in the start lists: the description line shows the template's server
    /// (empty for a local template). Command 4 (create the project online) is enabled only for a server template
    /// that can still be used.
    /// </summary>
    public class RecentTemplateListBoxItem : RecentListBoxItem
    {
        private bool canBeUsed = true;

        public string ServerAddress => description;

        public string ResourceDescription
        {
            get { return resourceDescription; }
            set
            {
                resourceDescription = value;
                fireItemChangedEvent();
            }
        }

        public bool IsLocalOrPinnedResource { get; set; }

        public void Set(Guid guid, string name, string serverAddress, string resourceDescription, bool canBeUsed)
        {
            this.resourceDescription = resourceDescription;
            this.canBeUsed = canBeUsed;
            Set(guid, name, serverAddress);
        }

        public override bool IsCommandEnabled(int id)
        {
            if (id == 4)
                return canBeUsed && !string.IsNullOrEmpty(ServerAddress);
            return base.IsCommandEnabled(id);
        }
    }
}
