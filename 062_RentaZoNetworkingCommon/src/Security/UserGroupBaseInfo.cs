using System;
using RentaZo.Security;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>What a server user and a server group share: identity, state, language pairs and origin.</summary>
    [Serializable]
    public abstract class UserGroupBaseInfo : IAccountInfo
    {
        private Sid sid;
        private bool disabled;
        private bool deactivated;
        private string languagePairs;
        private OriginType originType;
        private string originDescription;

        public Sid Sid { get => sid; set => sid = value; }
        public bool Disabled { get => disabled; set => disabled = value; }
        public bool Deactivated { get => deactivated; set => deactivated = value; }
        public string LanguagePairs { get => languagePairs; set => languagePairs = value; }
        public OriginType OriginType { get => originType; set => originType = value; }
        public string OriginDescription { get => originDescription; set => originDescription = value; }
        public abstract UserOrGroup UserOrGroup { get; }
    }
}
