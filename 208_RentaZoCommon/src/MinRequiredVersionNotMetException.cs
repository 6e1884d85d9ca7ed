using System;
using RentaZo.Common;
using RentaZo.Common.Resources;

namespace RentaZo.Common
{
    /// <summary>
    /// Represents an error condition where a project or document needs a RentaZo version of a higher version that is actually running.
    /// </summary>
    [Serializable()]
    public class MinRequiredVersionNotMetException : Exception
    {
        /// <summary>
        /// The message is localized once, at construction, from the specific-version resource
        /// string; the serialization constructor restores only that base message.
        /// </summary>
        public MinRequiredVersionNotMetException(MinRequiredVersion.Version specificVersion, MinRequiredVersion.CheckReason reasonForCheckingVersion)
            : base(MinRequiredVersion.GetLocalizedErrorMessageString(reasonForCheckingVersion, specificVersion))
        {
        }

        /// <summary>
        /// Lists every family of the constraint by its required build, e.g. "9.3.100, 10.0.5".
        /// </summary>
        public MinRequiredVersionNotMetException(MinRequiredVersion minRequiredVersion, MinRequiredVersion.CheckReason reasonForCheckingVersion)
            : base(MinRequiredVersion.GetLocalizedErrorMessageString(reasonForCheckingVersion, minRequiredVersion))
        {
        }

        protected MinRequiredVersionNotMetException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
