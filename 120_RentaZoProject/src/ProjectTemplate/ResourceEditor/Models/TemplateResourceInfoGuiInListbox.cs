using System;
using RentaZo.Common;

namespace RentaZo.Project.ProjectTemplate.ResourceEditor.Models
{
    internal class TemplateResourceInfoGuiInListbox
    {
        private string displayName;

        public Guid Id { get; private set; }

        public string Name { get; private set; }
        public string Url { get; private set; }

        public string DisplayName { get { return displayName; } }

        /// <summary>
        /// Used when there is no connection from the project to the server that contains the resource info.
        /// </summary>
        public TemplateResourceInfoGuiInListbox(Guid id, string name, string url, string selectedServerUrl)
        {
            Id = id;

            Name = name;
            Url = url;
            
            // The server prefix is left out when the resource has no URL or sits on the selected
            // server. For example, Url "srv2" and Name "TM1" on another server give "[srv2] TM1".
            if (string.IsNullOrEmpty(url) || url == selectedServerUrl)
            {
                displayName = name;
            }
            else
            {
                displayName = string.Format("[{0}] {1}", Url, Name);
            }
        }

        /// <summary>
        /// Creates an entry that only has a display name.
        /// </summary>
        public TemplateResourceInfoGuiInListbox(string displayName)
        {
            // Id is Guid.Empty, and Name and Url stay null for this entry. Only the display name
            // is set.
            Id = Guid.Empty;
            this.displayName = displayName;
        }

        public override string ToString()
        {
            return displayName;
        }
    }
}
