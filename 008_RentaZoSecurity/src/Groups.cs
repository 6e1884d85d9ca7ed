using System;

namespace RentaZo.Security
{
    /// <summary>
    /// Only Local has a fixed number; the others follow by position, Oidc being 5.
    /// </summary>
    [Serializable]
    public enum OriginType { Local = 0, AD, SAM, LT, Desktop, Oidc };

    public enum SubVendorType
    {
        None = 0,
        Manager = 1,
        User = 2
    }
}
