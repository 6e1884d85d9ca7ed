/*
 * Carries two Guids, mqProjectGuid and fileId, as one immutable record value. Equality, hashing,
 * text output and deconstruction each read the same two readonly fields, in declaration order.
 * Both fields are value types, so a with expression or Deconstruct copies them outright and
 * nothing is shared between instances.
 */
using System;
using ProtoBuf;
using RentaZo.Common.Job;
using RentaZo.Common.Framework;
using RentaZo.Common.Telemetry;
using RentaZo.Security.Model;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ContentProvider;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record  DeliverProjectToCustomerPortalWithUploadedFile_REQUEST
    {
        /// <summary>
        /// All members read these fields, so equality, hash, text and deconstruction stay
        /// consistent with one another.
        /// </summary>
        private readonly global::System.Guid _mqProjectGuid;
        private readonly global::System.Guid _fileId;

        public DeliverProjectToCustomerPortalWithUploadedFile_REQUEST(global::System.Guid mqProjectGuid, global::System.Guid fileId)
        {
            this._mqProjectGuid = mqProjectGuid;
            this._fileId = fileId;
        }

        /// <summary>
        /// Equals compares this Type, so a derived record instance never equals one of this exact
        /// type, even with the same Guids.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(DeliverProjectToCustomerPortalWithUploadedFile_REQUEST);

        public global::System.Guid mqProjectGuid { get => _mqProjectGuid; init => _mqProjectGuid = value; }
        public global::System.Guid fileId { get => _fileId; init => _fileId = value; }

        /// <summary>
        /// Both Guids start default until init properties set them.
        /// </summary>
        public DeliverProjectToCustomerPortalWithUploadedFile_REQUEST() : this(default(global::System.Guid) ,default(global::System.Guid) )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("DeliverProjectToCustomerPortalWithUploadedFile_REQUEST");
            builder.Append(" { ");
            // The true result from PrintMembers places a space before the closing brace. Guids P
            // and F print as "DeliverProjectToCustomerPortalWithUploadedFile_REQUEST {
            // mqProjectGuid = P, fileId = F }".
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when
            // printing recurses too deeply.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("mqProjectGuid = ");
            builder.Append(mqProjectGuid.ToString());
            builder.Append(", ");
            builder.Append("fileId = ");
            builder.Append(fileId.ToString());

            return true;
        }
        /// <summary>
        /// Computes (contract * -1521134295 + mqProjectGuid) * -1521134295 + fileId, which wraps on
        /// overflow in an unchecked context. Swapping the two Guids generally changes the result.
        /// </summary>
        public override int GetHashCode()
        => ((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_mqProjectGuid)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_fileId));

        /// <summary>
        /// Checks reference identity, then null, then the contract type, then both Guids by value.
        /// Two separately built requests with equal Guids are therefore equal.
        /// </summary>
        public virtual bool Equals(DeliverProjectToCustomerPortalWithUploadedFile_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_mqProjectGuid, other._mqProjectGuid)
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_fileId, other._fileId));
        /// <summary>
        /// The outputs follow constructor order: mqProjectGuid first, then fileId.
        /// </summary>
        public void Deconstruct(out global::System.Guid mqProjectGuid, out global::System.Guid fileId)
        {
            mqProjectGuid = this.mqProjectGuid;
            fileId = this.fileId;
        }
    }
}
