using System;

namespace RentaZo.Networking.Common.TMRepository
{
    /// <summary>A TM repository user matched by name.</summary>
    [Serializable]
    public class RepoUser
    {
        public string Name;
        public bool IsDisabled;
        public string Role;
    }
}
