/*
 * Exception with a fixed message key from the server message source, signalling that a document is
 * no longer assigned. It carries no data of its own, so serialization just passes through to
 * UserException.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Thrown when document is no longer assigned 
    /// </summary>
    [Serializable]
    public class DocumentNoLongerAssignedException : UserException
    {
        public DocumentNoLongerAssignedException()
            : base(ExceptionMessageSources.Server, "ServerProject.DocumentNoLongerAssigned")
        {
        }

        protected DocumentNoLongerAssignedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards to the base, with a SerializationFormatter permission demand attached.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
