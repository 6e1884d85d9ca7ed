/*
 * Carries a server project Guid, an array of document Guids and a bool flag as one immutable
 * record value. Equality, hashing, text output and deconstruction are all built from the three
 * fields in declaration order. The array is held and handed out by reference, so it compares and
 * hashes by identity rather than by its Guids. The flag defaults to false when the parameterless
 * constructor is used.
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
    public record  BidDocuments_REQUEST
    {
        private readonly global::System.Guid _serverProjectGuid;
        /// <summary>
        /// Shared with the caller that supplied it, so later edits to its elements change what this
        /// request carries.
        /// </summary>
        private readonly global::System.Guid[] _documentGuids;
        private readonly bool _bidForDocument;

        public BidDocuments_REQUEST(global::System.Guid serverProjectGuid, global::System.Guid[] documentGuids, bool bidForDocument)
        {
            this._serverProjectGuid = serverProjectGuid;
            this._documentGuids = documentGuids;
            this._bidForDocument = bidForDocument;
        }

        /// <summary>
        /// Equals compares this Type, so a derived record instance never equals one of this exact
        /// type.
        /// </summary>
        protected virtual global::System.Type EqualityContract => typeof(BidDocuments_REQUEST);

        public global::System.Guid serverProjectGuid { get => _serverProjectGuid; init => _serverProjectGuid = value; }
        /// <summary>
        /// A with expression copies the array reference, so the old and new requests share one
        /// array unless a new one is assigned here.
        /// </summary>
        public global::System.Guid[] documentGuids { get => _documentGuids; init => _documentGuids = value; }
        public bool bidForDocument { get => _bidForDocument; init => _bidForDocument = value; }

        /// <summary>
        /// The Guid starts default, the array null and the flag false, until init properties set
        /// them.
        /// </summary>
        public BidDocuments_REQUEST() : this(default(global::System.Guid) ,null ,false )
        { }

        public override string ToString()
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            builder.Append("BidDocuments_REQUEST");
            builder.Append(" { ");
            // A true result from PrintMembers adds a space before the closing brace.
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException if printing nests too deeply, instead of
            // overflowing the stack.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("serverProjectGuid = ");
            builder.Append(serverProjectGuid.ToString());
            builder.Append(", ");
            builder.Append("documentGuids = ");
            // Writes "System.Guid[]" for a non-null array rather than its Guids, and nothing for
            // null.
            builder.Append(documentGuids);
            builder.Append(", ");
            builder.Append("bidForDocument = ");
            // bool.ToString writes "True" or "False".
            builder.Append(bidForDocument.ToString());

            return true;
        }
        /// <summary>
        /// Computes ((contract * m + guid) * m + array) * m + flag with m = -1521134295. Since true
        /// hashes to 1 and false to 0, two requests differing only in bidForDocument have hashes
        /// exactly 1 apart.
        /// </summary>
        public override int GetHashCode()
        => (((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.GetHashCode(_serverProjectGuid)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.GetHashCode(_documentGuids)) * -1521134295
                   + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(_bidForDocument));

        /// <summary>
        /// Checks reference identity, then null, then the contract type, then the Guid, the array
        /// by reference and the flag by value, stopping at the first mismatch.
        /// </summary>
        public virtual bool Equals(BidDocuments_REQUEST other)
        => ((object)this == (object)other) || ((object)other != null && EqualityContract == other.EqualityContract
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid>.Default.Equals(_serverProjectGuid, other._serverProjectGuid)
                && global::System.Collections.Generic.EqualityComparer<global::System.Guid[]>.Default.Equals(_documentGuids, other._documentGuids)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(_bidForDocument, other._bidForDocument));
        /// <summary>
        /// The outputs follow constructor order, and documentGuids comes out as the stored array
        /// itself.
        /// </summary>
        public void Deconstruct(out global::System.Guid serverProjectGuid, out global::System.Guid[] documentGuids, out bool bidForDocument)
        {
            serverProjectGuid = this.serverProjectGuid;
            documentGuids = this.documentGuids;
            bidForDocument = this.bidForDocument;
        }
    }
}
