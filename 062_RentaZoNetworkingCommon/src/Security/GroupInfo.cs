using System;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>A user group of the server (name and identifier).</summary>
    [Serializable]
    public class GroupInfo : UserGroupBaseInfo
    {
        private string name;
        private string description;
        private bool isSubVendor;

        public GroupInfo() { }

        public GroupInfo(Sid sid, string name, string description)
        {
            Sid = sid; this.name = name; this.description = description;
        }

        public string Name { get => name; set => name = value; }
        public string Description { get => description; set => description = value; }
        public bool IsSubVendor { get => isSubVendor; set => isSubVendor = value; }
        public override UserOrGroup UserOrGroup => UserOrGroup.Group;
    }
}
