/*
 * Carries a server project Guid and an array of report Guids as one immutable record value.
 * Equality, hashing, text output and deconstruction are all built from the two fields. The array
 * is passed through by reference everywhere, so it compares and hashes by identity rather than by
 * its elements.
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
    public record  DeleteReport_REQUEST
    {
        private readonly global::System.Guid _serverProjectGuid;
        /// <summary>
        /// Shared with the supplier, so editing its elements after construction changes this
        /// request.
        /// </summary>
        private readonly global::System.Guid[] _reportIDs;

        public DeleteReport_REQUEST(global::System.Guid serverProjectGuid, global::System.Guid[] reportIDs)
        {
            this._serverProjectGuid = serverProjectGuid;
            this._reportIDs = reportIDs;
        }

        /// <summary>
        /// Equals compares this Type, so a derived record instance never equals one of this exact
        /// type.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(DeleteReport_REQUEST);

        public global::System.Guid serverProjectGuid { get => _serverProjectGuid; init => _serverProjectGuid = value; }
        /// <summary>
        /// A with expression copies this reference, so the new request shares the array unless a
        /// new one is assigned.
        /// </summary>
        public global::System.Guid[] reportIDs { get => _reportIDs; init => _reportIDs = value; }

        /// <summary>
        /// reportIDs starts null here, so readers must handle null until an initializer sets it.
        /// </summary>
        public DeleteReport_REQUEST() : this(default(global::System.Guid) ,null )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("DeleteReport_REQUEST");
            builder.Append(" { ");
            // PrintMembers returns true, which adds a space before the closing brace.
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException rather than overflowing the stack on
            // deeply nested printing.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("serverProjectGuid = ");
            builder.Append(serverProjectGuid.ToString());
            builder.Append(", ");
            builder.Append("reportIDs = ");
            // Writes "System.Guid[]" for a non-null array, not the report Guids, and nothing for
            // null.
            builder.Append(reportIDs);

            return true;
        }
        /// <summary>
        /// Computes (contract * -1521134295 + guid) * -1521134295 + array. The array term is its
        /// reference hash, or 0 when null.
        /// </summary>
        public override int GetHashCode()
        => ((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_serverProjectGuid)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.GetHashCode(_reportIDs));

        /// <summary>
        /// Two requests with separate arrays holding identical Guids are unequal. Only the same
        /// array instance, or null on both sides, matches.
        /// </summary>
        public virtual bool Equals(DeleteReport_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_serverProjectGuid, other._serverProjectGuid)
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.Equals(_reportIDs, other._reportIDs));
        /// <summary>
        /// Hands back the stored array itself, so edits through the result alter this request.
        /// </summary>
        public void Deconstruct(out global::System.Guid serverProjectGuid, out global::System.Guid[] reportIDs)
        {
            serverProjectGuid = this.serverProjectGuid;
            reportIDs = this.reportIDs;
        }
    }
}
