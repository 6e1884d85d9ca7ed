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

        /// <summary>A group as 238's SecurityDAL reads it: the columns in the order of its NewGroup/UpdateGroup parameters.</summary>
        public GroupInfo(Sid sid, string name, string description, bool disabled, Guid? serverProjectGuid, bool isBuiltIn)
            : this(sid, name, description)
        {
            Disabled = disabled; this.serverProjectGuid = serverProjectGuid; this.isBuiltIn = isBuiltIn;
        }

        /// <summary>False when the member list of the Administrators group leaves out the built-in admin user (237's Group.SetGroupUsers).</summary>
        public static bool ValidateUserMembers(Sid groupSid, Sid[] userSids)
        {
            return groupSid != Sid.BuiltInSids.Administrators || Array.Exists(userSids, u => u == Sid.BuiltInSids.admin);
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
