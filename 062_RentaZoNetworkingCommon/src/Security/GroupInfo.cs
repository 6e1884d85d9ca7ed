using System;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>A user group of the server (name and identifier).</summary>
    [Serializable]
    public class GroupInfo
    {
        private string name;
        private Sid sid;
        private string description;

        public GroupInfo() { }

        public GroupInfo(Sid sid, string name, string description)
        {
            this.sid = sid; this.name = name; this.description = description;
        }

        public Sid Sid { get => sid; set => sid = value; }
        public string Name { get => name; set => name = value; }
        public string Description { get => description; set => description = value; }
        public bool Disabled { get; set; }
    }
}
