using System.ComponentModel;
using System.Drawing;
using RentaZo.Controls.Security;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Read-only wrapper exposing a group's fields as properties so a list can bind to them.
    /// </summary>
    public class GroupInfoGui
    {
        private readonly GroupInfo groupInfo;

        public GroupInfoGui(GroupInfo groupInfo)
        {
            this.groupInfo = groupInfo;
        }

        /// <summary>
        /// A method rather than a property, which keeps the wrapped object out of the bound
        /// columns.
        /// </summary>
        public GroupInfo GetGroupInfo()
        {
            return groupInfo;
        }

        /// <summary>
        /// The name of the group.
        /// </summary>
        public string Name { get { return groupInfo.Name; } }

        /// <summary>
        /// The image displayed in the group's row of the group list.
        /// </summary>
        public Image Status
        {
            get
            {
                // The image and its tooltip both come from the wrapped group, so they stay
                // consistent.
                return groupInfo.GetStatusImage();
            }
        }

        /// <summary>
        /// The description of the groups.
        /// </summary>
        public string Description { get { return groupInfo.Description; } }

        /// <summary>
        /// If true, the group is disabled.
        /// </summary>
        public bool Disabled { get { return groupInfo.Disabled; } }

        /// <summary>
        /// If true, the group is deactivated.
        /// </summary>
        public bool Deactivated { get { return groupInfo.Deactivated; } }

        /// <summary>
        /// The tooltip to display if the mouse hovers over the icon displayed in the row representing this group.
        /// </summary>
        public string StatusTooltip
        {
            get
            {
                return groupInfo.GetStatusString();
            }
        }
    }
}
