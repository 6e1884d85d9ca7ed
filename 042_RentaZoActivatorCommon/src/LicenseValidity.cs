using System;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Both flags start false, and nothing here stops both being true together.
    /// </summary>
    public class LicenseValidity
    {
        /// <summary>
        /// Demo period is active if it is given and the valid until date is not yet reached.
        /// </summary>
        public bool GracePeriodIsActive;

        /// <summary>
        /// Demo period expired if it is given and the valid until date is already reached.
        /// </summary>
        public bool GracePeriodExpired;
    }
}
