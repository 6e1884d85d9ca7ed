using RentaZo.Controls.Security;
using RentaZo.Networking.Common.Security;
using System.Drawing;

namespace RentaZo.TranslationEnvironment.MT.GUI.Legacy
{
    // Class that represents Groups rows in  the usable multilanguage GroupSelector
    public class GroupInfoGui
    {
        private readonly GroupInfo groupInfo;

        public GroupInfoGui(GroupInfo groupInfo)
        {
            this.groupInfo = groupInfo;
        }

        //The group selector is a hack because GroupInfo has no selected property
        public bool IsSelected { get; set; }

        public GroupInfo GetGroupInfo()
        {
            return groupInfo;
        }

        /// <summary>
        /// Status, Name and Description are read from the wrapped group on every access, and
        /// GetStatusImage is called each time Status is read.
        /// </summary>
        public Image Status => groupInfo.GetStatusImage();
        public string Name => groupInfo.Name;
        public string Description => groupInfo.Description;
    }
}
