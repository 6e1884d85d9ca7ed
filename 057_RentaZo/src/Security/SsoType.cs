using System;

namespace RentaZo.Security
{
    [Serializable]
    [Flags]
    public enum SsoType : int
    {
        None = 0,
        AD = 1, // Do not change the int value to preserve backward compatibility
        SAM = 2, // Do not change the int value to preserve backward compatibility
        /// <summary>
        /// Flags enum: Both equals 3 and is stored as that integer.
        /// </summary>
        Both = AD | SAM,
        // The names the login client uses: SSO for local (SAM) and for domain (AD) Windows accounts.
        LocalOnly = SAM,
        DomainOnly = AD
    }
}
