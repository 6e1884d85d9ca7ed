/*
 * Defines one permission set for each kind of secured object, each deriving from PCRBase. Every
 * class pairs a Permissions enum with an override of getPermissionWithStringList. That override
 * casts each enum member to int and pairs it with a label fetched by resource key from
 * RentaZoResourceManager.Instance. The result is a PermissionWithStringList whose indexer finds
 * entries by those ids. Every set numbers its ordinary members upward from 1 and gives Admin the
 * value 1000.
 */
using RentaZo.Common;

namespace RentaZo.Security
{
    public class TranslationMemoryPCR : PCRBase
    {
        /// <summary>
        /// These values become the ids stored in PermissionWithString. The list indexer matches on
        /// them, so they must stay distinct within the enum.
        /// </summary>
        public enum Permissions
            { 
                Lookup = 1,
                Update = 2,
                Admin = 1000
            }

        /// <summary>
        /// Unlike the other classes here, builds the list in a local variable and returns it
        /// without assigning the inherited permissionList field.
        /// </summary>
        protected override PermissionWithStringList getPermissionWithStringList()
        {
            PermissionWithStringList res = new PermissionWithStringList();
            // Labels are fetched on every call of this method, so the text is whatever
            // RentaZoResourceManager returns at that moment.
            res.Add(new PermissionWithString((int)TranslationMemoryPCR.Permissions.Lookup,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.TM.Lookup")));
            res.Add(new PermissionWithString((int)TranslationMemoryPCR.Permissions.Update,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.TM.Update")));
            // The Admin label comes from the shared Perm.Common.Admin key, as in every class here
            // except CorpusPCR.
            res.Add(new PermissionWithString((int)TranslationMemoryPCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return res;
        }
    }

    public class TermbasePCR : PCRBase
    {
        /// <summary>
        /// Four levels; Review (3) has no counterpart in TranslationMemoryPCR.
        /// </summary>
        public enum Permissions
        {
            Lookup = 1,
            Modify = 2, 
            Review = 3,
            Admin = 1000
        }

        protected override PermissionWithStringList getPermissionWithStringList()
        {
            // Assigns a fresh list to the inherited permissionList field before filling it. Each
            // call therefore replaces what that field held, and it returns the same object it
            // stores.
            permissionList = new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)TermbasePCR.Permissions.Lookup,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.TB.Lookup")));
            // Modify is labelled from the Perm.TB.Update key, so the enum name and the resource
            // key differ.
            permissionList.Add(new PermissionWithString((int)TermbasePCR.Permissions.Modify,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.TB.Update")));
            permissionList.Add(new PermissionWithString((int)TermbasePCR.Permissions.Review,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.TB.Review")));
            permissionList.Add(new PermissionWithString((int)TermbasePCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return permissionList;
        }
    }

    public class ServerProjectPCR : PCRBase
    {
        public enum Permissions
        {
            Connect = 1,
            Admin = 1000
        }

        /// <summary>
        /// Only two entries, Connect (1) and Admin (1000), so looking up id 2 through the list
        /// indexer throws.
        /// </summary>
        protected override PermissionWithStringList getPermissionWithStringList()
        {
            permissionList = new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)ServerProjectPCR.Permissions.Connect,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.SP.Connect")));
            permissionList.Add(new PermissionWithString((int)ServerProjectPCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return permissionList;
        }
    }

    public class ForumPCR : PCRBase
    {
        /// <summary>
        /// Holds a fixed Guid, CreateForum, as a static readonly value, so every reader gets the
        /// same identifier.
        /// </summary>
        public static class GlobalPermissionObjects
        {
            public static readonly System.Guid CreateForum = new System.Guid("00000000-0000-0000-ffff-000000000001");
        }

        public enum Permissions
        {
            Read = 1,
            Post = 2,
            Admin = 1000
        }

        /// <summary>
        /// Builds the Read (1), Post (2) and Admin (1000) entries in that order. List position
        /// therefore differs from id: Admin sits at index 2 but is found with indexer argument
        /// 1000.
        /// </summary>
        protected override PermissionWithStringList getPermissionWithStringList()
        {
            permissionList = new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)ForumPCR.Permissions.Read,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Forum.Read")));
            permissionList.Add(new PermissionWithString((int)ForumPCR.Permissions.Post,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Forum.Post")));
            permissionList.Add(new PermissionWithString((int)ForumPCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return permissionList;
        }
    }

    public class ResourcePCR : PCRBase
    {
        public enum Permissions
        {
            Use = 1,
            Change = 2,
            Admin = 1000
        }

        /// <summary>
        /// Use, Change and Admin each take their own Perm.Resource key, except Admin, which shares
        /// Perm.Common.Admin.
        /// </summary>
        protected override PermissionWithStringList getPermissionWithStringList()
        {
            permissionList = new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)ResourcePCR.Permissions.Use,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Resource.Use")));
            permissionList.Add(new PermissionWithString((int)ResourcePCR.Permissions.Change,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Resource.Change")));
            permissionList.Add(new PermissionWithString((int)ResourcePCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return permissionList;
        }
    }

    public class CorpusPCR : PCRBase
    {
        public enum Permissions
        {
            Lookup = 1,
            MassLookup = 2, 
            View = 3,
            Edit = 4,	
            Approve = 5,
            Admin = 1000
        }

        /// <summary>
        /// Fetches every label through GetTrickyString with a null second argument rather than
        /// GetString. Admin uses its own Perm.RD.Admin key instead of the shared Perm.Common.Admin.
        /// </summary>
        protected override PermissionWithStringList getPermissionWithStringList()
        {
            permissionList = new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)CorpusPCR.Permissions.Lookup,RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Lookup", null)));
            permissionList.Add(new PermissionWithString((int)CorpusPCR.Permissions.MassLookup,RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.MassLookup", null)));
            permissionList.Add(new PermissionWithString((int)CorpusPCR.Permissions.View,RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.View", null)));
            permissionList.Add(new PermissionWithString((int)CorpusPCR.Permissions.Edit,RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Edit", null)));
            permissionList.Add(new PermissionWithString((int)CorpusPCR.Permissions.Approve,RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Approve", null)));
            permissionList.Add(new PermissionWithString((int)CorpusPCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Admin", null)));
            return permissionList;
        }
    }

    public class DiscussionTopicPCR : PCRBase
    {
        public enum Permissions
        {
            /// <summary>
            /// Guest takes id 1, the value the other sets here give to Lookup, Read, Use or
            /// Connect.
            /// </summary>
            Guest = 1, 
            Update = 2,
            Admin = 1000
        }

        protected override PermissionWithStringList getPermissionWithStringList()
        {
            permissionList = new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)DiscussionTopicPCR.Permissions.Guest,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.DiscussionTopic.Guest")));
            permissionList.Add(new PermissionWithString((int)DiscussionTopicPCR.Permissions.Update,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.DiscussionTopic.Update")));
            permissionList.Add(new PermissionWithString((int)DiscussionTopicPCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return permissionList;
        }
    }

    public class MusePCR : PCRBase
    {
        public enum Permissions
        {
            Lookup = 1,
            Update = 2,
            Admin = 1000
        }
        /// <summary>
        /// Matches TranslationMemoryPCR's enum names and ids but uses Perm.Muse keys and stores the
        /// list in permissionList.
        /// </summary>
        protected override PermissionWithStringList getPermissionWithStringList()
        {
            permissionList=new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)MusePCR.Permissions.Lookup,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Muse.Lookup")));
            permissionList.Add(new PermissionWithString((int)MusePCR.Permissions.Update,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Muse.Update")));
            permissionList.Add(new PermissionWithString((int)MusePCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return permissionList;
        }
    }
    public class ServerToServerConnectionPCR : PCRBase
    {
        public enum Permissions
        {
            Use = 1,
            Change = 2,
            Admin = 1000
        }

        /// <summary>
        /// Repeats ResourcePCR's ids (Use 1, Change 2, Admin 1000) under
        /// Perm.ServerToServerConnection keys. Ids overlap across classes, so a number only has
        /// meaning together with its class.
        /// </summary>
        protected override PermissionWithStringList getPermissionWithStringList()
        {
            permissionList = new PermissionWithStringList();
            permissionList.Add(new PermissionWithString((int)ServerToServerConnectionPCR.Permissions.Use,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.ServerToServerConnection.Use")));
            permissionList.Add(new PermissionWithString((int)ServerToServerConnectionPCR.Permissions.Change,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.ServerToServerConnection.Change")));
            permissionList.Add(new PermissionWithString((int)ServerToServerConnectionPCR.Permissions.Admin,RentaZo.Common.RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
            return permissionList;
        }

    }
}
