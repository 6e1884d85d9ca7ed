using System;
using System.Runtime.Serialization;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Binary-serialized credential. The OptionalField members allow data written without them to
    /// load, leaving them null or 0.
    /// </summary>
    [Serializable]
    public class Credential
    {
        public String address;
        [OptionalField]
        public String secondaryAddress;
        public DateTime expires;
        public bool isValid;
        [OptionalField]
        public int versionCapMajor;
        [OptionalField]
        public int versionCapMinor;

        public Credential(String addr, String secondaryAddr, DateTime exp, bool valid, int versionCapMajor, int versionCapMinor)
        {
            this.address = addr;
            this.secondaryAddress = secondaryAddr;
            this.expires = exp;
            this.isValid = valid;
            this.versionCapMajor = versionCapMajor;
            this.versionCapMinor = versionCapMinor;
        }
    }
}
