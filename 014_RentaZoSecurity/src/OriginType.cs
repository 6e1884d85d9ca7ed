/*
 * Serializable user-origin kinds, valued 0 to 5 in declaration order.
 */
using System;

namespace RentaZo.Security
{
    [Serializable]
    public enum OriginType
    {
        Local,
        AD,
        SAM,
        LT,
        Desktop,
        Oidc
    }
}
