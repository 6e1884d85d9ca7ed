/*
 * Exception with the fixed message key ServerProject.DocumentRowDoesNotExistException from the
 * server message source. It has no fields of its own, so its serialization constructor and
 * GetObjectData only forward to UserException.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class DocumentRowDoesNotExistException : UserException
    {
        public DocumentRowDoesNotExistException()
            : base(ExceptionMessageSources.Server, "ServerProject.DocumentRowDoesNotExistException")
        {
        }

        protected DocumentRowDoesNotExistException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
