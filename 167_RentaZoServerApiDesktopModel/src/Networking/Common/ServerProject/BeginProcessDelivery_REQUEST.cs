/*
 * Carries a project Guid and an upload file Guid as one immutable record value. Equality, hashing,
 * text output and deconstruction are all built from the same two readonly fields. The main
 * constructor writes those fields, and the init accessors let object initializers replace them.
 * ToString writes the type name and braces, and hands the field list to PrintMembers.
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
    public record  BeginProcessDelivery_REQUEST
    {
        /// <summary>
        /// Every member below reads these two fields, so Equals, GetHashCode, ToString and
        /// Deconstruct always agree on the same pair of values.
        /// </summary>
        private readonly global::System.Guid _projectGuid;
        private readonly global::System.Guid _uploadFileId;

        public BeginProcessDelivery_REQUEST(global::System.Guid projectGuid, global::System.Guid uploadFileId)
        {
            this._projectGuid = projectGuid;
            this._uploadFileId = uploadFileId;
        }

        /// <summary>
        /// Equals compares this Type, so an instance of a derived record never equals a plain
        /// BeginProcessDelivery_REQUEST holding the same Guids.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(BeginProcessDelivery_REQUEST);

        public global::System.Guid projectGuid { get => _projectGuid; init => _projectGuid = value; }
        public global::System.Guid uploadFileId { get => _uploadFileId; init => _uploadFileId = value; }

        /// <summary>
        /// Chains to the main constructor with default Guids, so both values stay default until set
        /// through the init properties.
        /// </summary>
        public BeginProcessDelivery_REQUEST() : this(default(global::System.Guid) ,default(global::System.Guid) )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("BeginProcessDelivery_REQUEST");
            builder.Append(" { ");
            // PrintMembers returns true when it wrote members, which adds a space before the
            // brace. For Guids A and B the result is "BeginProcessDelivery_REQUEST { projectGuid =
            // A, uploadFileId = B }".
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
            // printing nests too deeply.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("projectGuid = ");
            builder.Append(projectGuid.ToString());
            builder.Append(", ");
            builder.Append("uploadFileId = ");
            builder.Append(uploadFileId.ToString());

            return true;
        }
        /// <summary>
        /// Folds the hashes as h = h * -1521134295 + next, starting from the contract type and then
        /// taking each field in declaration order. Because of this, swapping the two Guids
        /// generally changes the result, and the multiplication wraps on overflow in an unchecked
        /// context.
        /// </summary>
        public override int GetHashCode()
        => ((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_projectGuid)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_uploadFileId));

        /// <summary>
        /// Checks reference identity first, then null, then the contract type, and then each Guid
        /// by value, so a null argument fails before any field is read.
        /// </summary>
        public virtual bool Equals(BeginProcessDelivery_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_projectGuid, other._projectGuid)
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_uploadFileId, other._uploadFileId));
        /// <summary>
        /// The outputs follow the constructor's parameter order, so var (p, u) = request yields
        /// projectGuid first and uploadFileId second.
        /// </summary>
        public void Deconstruct(out global::System.Guid projectGuid, out global::System.Guid uploadFileId)
        {
            projectGuid = this.projectGuid;
            uploadFileId = this.uploadFileId;
        }
    }
}
