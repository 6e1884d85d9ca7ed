using System;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>A user group of the server (name and identifier); its fields carry the names that 167's protobuf registration gives them.</summary>
    [Serializable]
    public class GroupInfo : UserGroupBaseInfo
    {
        private string name;
        private string description;
        private Guid? serverProjectGuid;
        private bool isBuiltIn;
        private bool isSubVendor;
        private short flags;

        public GroupInfo() { }

        public GroupInfo(Sid sid, string name, string description)
        {
            Sid = sid; this.name = name; this.description = description;
        }

        public string Name { get => name; set => name = value; }
        public string Description { get => description; set => description = value; }
        public Guid? ServerProjectGuid { get => serverProjectGuid; set => serverProjectGuid = value; }
        public bool IsBuiltIn { get => isBuiltIn; set => isBuiltIn = value; }
        public bool IsSubVendor { get => isSubVendor; set => isSubVendor = value; }
        public bool CanBatchDeleteResources { get; set; }
        public override UserOrGroup UserOrGroup => UserOrGroup.Group;
    }
}
