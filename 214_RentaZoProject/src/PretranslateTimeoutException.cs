/*
 * Raised with the fixed message key for a pretranslation server timeout, and carries the Guid of
 * the affected document so callers can tell which document failed.
 */
using RentaZo.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Project
{
    [Serializable]
    public class PretranslateTimeoutException : UserException
    {
        public readonly Guid DocGuid;

        public PretranslateTimeoutException(Guid docGuid)
            : base(ExceptionMessageSources.None, "Project.PreTranslateController.ServerTimeout")
        {
            this.DocGuid = docGuid;
        }

        #region ISerializable Members

        // This method is called when the object is serialized.
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The Guid is stored under "DocGuid", the same name the deserializing constructor
            // reads, so DocGuid survives a serialization round trip.
            info.AddValue("DocGuid", DocGuid);
        }

        // This constructor is called when the object
        // is deserialized.
        protected PretranslateTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.DocGuid = (System.Guid)info.GetValue("DocGuid", typeof(System.Guid));
        }
        #endregion //ISerializable Members
    }
}
